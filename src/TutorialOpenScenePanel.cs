/*
 * Marks a page as OpenScene; drawing opens the scene named in SceneName.
 */
using UnityEngine;


public class TutorialOpenScenePanel : TutorialPanel {
    public override PanelTypeEnum PanelType { get { return PanelTypeEnum.OpenScene; } }

	[Tooltip("シーン名")]
    public string SceneName;
}
