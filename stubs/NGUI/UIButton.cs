// Stand-in for NGUI's UIWidgetContainer, UIButton, UIInput, UIProgressBar and UIKeyBinding: they
// hold their state (no touch arrives, so no button is clicked).
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIButton : UIWidgetContainer
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public Color defaultColor = Color.white;
    public Color hover = Color.white;
    public Color pressed = Color.white;
    public Color disabledColor = Color.gray;

    /// <summary>
    /// Only a stored flag here; NGUI's isEnabled reads and toggles the button's collider.
    /// </summary>
    public bool isEnabled { get; set; } = true;

    public string normalSprite
    {
        set
        {
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.spriteName = value;
            }
        }
    }
}

public class UIInput : MonoBehaviour
{
    public bool isSelected;
    string m_Value = "";

    public string value
    {
        get { return m_Value; }
        set { m_Value = value ?? ""; }
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public float value = 1f;
}

public class UIKeyBinding : MonoBehaviour
{
}
