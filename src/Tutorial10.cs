/*
 * Defines the guidance panel and event for step ten. For any T, the target's first click handler
 * runs and then the phase finishes.
 */
using UnityEngine;

/// <summary>
/// TutorialPanel 10番目
/// </summary>
public class Tutorial10_GuidancePanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Guidance; } }
}


public class Tutorial10_Event : TutorialEvent
{
	public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
	{
		var original = target.onClick[0];
		EventDelegate.Set(target.onClick, () =>
		{
			original.Execute();
			phaseCtl.Finish();
		});
	}
}
