/*
 * Wraps an item icon as a selectable button frame. Assigning Item fills the icon, the name label
 * and the tooltip text, and routes the icon's press and click back here. A click then raises
 * OnItemSelect with this frame, and holding the press shows the tooltip.
 */
using UnityEngine;
using System;

public class ButtonFrameController : MonoBehaviour {
	[SerializeField] private ItemIcon	m_itemIcon;
	[SerializeField] private UILabel	m_name;
	[SerializeField] private UISprite	m_selected;
	[SerializeField] private UIWidget	m_toolTip;
	[SerializeField] private UILabel	m_toolTipLabel;

	private bool m_isSelected;

	public Action<ButtonFrameController> OnItemSelect;

	//------------------------------------------

	public Item Item{
		get{ return m_itemIcon.IconSource as Item; }
		set{
			m_itemIcon.IconSource = value;
			// Setting Item is the only place these callbacks are wired, so OnClick and OnPress
			// below fire only after an Item has been assigned.
			m_itemIcon.OnPressFunc = this.OnPress;
			m_itemIcon.OnClickFunc = this.OnClick;

			NGUIUtility.AddDepth( m_itemIcon.gameObject, 10 );

			m_name.text = value.MstItem.Name;

			m_toolTipLabel.text = value.MstItem.Name;	//!< tool tip名前登録
		}
	}

	//------------------------------------------

	public bool IsSelected{
		get{ return m_isSelected; }
		set{ 
			m_isSelected = value;

			// The selection sprite's visibility follows IsSelected directly; nothing in this class
			// sets it on click.
			NGUITools.SetActive( m_selected.gameObject, m_isSelected);
		}
	}

	//------------------------------------------

	private void Awake()
	{
	}

	//------------------------------------------

	// Use this for initialization
	private void Start(){
	}

	//------------------------------------------

	private void OnClick()
	{
		Debug.Log("button frame click");

		if( OnItemSelect != null ){
			OnItemSelect(this);
		}
	}

	//------------------------------------------

	private void OnPress( bool isDown)
	{
		// The tooltip stays visible only while the icon is held down.
		if(isDown){
			m_toolTip.gameObject.SetActive(true);
		}else{
			m_toolTip.gameObject.SetActive(false);
		}
	}
}
