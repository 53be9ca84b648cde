/*
 * Defines the guidance panel and event for step seven, using the same branching as step two.
 * Chapter, quest row, quest detail and reinforcement screens wrap their button's first handler and
 * then show the next step. The party select screen does the same and then finishes the phase. Any
 * other T is left alone.
 */
using UnityEngine;

/// <summary>
/// TutorialPanel 7番目
/// </summary>
public class Tutorial07_GuidancePanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Guidance; } }
}


public class Tutorial07_Event : TutorialEvent
{
	public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
	{
		if (typeof(T) == typeof(RumorChapterSelect))
		{
			// This reads onClick[0], so the button must already have a handler. Set then replaces
			// the list with the single wrapper.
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
                phaseCtl.Finish();
            });
		}
	}
}
