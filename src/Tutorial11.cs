/*
 * Defines the guidance panel and event for step eleven. On the piece select screen, the button's
 * first handler runs and then the tutorial advances.
 */
using UnityEngine;

/// <summary>
/// TutorialPanel 11番目
/// </summary>
public class Tutorial11_GuidancePanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Guidance; } }
}

public class Tutorial11_Event : TutorialEvent
{
	public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
	{
		if (typeof(T) == typeof(PieceSelect))
		{
			var original = target.onClick[0];
			EventDelegate.Set(target.onClick, () =>
			{
				original.Execute();
				phaseCtl.ShowNextStep();
			});
		}
		else if (typeof(T) == typeof(PieceStrange))
		{
			// The piece strange screen returns at once, so its button keeps its own handler. Any
			// unlisted T does the same.
			return;
		}
	}
}
