/*
 * Defines the guidance panel and event for step four. The event ignores target and T and redirects
 * the common Party button so it opens the party menu scene and finishes the phase.
 */
using UnityEngine;

/// <summary>
/// TutorialPanel 4番目
/// </summary>
public class Tutorial04_GuidancePanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Guidance; } }
}

public class Tutorial04_Event : TutorialEvent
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
