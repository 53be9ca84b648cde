/*
 * Defines story and guidance panels for step nine, plus an event that ignores target and T. The
 * event redirects the common Party button to open the party menu scene and finish the phase.
 */
using UnityEngine;

/// <summary>
/// TutorialPanel 9番目
/// </summary>
public class Tutorial09_StoryPanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Story; } }
}

/// <summary>
/// Defines a second panel class for step nine. It differs from the story panel only by reporting
/// the Guidance type.
/// </summary>
public class Tutorial09_GuidancePanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Guidance; } }
}

public class Tutorial09_Event : TutorialEvent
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
