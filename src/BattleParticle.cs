/*
 * A battle particle that follows its unit's pause flag and battle speed every frame, unless it was
 * started with the pause-ignore option. PlayMove also makes it drift by a fixed step each unpaused
 * frame until its timer runs out, after which it destroys itself. Update syncs Pause and Speed,
 * applies any movement, and then always calls SysParticleUpdate, even when no unit is set.
 */
using UnityEngine;

public class BattleParticle : SysParticle {
	
	UnitMain	m_UnitMain;
	
	float		m_Time;
	Vector3		m_MoveVector;
	bool		m_PauseIgnore;
	
	/// <summary>
	/// Scales elapsed seconds by battle speed, so at speed 2 the move timer drains twice as fast.
	/// </summary>
	float DeltaTime () {
		return Time.deltaTime * m_UnitMain.BattleSpeed;
	}
	
	void Update () {
		if(null != m_UnitMain)
		{
			if(!m_PauseIgnore)
			{
				Pause = m_UnitMain.PauseFlag;
				Speed = m_UnitMain.BattleSpeed;
				if(!m_UnitMain.PauseFlag)
				{
					if(0.0f<m_Time) {
						m_Time -= DeltaTime();
						// The step is applied once per frame, not per second, and is scaled by
						// battle speed on top of the FrameSecond factor already in m_MoveVector.
						Vector3 pos = m_MoveVector * m_UnitMain.BattleSpeed;
						AddPos(pos);
						// The object is destroyed only once the timer drops below zero.
						// SysParticleUpdate still runs at the end of this frame.
						if(0.0f>m_Time) {
							Destroy(gameObject);
							m_Time = 0.0f;
						}
					}
				}
			}
		}
		SysParticleUpdate();
	}
	
	/// <summary>パーティクル再生</summary>
	/// <param name="unit">UnitMainクラス</param>
	/// <param name="v">描画座標</param>
	/// <param name="ignore">一時停止状態を無視するかどうか(デフォルトはfalse)</param>
	public void Play(UnitMain unit, Vector3 v, bool ignore = false) {
		m_UnitMain = unit;
		Play(v);
		if(!ignore)
		{
			Pause = m_UnitMain.PauseFlag;
			Speed = m_UnitMain.BattleSpeed;
		}
		else
		{
			Pause = false;
			Speed = 1.0f;
		}
		m_PauseIgnore = ignore;
	}
	
	public void PlayFollow(UnitMain unit, Transform tras, Vector3 v, bool ignore = false) {
		m_UnitMain = unit;
		PlayFollow(tras, v);
		if(!ignore)
		{
			Pause = m_UnitMain.PauseFlag;
			Speed = m_UnitMain.BattleSpeed;
		}
		else
		{
			Pause = false;
			Speed = 1.0f;
		}
		m_PauseIgnore = ignore;
	}
	
	/// <summary>パーティクル再生　座標移動</summary>
	/// <param name="unit">UnitMainクラス</param>
	/// <param name="s">開始地点座標</param>
	/// <param name="e">最終地点座標</param>
	/// <param name="time">移動時間</param>
	public void PlayMove(UnitMain unit, Vector3 s, Vector3 e, float time = 0.5f) {
		m_UnitMain = unit;
		Play(s);
		Pause = m_UnitMain.PauseFlag;
		Speed = m_UnitMain.BattleSpeed;
		// The full path e - s is scaled by FrameSecond into a per-frame step. Whether the particle
		// ends exactly at e depends on time and FrameSecond agreeing, because nothing clamps the
		// position to e.
		m_MoveVector = new Vector3((e.x-s.x),(e.y-s.y),(e.z-s.z));
		m_MoveVector *= BattleData.FrameSecond;
		m_Time = time;
		// A moving particle always follows the unit's pause state.
		m_PauseIgnore = false;
	}
}
