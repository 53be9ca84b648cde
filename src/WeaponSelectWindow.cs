/*
 * Shows one weapon in a preview window. SetData clones the given icon under m_EquipIconObj,
 * replacing any earlier clone. It then fills the level (current/max), rebirth level and attack
 * from the source icon's WeaponData. Touch is turned off on the clone, and an equipped marker
 * child is hidden if one is found.
 */
using UnityEngine;

public class WeaponSelectWindow : MonoBehaviour
{
	[SerializeField]
	UILabel m_EquipLv;
	[SerializeField]
	UILabel m_EquipAttack;
	[SerializeField]
	UILabel m_EquipRebirthLv;
	[SerializeField]
	GameObject m_EquipIconObj;

    // Use this for initialization
    void Start()
    {
		m_InsEquipObj = null;
    }

    /// <summary>
    /// The clone currently shown; SetData destroys it before making the next one.
    /// </summary>
    private GameObject m_InsEquipObj;

	public void SetData( GameObject obj )
	{
		if ( null != m_InsEquipObj )
		{
			Destroy( m_InsEquipObj );
		}

		m_InsEquipObj = GameObject.Instantiate( obj ) as GameObject;
		m_InsEquipObj.transform.parent = m_EquipIconObj.transform;
		m_InsEquipObj.transform.localPosition = new Vector3( 0f,0f,0f );
		m_InsEquipObj.transform.localScale = Vector3.one;


		// Stats come from the source icon passed in, not from the clone.
		Weapon weapon = obj.GetComponent<ItemIcon>().WeaponData;

		m_EquipLv.text          = string.Format("{0}/{1}", weapon.Level, weapon.MaxLevel);
		m_EquipRebirthLv.text = string.Format("{0}", weapon.RebirthLevel );
		m_EquipAttack.text      = string.Format("{0}", weapon.Attack);

        // 購入窓のisnt側で無効にしないと、データを毎回つくり直す仕組みになっているから
        // 触れても反応しないようにしておく
        ItemIcon icon           = m_InsEquipObj.GetComponent<ItemIcon>();
        // Touch is turned off on the clone only; the source icon is not changed.
        icon.DisableTouch = true;

        // 装備してない紋章をみがけるようになったから、その場合は装備ラベルを消しておく
        Transform equipflg_trans = m_InsEquipObj.transform.FindChild("Equipicon(Clone)");
        // If the clone has no child by that name, nothing is hidden.
        if(null != equipflg_trans)
        {
            equipflg_trans.gameObject.SetActive(false);
        }
	}
}
