using UnityEngine;

/// <summary>
/// イベントトリガーを促すパネル
/// </summary>
public abstract class TutorialPanel : MonoBehaviour
{
	/// <summary> パネルの種類 </summary>
	public enum PanelTypeEnum
	{
		/// <summary>
		/// Panel kinds used for the tutorial panels in these files; each panel class returns a
		/// fixed kind.
		/// </summary>
		Text,
		Guidance,
		Story,
		OpenScene,

		Other,
	}

	/// <summary> 種類 </summary>
	abstract public PanelTypeEnum PanelType { get; }
	/// <summary> 再実行時にはこのパネルをスキップする </summary>
	[Tooltip("再実行時にはこのパネルをスキップする")]
	public bool SkipInResume;

	/// <summary> パネルの開き方を決める ※必要な場合 </summary>
	public virtual void OpenPanel(ITutorialController ctl)
	{
	}
}

/// <summary>
/// Stepで使用されるイベント
/// </summary>
public abstract class TutorialEvent : MonoBehaviour
{
	/// <summary> Stepで使用される予定のボタンのイベントを上書きする </summary>
	public abstract void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl) where T : MonoBehaviour;
}
