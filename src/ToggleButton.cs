/*
 * A two-state button built from two UIButtons. Setting Selected shows exactly one of them, and
 * ClickEventHandler puts the same delegate on both, so a click reaches one handler whichever state
 * is visible.
 */
using UnityEngine;

public class ToggleButton : UIWidgetContainer
{
    public UIButton NormalButton;
    public UIButton SelectedButton;

    private bool m_isSelected;

    void Awake ()
    {
    }

    public bool Selected
    {
        get
        {
            return m_isSelected;
        }
        set
        {
            Debug.Log("*** " + gameObject.name + " is " + value);
            m_isSelected = value;
            NormalButton.gameObject.SetActive(!m_isSelected);
            SelectedButton.gameObject.SetActive(m_isSelected);
        }
    }

    public EventDelegate ClickEventHandler
    {
        set
        {
            EventDelegate.Set(NormalButton.onClick, value);
            EventDelegate.Set(SelectedButton.onClick, value);
        }
    }
}
