/*
 * Marks a page as Guidance, drawn with both buttons and the cover hidden.
 */
using UnityEngine;


public class TutorialGuidancePanel : TutorialPanel {
    public override PanelTypeEnum PanelType { get { return PanelTypeEnum.Guidance; } }
}
