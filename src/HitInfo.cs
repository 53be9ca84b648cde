/*
 * Holds per-unit hit state: two nine-slot flag arrays, one for hits and one for weapon hits,
 * indexed by a slot number the caller passes, plus a bind time and the DamageInfo of the latest
 * hit. Reset clears all of it, while ResetHitFlag clears only the flags and keeps the bind time
 * and damage info.
 */
using UnityEngine;

/// <summary>
/// 食らい判定情報クラス
/// </summary>
public class HitInfo {
	/// <summary> ダメージを受けてからポーズまでの時間 </summary>
	private float m_BindTime;
	/// <summary> 食らい判定中ならON、そうでないならOFF </summary>
	private bool[] m_HitFlag = new bool[9];
	/// <summary> 武器の食らい判定中ならON、そうでないならOFF </summary>
	private bool[] m_WeaponHitFlag = new bool[9];
	/// <summary> ダメージ情報クラス </summary>
	private DamageInfo m_DamageInfo;
	/// <summary> ダメージテキストオブジェクト配列 </summary>
	private GameObject[] m_TextObj;
	/// <summary> ダメージ表示用オブジェクト </summary>
	private GameObject m_DamageObj;

	//============================================
	// リセット処理
	//============================================
	public void Reset(){
		// All nine slots of both arrays are cleared, so the loop bound has to stay equal to the
		// array size of 9.
		for( int i = 0;i < 9;i++ ){
			m_HitFlag[i] = false;
			m_WeaponHitFlag[i] = false;
		}
		m_BindTime = 0;
		m_DamageInfo = null;
	}
	//============================================
	// 食らい判定のリセット処理
	//============================================
	public void ResetHitFlag(){
		for( int i = 0;i < 9;i++ ){
			m_HitFlag[i] = false;
			m_WeaponHitFlag[i] = false;
		}
	}
	//============================================
	// 食らい判定中セット
	//============================================
	public void SetHitFlag( int no,bool sw ){
		// no must be 0 to 8; any other index throws IndexOutOfRangeException, and the matching
		// getter behaves the same.
		m_HitFlag[no] = sw;
	}
	public bool GetHitFlag( int no ){
		return m_HitFlag[no];
	}
	//============================================
	// 武器の食らい判定中セット
	//============================================
	public void SetWeaponHitFlag( int no,bool sw ){
		m_WeaponHitFlag[no] = sw;
	}
	public bool GetWeaponHitFlag( int no ){
		return m_WeaponHitFlag[no];
	}
	public float BindTime{
		get{ return m_BindTime; }
		set{ m_BindTime = value; }
	}
    public DamageInfo DamageInfo
    {
        get { return m_DamageInfo; }
        set { m_DamageInfo = value; }
    }

    public override string ToString()
    {
        // BindTime and DamageInfo print the same values as m_BindTime and m_DamageInfo, because
        // the properties only read those fields.
        return string.Format("[HitInfo: m_BindTime={0}, m_HitFlag={1}, m_WeaponHitFlag={2}, m_DamageInfo={3}, m_TextObj={4}, m_DamageObj={5}, BindTime={6}, DamageInfo={7}]", m_BindTime, m_HitFlag, m_WeaponHitFlag, m_DamageInfo, m_TextObj, m_DamageObj, BindTime, DamageInfo);
    }
}
