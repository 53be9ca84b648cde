/*
 * Defines the guidance panel and event for step sixteen, with the same flow as steps two and
 * seven. Each listed screen's button runs its first handler and then shows the next step. The
 * party select screen finishes the phase as well. Types not listed keep their handlers.
 */
using UnityEngine;

/// <summary>
/// TutorialPanel 16番目
/// </summary>
public class Tutorial16_GuidancePanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Guidance; } }
}


public class Tutorial16_Event : TutorialEvent
{
	public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
	{
		if (typeof(T) == typeof(RumorChapterSelect))
		{
			// The saved first handler is the only original action kept once Set replaces the
			// onClick list.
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
