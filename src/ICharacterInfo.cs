using UnityEngine;

/// <summary>
/// キャラクター情報から表情を含むアイコン画像を取得するIFです。
/// </summary>
public interface IIconSource : IIconTexture
{
	/// <summary>
	/// 属性です
	/// </summary>
	int ElementType { get; }

	/// <summary>
	/// レアリティです
	/// </summary>
	int Rarity { get; }

	/// <summary>
	/// レベルです
	/// </summary>
	int Level { get; }

	/// <summary>
	/// ジョブです
	/// </summary>
	int Job { get; }

	/// <summary>
	/// プロテクトならtrueです
	/// </summary>
	bool IsProtected{ get; }
}

/// <summary>
/// アイコンテクスチャを取得するIFです。
/// </summary>
public interface IIconTexture
{
	/// <summary>
	/// アイコンテクスチャです
	/// </summary>
	Texture IconTexture { get; }
}
