/*
 * Defines the guidance panel and event for step fifteen. Regardless of target or T, the common
 * Quest button is redirected to open the quest scene and finish the phase.
 */
using UnityEngine;

/// <summary>
/// TutorialPanel 15番目
/// </summary>
public class Tutorial15_GuidancePanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Guidance; } }
}

public class Tutorial15_Event : TutorialEvent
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
