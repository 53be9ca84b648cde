/*
 * A popup with title and description labels whose text the properties read and write directly. It
 * also stores a parent panel reference that subclasses can use through the protected field.
 */
using UnityEngine;
using Belrador.System;

public class CommonDialogBase : BelradorUIPopup {

    [SerializeField] private UISprite   m_window;
    [SerializeField] private UILabel    m_titleLable;
    [SerializeField] private UILabel    m_descriptionLable;

    protected BelradorUIPanel m_parentPanel;

    public BelradorUIPanel ParentPanel
    {
        set { m_parentPanel = value; }
    }

    public string Title
    {
        get { return m_titleLable.text; }
        set { m_titleLable.text = value; }
    }
    public string Description
    {
        get { return m_descriptionLable.text; }
        set { m_descriptionLable.text = value; }
    }

	// Use this for initialization
	override protected void Awake ()
    {
        base.Awake();
	}
}
