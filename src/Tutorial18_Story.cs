/*
 * Defines the story panel for step eighteen. Its event override is empty, so no button changes
 * behaviour during this step.
 */
using UnityEngine;

/// <summary>
/// TutorialStoryPanel 18番目
/// </summary>
public class Tutorial18_StoryPanel : TutorialPanel
{
	public override TutorialPanel.PanelTypeEnum PanelType { get { return TutorialPanel.PanelTypeEnum.Story; } }
}

/// <summary>
/// Tutorial18_Story用のEvent
/// 何もしない場合、以降は必要ないので空のクラスで良い。
/// もし何かしら動きがある場合は、内部を定義する必要がある。
/// </summary>
public class Tutorial18_Event : TutorialEvent
{
    public override void OverrideEvent<T>(UIButton target, TutorialPhaseController phaseCtl)
    {
    }
}
