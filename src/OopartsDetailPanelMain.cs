/*
 * Shows one ooparts item's icon, name, skill effect and description, and equips it on request. The
 * caller sets Item, CurrentEquipment and the optional callbacks. OnEquip sends the current
 * equipment with its ooparts slot replaced; after the server answers it goes back and calls
 * OnEquipFunc. OnClose runs whenever the panel is disabled.
 */
using System;
using UnityEngine;

using Belrador.System;

public class OopartsDetailPanelMain: MonoBehaviour {
  // --------------------------
  //   Unity object properties
  // --------------------------
  [SerializeField] private UITexture m_oopartsImage;
  [SerializeField] private UILabel m_name;
  [SerializeField] private UILabel m_effect;
  [SerializeField] private UILabel m_description;

  /// <summary>
  /// Setting the item fills every label at once, so the serialized widgets must already be
  /// assigned.
  /// </summary>
  public Item Item {
    set {
      m_ooparts = value;

      // Set value
      m_oopartsImage.mainTexture = m_ooparts.MstItem.IconTexture;
      m_name.text = m_ooparts.MstItem.Name;
      m_effect.text = m_ooparts.MstSkill.Description;
      m_description.text = m_ooparts.MstItem.Description;
    }
    get {
      return m_ooparts;
    }
  }


  public PrincessEquipment CurrentEquipment {
    set {
      m_currentEquipment = value;
    }
  }


  public Action OnEquipFunc {
    set {
      m_onEquipFunc = value;
    }
  }


  public Action OnClose {
    set {
      m_onClose = value;
    }
  }

  // ------------------
  //   Internal fields
  // ------------------
  Item m_ooparts;
  PrincessEquipment m_currentEquipment;
  Action m_onEquipFunc;
  Action m_onClose;

  void Awake() {
  }


  void OnDisable() {
    if(m_onClose != null) {
      m_onClose();
    }
  }

  public void OnEquip() {
    // Changes the equipment object the caller passed in; other slots are sent unchanged.
    m_currentEquipment.Oparts = m_ooparts.Id;
    Server.Instance.PrincessesEquip(m_currentEquipment,
      (res) => {
        CommonUIMain.Instance.ExecuteBack();
        if(m_onEquipFunc != null) {
          m_onEquipFunc();
        }
      }, null);
  }
}
