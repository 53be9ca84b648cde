/*
 * Defines the guidance panel and event for step twenty. The event ignores its arguments and makes
 * the common MessageBox button open the message box scene and finish the phase.
 */
using UnityEngine;

/// <summary>
/// TutorialPanel 20番目
/// </summary>
public class Tutorial20_GuidancePanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Guidance; } }
}


public class Tutorial20_Event : TutorialEvent
{
	public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
	{
		CommonUIMain.Instance.OverrideButtonEvent(CommonUIMain.CommonUIButtons.MessageBox, new EventDelegate(() =>
        {
            CommonUIMain.Instance.OpenScene_MessageBox();
			phaseCtl.Finish();
		}));
	}
}
