/*
 * Defines the story panel for step nineteen. Its event does nothing, so every button keeps its
 * normal action.
 */
using UnityEngine;

/// <summary>
/// TutorialStoryPanel 19番目
/// </summary>
public class Tutorial19_StoryPanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Story; } }
}

public class Tutorial19_Event : TutorialEvent
{
	public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
	{
	}
}
