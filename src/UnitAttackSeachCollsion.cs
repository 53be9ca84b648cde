/*
 * Picks one attack target per frame from units overlapping this search trigger. OnTriggerStay
 * gathers qualifying colliders into a unit list and a gimmick list. LateUpdate then chooses
 * SeachObj and empties both lists, so the lists hold only what was reported since the previous
 * LateUpdate. It prefers the hate target, then an object requested through SetSeachObject, and
 * otherwise a random unit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UnitAttackSeachCollsion : MonoBehaviour {
	/// <summary> タグ比較用文字列 </summary>
	private string m_Str;
	/// <summary> タグ比較用文字列 </summary>
	private string m_ComStr;
	private GameObject m_SeachObj;

	private UnitMain m_UnitMain;

	private List<GameObject> m_ListObj = new List<GameObject>();
	private GameObject m_UnitSeachObj;

	private List<GameObject> m_GimmickListObj = new List<GameObject>();

	public GameObject SeachObj{
		set{ m_SeachObj = value;}
		get{ return m_SeachObj; }
	}

	// Use this for initialization
	private void Start () {
		m_Str = "MainData".ToString();
		m_ComStr = "Untagged";
		m_SeachObj = null;
		m_UnitMain = GetComponentInParent<UnitMain>();

		m_UnitSeachObj = null;
	}

	private void LateUpdate(){
		// SeachObj is rebuilt each frame, so a value assigned through its setter lasts only until
		// the next LateUpdate.
		m_SeachObj = null;
		if ( null != m_UnitMain.HateTegetObject ){
			if( m_ListObj.Count == 0 ){
				m_SeachObj = null;
			}
			else{
				// The hate target is looked up only in the unit list, never among gimmicks, and
				// SeachObj becomes null when that target is not overlapping.
				m_SeachObj = m_ListObj.Find( o => o.GetInstanceID() == m_UnitMain.HateTegetObject.GetInstanceID() );
			}
		}
		else{
			if( m_UnitMain.Unit == null ) return;

			// With no units in range, a pending request is kept for a later frame, even when the
			// requested object is a gimmick.
			if( m_ListObj.Count == 0 ){
				m_SeachObj = null;
			}
			else if( null != m_UnitSeachObj ){
				m_SeachObj = m_ListObj.Find( o => o.GetInstanceID() == m_UnitSeachObj.GetInstanceID() );
				
				if( null == m_SeachObj ){
					m_SeachObj = m_GimmickListObj.Find( o => o.GetInstanceID() == m_UnitSeachObj.GetInstanceID() );
				}
				
				// The request is consumed whether or not it was found.
				m_UnitSeachObj = null;
			}
			else if( null == m_SeachObj ){
				// Range with int bounds excludes the maximum, so with 3 units the index is 0, 1 or
				// 2.
				int rand = UnityEngine.Random.Range( 0,m_ListObj.Count );
				m_SeachObj = m_ListObj[rand];
			}
		}
		
		m_ListObj.Clear();
		m_GimmickListObj.Clear();
	}
	//============================================
	// 当たり判定
	//============================================
	private void OnTriggerStay( Collider other ){
		//MainDataのみが対象
		if( !m_Str.Equals( other.name ) )return;
		//比較文字列が同じ場合
		if( !other.CompareTag( m_ComStr ) )return;
		
		UnitMotion motion = other.GetComponent<UnitMotion>();
		if ( null == motion )return;
		
		if ( null == motion.UnitMain )return;
		if ( motion.UnitMain.Unit == null ) return;
		
		if ( motion.UnitMain.Unit.NowStatus.GetBadState( Status.BADDTATUS.DOWN ) ){
			return;
		}
		// Gimmicks go only to the gimmick list, so SeachObj can only become a gimmick through a
		// SetSeachObject request.
		if ( motion.UnitMain.Unit.NowStatus.Type == Status.TYPE.GIMMICK ){
			m_GimmickListObj.Add( other.gameObject );
			return;
		}
		m_ListObj.Add( other.gameObject );
	}
	//============================================
	// 種類セット
	//============================================
	public void SetType( Status.TYPE type ){
		if( type == Status.TYPE.PLAYER ){
			m_ComStr = "Enemy";
		}
		else if (type == Status.TYPE.ENEMY) {
			m_ComStr = "CharacterUnit";
		} 
		else if (type == Status.TYPE.GIMMICK) {
			m_ComStr = "CharacterUnit";
		} 
	}
	//============================================
	// オブジェクトのリストにあるかチェック
	//============================================
	public bool CheckSeachObject( GameObject obj ){
		foreach( GameObject chk in m_ListObj ){
			if ( obj.GetInstanceID() == chk.GetInstanceID() ){
				return true;
			}
		}
		
		foreach( GameObject chk in m_GimmickListObj ){
			if ( obj.GetInstanceID() == chk.GetInstanceID() ){
				return true;
			}
		}
		return false;
	}
	//============================================
	// オブジェクトセット
	//============================================
	public void SetSeachObject( GameObject obj ){
		m_UnitSeachObj = obj;
	}
}
