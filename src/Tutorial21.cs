/*
 * Defines the guidance panel and event for step twenty-one. Only when T is the message box screen
 * does the button's first handler run and then the tutorial show its next step.
 */
using UnityEngine;

/// <summary>
/// TutorialPanel 21番目
/// </summary>
public class Tutorial21_GuidancePanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Guidance; } }
}

public class Tutorial21_Event : TutorialEvent
{
	public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
	{
		if (typeof(T) == typeof(MessageBoxMain))
		{
			var original = target.onClick[0];
			EventDelegate.Set(target.onClick, () =>
			{
				original.Execute();
				phaseCtl.ShowNextStep();
			});
		}
	}
}
