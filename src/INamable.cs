using UnityEngine;

/// <summary>
/// 名前を持っているかどうかを返すInterFaceです。
/// </summary>
public interface INamable
{
	/// <summary>
	/// 名前です
	/// </summary>
	string Name
	{
		get;
	}
}
