/*
 * Defines the guidance panel and event for step thirteen. For any T, the target's first click
 * handler runs and then the phase finishes.
 */
using UnityEngine;

/// <summary>
/// TutorialPanel 13番目
/// </summary>
public class Tutorial13_GuidancePanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Guidance; } }
}


public class Tutorial13_Event : TutorialEvent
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
