/*
 * Defines the guidance panel and event for step five. For any T, the non-null target's first click
 * handler runs and then the phase finishes.
 */
using UnityEngine;

/// <summary>
/// TutorialPanel 5番目
/// </summary>
public class Tutorial05_GuidancePanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Guidance; } }
}


public class Tutorial05_Event : TutorialEvent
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
