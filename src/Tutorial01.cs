/*
 * Defines the text panel for the first tutorial step and its event. The event ignores its
 * arguments and replaces the common Quest button's action, so the button opens the quest scene and
 * then finishes the phase.
 */
using UnityEngine;

/// <summary>
/// TutorialPanel 1番目
/// </summary>
public class Tutorial01_TextPanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Text; } }
}

/// <summary>
/// TutorialPanel 1番目 の結果
/// </summary>
public class Tutorial01_Event : TutorialEvent
{
	public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
	{
		CommonUIMain.Instance.OverrideButtonEvent(CommonUIMain.CommonUIButtons.Quest, new EventDelegate(() =>
        {
            CommonUIMain.Instance.OpenScene_Quest();
			phaseCtl.Finish();
		}));
	}
}
