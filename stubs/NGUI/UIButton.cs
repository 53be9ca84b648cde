// Stand-in for NGUI's UIWidgetContainer, UIButton, UIInput, UIProgressBar and UIKeyBinding: they
// hold their state; a button runs its onClick delegates when it gets OnClick, as NGUI's camera
// sends it.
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
    bool m_IsEnabled = true;
    string m_NormalSprite;

    public bool isEnabled
    {
        get { return enabled && m_IsEnabled; }
        set { m_IsEnabled = value; }
    }

    public string normalSprite
    {
        get { return m_NormalSprite; }
        set
        {
            m_NormalSprite = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.spriteName = value;
            }
        }
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled)
        {
            return;
        }
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = null;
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
    float m_Value = 1f;

    public float value
    {
        get { return m_Value; }
        set { m_Value = Mathf.Clamp01(value); }
    }
}

public class UIKeyBinding : MonoBehaviour
{
}
