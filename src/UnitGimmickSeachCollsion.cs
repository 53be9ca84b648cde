/*
 * Lets a unit in the WING state cover nearby allies. While it is not DOWN, every other overlapping
 * unit with the same tag gets its CoverObject set to the covering unit's GameObject. OnTriggerExit
 * clears the leaving unit's CoverObject. Each LateUpdate, a unit drops its cover once the coverer
 * loses WING or goes DOWN.
 */
using UnityEngine;
using System;

public class UnitGimmickSeachCollsion : MonoBehaviour {
	/// <summary> タグ比較用文字列 </summary>
	private string m_Str;
	/// <summary> タグ比較用文字列 </summary>
	private string m_ComStr;

	private UnitMain m_UnitMain;

	// Use this for initialization
	private void Start () {
		m_Str = "MainData".ToString();
		m_ComStr = "Untagged";
		m_UnitMain = GetComponentInParent<UnitMain>();
	}
	private void LateUpdate(){
		//カバー状態解除処理
		if( null != m_UnitMain.CoverObject ){
			// CoverObject must carry a UnitMain, as the objects assigned in OnTriggerStay do.
			UnitMain chkObj = m_UnitMain.CoverObject.GetComponent<UnitMain>();
			if( !chkObj.Unit.NowStatus.GetGoodState( Status.GOODDTATUS.WING ) || chkObj.Unit.NowStatus.GetBadState( Status.BADDTATUS.DOWN ) ){
				m_UnitMain.CoverObject = null;
			}
		}
	}
	//============================================
	// 当たり判定
	//============================================
	private void OnTriggerStay( Collider other ){
		//MainDataのみが対象
		if( !m_Str.Equals( other.name ) )return;
		//自分と同じ種類のみが対象
		if( !this.gameObject.CompareTag( other.tag ))return;
		//自分が死んでいたら処理しない
		if ( m_UnitMain.Unit == null )return;
		if ( m_UnitMain.Unit.NowStatus.GetBadState( Status.BADDTATUS.DOWN ) )return;
		if ( !m_UnitMain.Unit.NowStatus.GetGoodState( Status.GOODDTATUS.WING ) ){
			return;
		}
		
		UnitMotion motion = other.GetComponent<UnitMotion>();
		if ( null == motion )return;
		if ( null == motion.UnitMain )return;
		if ( motion.UnitMain.Unit == null )return;
		//自分だったら処理しない
		if( m_UnitMain.gameObject.GetInstanceID() != motion.UnitMain.gameObject.GetInstanceID() ){
			// If several covering units overlap one ally, the last trigger callback of the step
			// decides its CoverObject.
			motion.UnitMain.CoverObject = m_UnitMain.gameObject;
		}
	}
	private void OnTriggerExit( Collider other ){
		if( !this.gameObject.CompareTag( other.tag ))return;
		if( !m_Str.Equals( other.name ) )return;
		if( m_UnitMain.Unit == null )return;
		
		UnitMotion motion = other.GetComponent<UnitMotion>();
		if( null == motion )return;
		if( null == motion.UnitMain )return;
		if( motion.UnitMain.Unit == null )return;

		// Cleared even when CoverObject points at a different coverer, and without checking this
		// unit's own WING state.
		motion.UnitMain.CoverObject = null;
	}
	//============================================
	// 種類セット
	//============================================
	public void SetType( Status.TYPE type ){
		if( type == Status.TYPE.PLAYER ){
			m_ComStr = "CharacterUnit";
		}
		else if( type == Status.TYPE.ENEMY ){
			m_ComStr = "Enemy";
		}
		else if( type == Status.TYPE.GIMMICK ){
			m_ComStr = "Enemy";
		}
	}
}
