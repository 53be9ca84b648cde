/*
 * Plays a unit's animation states by MOTION index and relays animation callbacks to the parent
 * UnitMain. SendMotionPlay plays the named state and records this object's local offset, mirrored
 * on x when the unit looks right. SendMotionStart hands that offset to UnitMain.AddMotionPos and
 * resets it to zero. Update also switches the parent rigidbody's gravity whenever m_GravityOff
 * changes.
 */
using UnityEngine;

public class UnitMotion : Motion {
	public enum MOTION {
		STANDBY,
		WALK,
		RUN,
		STYLE,
		DOWN,
		BLOWN,
		ATTACK,
		ATTACK2,
		GARD,
		ATTACK_STANDBY,
		VICTORY,
		FIND,
		HIT,
		LEADER_SKILL,
		RUN_ATTACK,
		BIG_ATTACK,
		SP_SKILL1,
		SP_SKILL2,
		SP_SKILL3,
		SP_SKILL4,
		SP_SKILL5,
		MAX,
	};
	/// <summary>
	/// Indexed by MOTION values, so the entry order must match the enum; MAX has no name.
	/// </summary>
	public static string[] m_MotionStateName = new string[] {
		"Standby", "Walk", "Run", "Style", "Down", "Blown", "Attack", "Attack2", "Gard",
		"AttackStady", "Victory", "Find", "Hit", "LeaderSkill", "RunAttack", "BigAttack", "SpSkill1", "SpSkill2", "SpSkill3", "SpSkill4", "SpSkill5"
	};
	private UnitMain m_UnitMain;
	private bool m_End;
	private Vector3 m_AddPos;
	private bool m_MoveFlag;
	public bool MoveFlag {
		set { m_MoveFlag = value; }
		get { return(m_MoveFlag); }
	}
	public bool m_GravityOff;
	/// <summary>
	/// Holds the last applied m_GravityOff value, so useGravity is written only when the flag
	/// changes.
	/// </summary>
	private bool m_BuffGravityOff;
	public UnitMain UnitMain {
		get { return(m_UnitMain); }
	}
	//==========================
	// 初期化
	//==========================
	private void Start () {
		MotionSetUp ();
		m_UnitMain = GetComponentInParent<UnitMain> ();
		m_MoveFlag = false;
	}
	
	//==========================
	// 更新
	//==========================
	private void Update () {
		if (m_UnitMain != null)
		{
			if (m_GravityOff == true && m_BuffGravityOff == false)
			{
				m_UnitMain.rigidbody.useGravity = false;
				m_BuffGravityOff = true;
			}
			else if (m_GravityOff == false && m_BuffGravityOff == true)
			{
				m_UnitMain.rigidbody.useGravity = true;
				m_BuffGravityOff = false;
			}
		}
	}
	
	//--------------------------
	// モーション開始
	//--------------------------
	private void SendMotionStart () {
		MotionStart ();
		if (m_UnitMain) {
			m_UnitMain.AddMotionPos (m_AddPos);
			m_AddPos.Set (0.0f, 0.0f, 0.0f);
		}
		m_MoveFlag = false;
	}
	
	//--------------------------
	// モーション再生
	//--------------------------
	public void SendMotionPlay (int state) {
		// state is a MOTION value used as an index. It uses m_UnitMain, which Start fills in; with
		// no Unit, the recorded offset keeps its previous value.
		MotionPlay (m_MotionStateName [state], true);
		// 座標
		if (m_UnitMain.Unit == null ) {return;}
		if (m_UnitMain.Unit.NowStatus.Look == Status.LOOK.RIGHT) {
			// For a right-facing unit, a local offset of (1, 2, 0) is stored as (-1, 2, 0).
			m_AddPos     = new Vector3(-transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
		}
		else {
			m_AddPos = transform.localPosition;
		}
	}
	
	//--------------------------
	// モーション終了
	//--------------------------
	private void SendMotionEnd () {
		MotionEnd ();
	}
	
	//--------------------------
	// 動く
	//--------------------------
	private void SetMove () {
		m_MoveFlag = true;
	}
}
