/*
 * An animated Motion combined with a SysParticle that is added to the same object in Awake. Both
 * follow the unit's pause flag and battle speed each frame once Play or PlayFollow has set the
 * unit. The object destroys itself on the first frame IsPlaying() returns true, whether or not a
 * unit is set.
 */
using UnityEngine;

public class BattleParticleMotion : Motion {
	private UnitMain m_UnitMain = null;
	private SysParticle m_SysParticle;
	
	protected override void Awake () {
		// The particle is created here, so Play and PlayFollow can only be used after Awake.
		m_SysParticle = gameObject.AddComponent<SysParticle>();
		m_SysParticle.SetParticle(gameObject);
		MotionSetUp();
	}
	
	private void Update () {
		if(null != m_UnitMain) {
			m_SysParticle.Pause = m_UnitMain.PauseFlag;
			m_SysParticle.Speed = m_UnitMain.BattleSpeed;
			if(m_UnitMain.PauseFlag)
			{
				Pause();
			}
			else
			{
				SpeedChange(m_UnitMain.BattleSpeed);
			}
		}
		// This check runs before any unit is assigned too, so it can end the object before Play is
		// called.
		if(IsPlaying()) {
			Destroy(gameObject);
			return;
		}
		m_SysParticle.SysParticleUpdate();
	}
	
	/// <summary>モーション開始</summary>
	/// <param name="unit">UnitMainクラス</param>
	/// <param name="v">描画座標</param>
	/// <param name="state">ステートナンバー</param>
	public void Play(UnitMain unit, Vector3 v, int state) {
		m_UnitMain = unit;
		m_SysParticle.Play(v);
		m_SysParticle.Pause = m_UnitMain.PauseFlag;
		m_SysParticle.Speed = m_UnitMain.BattleSpeed;
		// The particle is started first, then the motion state.
		MotionPlay(state);
	}
	
	public void PlayFollow(UnitMain unit, Transform tras, Vector3 v, int state) {
		m_UnitMain = unit;
		m_SysParticle.PlayFollow(tras, v);
		m_SysParticle.Pause = m_UnitMain.PauseFlag;
		m_SysParticle.Speed = m_UnitMain.BattleSpeed;
		MotionPlay(state);
	}
}
