/// <summary>
/// キャラクター育成対象かどうかを返すInterFaceです。
/// </summary>
public interface IEnhanceable
{
	/// <summary>
	/// 属性です
	/// </summary>
	int ElementType { get; }

	/// <summary>
	/// 引退経験値を取得します
	/// </summary>
	int RetireExp { get; }

	/// <summary>
	/// レベルを取得します
	/// </summary>
	int Level
	{
		get;
	}
}

/// <summary>
/// 育成で得る経験値やコストを返すInterFaceです。
/// </summary>
public interface IEnhanceCalc
{
	/// <summary>
	/// 渡したらどんだけ経験値を得るんだよ計算
	/// </summary>
	int GivenExp { get; }

	/// <summary>
	/// いくら払ってもらえるんだよ計算
	/// </summary>
	int SpendGold { get; }
}
