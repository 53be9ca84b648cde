using UnityEngine;

/// <summary>
/// 戻る処理を独自に行うIFです。
/// </summary>
public interface ICustomBack
{
	/// <summary>
	/// Implementers take over back handling from the given main UI.
	/// </summary>
	void OnBack(BelradorUIMain main);
}
