using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Picks one search target each frame from the units touching this trigger, or the hate target when
/// there is one.
/// </summary>
public class UnitSeachCollsion : MonoBehaviour {
	private string m_Str;
	private string m_ComStr;
	private GameObject m_SeachObj;
	private UnitMain m_UnitMain;
	private List<GameObject> m_ListObj = new List<GameObject> ();
	public GameObject SeachObj {
		get {return m_SeachObj; }
	}
	//-------------------------
	// 初期化
	//-------------------------
	void Start () {
		m_Str = string.Format ("MainData");
		m_ComStr = ("Untagged");
		m_SeachObj = null;
		m_UnitMain = GetComponentInParent<UnitMain> ();
	}
	//-------------------------
	// 更新
	//-------------------------
	void LateUpdate () {
		// A hate target always overrides the touching list.
		if (null != m_UnitMain.HateTegetObject) {
			m_SeachObj = m_UnitMain.HateTegetObject;
		} 
		else {
			if (m_ListObj.Count == 0) {
				m_SeachObj = null;
			}
			else if (null == m_SeachObj) {
				m_SeachObj = m_ListObj [0];
			}
			else {
				// Keeps the current target only while it is still touching; Find returns null once
				// it leaves, and the next frame picks the first entry.
				m_SeachObj = m_ListObj.Find (o => o.GetInstanceID () == m_SeachObj.GetInstanceID());
			}
		}
		// The list is refilled by OnTriggerStay before the next LateUpdate, so it only holds this
		// frame's contacts.
		m_ListObj.Clear ();
	}
	
	//-------------------------
	// 接触している間
	//-------------------------
	void OnTriggerStay (Collider other) {
		// Only colliders named "MainData" with the opposing tag are candidates; stealthed units
		// and gimmicks are skipped.
		if (m_Str.Equals (other.name) == false) {return;}
		if (other.CompareTag(m_ComStr) == false) { return; }
		UnitMotion unit = other.GetComponent<UnitMotion> ();
		if (null == unit) {return;}
		if (null == unit.UnitMain) { return; }
		if (unit.UnitMain.Unit == null) { return; }
		if (unit.UnitMain.Unit.NowStatus.GetBadState((int)Status.UNIT_STATUS_FLAG.STEALTH) == true) {return;}
		if (unit.UnitMain.Unit.NowStatus.Type == Status.TYPE.GIMMICK) {return;}
		m_ListObj.Add(other.gameObject);
	}
	
	//--------------------------
	// タグセット
	//--------------------------
	public void SetType (Status.TYPE type) {
		if (type == Status.TYPE.PLAYER) {
			m_ComStr = ("Enemy");
		} 
		else if (type == Status.TYPE.ENEMY) {
			m_ComStr = ("CharacterUnit");
		}
		else if (type == Status.TYPE.GIMMICK) {
			m_ComStr = ("CharacterUnit");
		}
	}
}
