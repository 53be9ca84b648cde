/*
 * Controls one ooparts entry in a selection grid. It shows the icon and name when unlocked, or
 * gray tints and a placeholder name when locked; it shows the equipped mark while selected and
 * reports clicks through OnItemSelect. Awake records the button's original tint colors so
 * SetOoparts can restore them on an entry that was grayed out earlier.
 */
using System;
using UnityEngine;

public class OopartsFrameController: MonoBehaviour {
  // Events
  public Action<OopartsFrameController> OnItemSelect;

  UIButton m_button;
  [SerializeField] private UITexture m_oopartsIcon;
  [SerializeField] private UISprite m_equipped;
  [SerializeField] private UILabel m_name;

  // Display parameters
  Item m_ooparts;

  public Item Item {
    get {
      return m_ooparts;
    }
  }

  private bool m_isSelected;
  /// <summary>
  /// The equipped sprite follows this flag.
  /// </summary>
  public bool IsSelected {
    get {
      return m_isSelected;
    }
    set {
      m_isSelected = value;
      NGUITools.SetActive(m_equipped.gameObject, m_isSelected);
    }
  }

  void Awake() {
    m_button = gameObject.GetComponent<UIButton>();
    m_originalDefaultColor = m_button.defaultColor;
    m_originalHoverColor = m_button.hover;
    m_originalPressedColor = m_button.pressed;
    m_originalDisabledColor = m_button.disabledColor;
  }

  /// <summary>
  /// Reports clicks even for locked entries; the listener has to check the lock state itself.
  /// </summary>
  void OnClick() {
    if(OnItemSelect != null) {
      OnItemSelect(this);
    }
  }

  Color m_originalHoverColor;
  Color m_originalPressedColor;
  Color m_originalDisabledColor;
  Color m_originalDefaultColor;

  /// <summary>
  /// Recolors every child widget and button: white with the original tints when unlocked, gray
  /// otherwise. The icon texture is set only for unlocked entries, and m_ooparts is stored in both
  /// cases.
  /// </summary>
  public void SetOoparts(Item ooparts, bool isUnlocked) {
    m_ooparts = ooparts;
    var widgets = GetComponentsInChildren<UIWidget>();
    foreach(var widget in widgets) {
      widget.color = (isUnlocked ? Color.white : Color.gray);
    }
    var buttons = GetComponentsInChildren<UIButton>();
    foreach(var button in buttons) {
      if(isUnlocked) {
        button.defaultColor = m_originalDefaultColor;
        button.hover = m_originalHoverColor;
        button.pressed = m_originalPressedColor;
        button.disabledColor = m_originalDisabledColor;
      }
      else {
        button.defaultColor = Color.gray;
        button.hover = Color.gray;
        button.pressed = Color.gray;
        button.disabledColor = Color.gray;
      }
    }
    if(isUnlocked) {
      m_oopartsIcon.mainTexture = ooparts.IconTexture;
      m_name.text = ooparts.MstItem.Name;
    }
    else {
      m_name.text = "????";
    }
  }
}
