/*
 * Defines the guidance panel and event for step twelve. The event ignores its arguments and makes
 * the common Party button open the party menu scene and then finish the phase.
 */
using UnityEngine;

/// <summary>
/// TutorialPanel 12番目
/// </summary>
public class Tutorial12_GuidancePanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Guidance; } }
}

public class Tutorial12_Event : TutorialEvent
{
	public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
	{
		CommonUIMain.Instance.OverrideButtonEvent(CommonUIMain.CommonUIButtons.Party, new EventDelegate(() =>
        {
            CommonUIMain.Instance.OpenScene_PartyMenu();
			phaseCtl.Finish();
		}));
	}
}
