/*
 * Defines the guidance panel and event for step fourteen. The member strange select screen's
 * button runs its first handler and then advances the tutorial. The member strange screen and any
 * other T are left unchanged.
 */
using UnityEngine;

/// <summary>
/// TutorialPanel 14番目
/// </summary>
public class Tutorial14_GuidancePanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Guidance; } }
}

public class Tutorial14_Event : TutorialEvent
{
	public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
	{
		if (typeof(T) == typeof(MemberStrangeSelect))
		{
			var original = target.onClick[0];
			EventDelegate.Set(target.onClick, () =>
			{
				original.Execute();
				phaseCtl.ShowNextStep();
			});
		}
		else if (typeof(T) == typeof(MemberStrange))
		{
			return;
		}
	}
}
