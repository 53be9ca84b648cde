/*
 * Defines the guidance panel and event for step two. The event picks a branch by the screen type T
 * and wraps the button's first click handler, so the original action runs and then the tutorial
 * shows its next step. On the party select screen it also finishes the phase. Any other T leaves
 * the button untouched.
 */
using UnityEngine;

/// <summary>
/// TutorialPanel 2番目
/// </summary>
public class Tutorial02_GuidancePanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Guidance; } }
}


public class Tutorial02_Event : TutorialEvent
{
	public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
	{
		if (typeof(T) == typeof(RumorChapterSelect))
		{
			// The button needs at least one handler. Set replaces the whole onClick list, so only
			// the saved first handler survives inside the wrapper.
			var original = target.onClick[0];
			EventDelegate.Set(target.onClick, () =>
			{
				original.Execute();
				phaseCtl.ShowNextStep();
			});
		}
		else if (typeof(T) == typeof(QuestRow))
		{
			var original = target.onClick[0];
			EventDelegate.Set(target.onClick, () =>
			{
				original.Execute();
				phaseCtl.ShowNextStep();
			});
		}
		else if (typeof(T) == typeof(QuestDetailMain))
		{
			var original = target.onClick[0];
			EventDelegate.Set(target.onClick, () =>
			{
				original.Execute();
				phaseCtl.ShowNextStep();
			});
		}
		else if (typeof(T) == typeof(ReinforcementRow))
		{
			var original = target.onClick[0];
			EventDelegate.Set(target.onClick, () =>
			{
				original.Execute();
				phaseCtl.ShowNextStep();
			});
		}
		else if (typeof(T) == typeof(PartySelectMain))
		{
			var original = target.onClick[0];
			EventDelegate.Set(target.onClick, () =>
			{
				original.Execute();
				phaseCtl.ShowNextStep();
				// Runs after ShowNextStep, so one more step is shown before the phase is finished.
				phaseCtl.Finish();
			});
		}
	}
}
