/*
 * Moves a stage's camera anchor through a sequence of states. Start registers the stage with
 * BattleMain and reads the goal and near/far collider positions from whichever collision group
 * exists. Update moves from NONE to INIT on the first frame, then waits for StartStage to set
 * GAME. In GAME it queues camera movement whenever the leading character is more than STAGE_SCROLL
 * ahead of the anchor, and works off that queue in steps scaled by speed. When the goal flag is
 * set, it moves on to GOAL.
 */
using UnityEngine;

public class StageMain : MonoBehaviour {
	
	private enum SEQUENCE
	{
		NONE,
		INIT,
		GAME,
		GOAL,
		END,
	}
	
	/// <summary>
	/// How far the leading unit may get ahead of the anchor before scrolling starts.
	/// </summary>
	static int STAGE_SCROLL = 3;
	/// <summary>
	/// The maximum anchor step per frame at battle speed 1.
	/// </summary>
	static float CAMEARA_MOVE = 0.2f;
	
	/// <summary>
	/// Holds a SEQUENCE value as an int and starts at 0, which is NONE.
	/// </summary>
	int m_Sequence;
	BattleMain m_BattleMain;
	GameObject m_CamPosObj;
	
	bool m_Goal;				//ゴール到着
	bool m_ScrollStop;			//スクロールストップ
	bool m_ScrollStopOFF;		//スクロールストップ解除
	float m_CameraMove;			//ゴールまでの長さ
	float m_GoalPosX;			//ゴールの距離
	float m_NearPosZ;			//手前のステージ
	float m_FarPosZ;			//奥のステージ
	
	void NEXT_SCENE () {
		// Advances one state and stops at END.
		if( m_Sequence == (int)SEQUENCE.END )return;
		m_Sequence++;
	}
	
	void RESET_SCENE () {
		m_Sequence = (int)SEQUENCE.INIT;
	}

	/// <summary>
	/// ゴールの設定
	/// </summary>
	public bool Goal {
		set { m_Goal = value; }
	}
	
	/// <summary>
	/// 手前ステージのｚ座標を返す
	/// </summary>
	public float NearPosZ {
		get { return m_NearPosZ; }
	}
	
	/// <summary>
	/// 奥ステージのｚ座標を返す
	/// </summary>
	public float FarPosZ {
		get { return m_FarPosZ; }
	}
	
	
	/// <summary>
	/// Private; StageCollision reaches it through SendMessage.
	/// </summary>
	void SetGoal() {
		m_Goal = true;
	}
	
	// Use this for initialization
	void Start () {
		GameObject obj = GameObject.Find("BattleMain");
		m_CamPosObj = transform.FindChild("CameraPos").gameObject;//カメラ位置取得用オブジェクト
		if( obj ) {
			// GetComponentInChildren also searches this object, so this usually finds this very
			// component.
			StageMain stage = GetComponentInChildren<StageMain>();
			obj.SendMessage("SetStage", stage);
			// If no BattleMain exists this stays null. The speed reads in Update still never see a
			// null, because m_CameraMove only becomes positive after the null check there passes.
			m_BattleMain = obj.GetComponentInChildren<BattleMain>();
		}
		m_Goal = false;
		m_ScrollStop = false;
		m_ScrollStopOFF = false;
		// Tries three group paths in turn; if none has the child, tras stays null and the next
		// access throws.
		Transform tras = transform.FindChild("collision/coli_goal");
		if(null == tras) {
			tras = transform.FindChild("collision_short/coli_goal");
		}
		if(null == tras) {
			tras = transform.FindChild("collision_long/coli_goal");
		}
		m_GoalPosX = tras.localPosition.x;
		tras = transform.FindChild("collision/coli_near");
		if(null == tras) {
			tras = transform.FindChild("collision_short/coli_near");
		}
		if(null == tras) {
			tras = transform.FindChild("collision_long/coli_near");
		}
		// The near and far depths are widened by one unit on each side.
		m_NearPosZ = tras.localPosition.z - 1.0f;
		tras = transform.FindChild("collision/coli_far");
		if(null == tras) {
			tras = transform.FindChild("collision_short/coli_far");
		}
		if(null == tras) {
			tras = transform.FindChild("collision_long/coli_far");
		}
		m_FarPosZ = tras.localPosition.z + 1.0f;
	}
	
	// Update is called once per frame
	void Update () {
		switch( m_Sequence )
		{
		case (int)SEQUENCE.NONE:
			NEXT_SCENE();
			break;
		case (int)SEQUENCE.INIT:
			break;
		case (int)SEQUENCE.GAME:
			if( m_Goal )
			{
				NEXT_SCENE();
			}
			else
			{
				if(0.0f < m_CameraMove)
				{
					// Takes a step of 0.2 × speed, or only what remains if that is smaller. For
					// example, with 0.5 queued at speed 1: 0.2, then 0.2, then 0.1, ending at
					// exactly 0 with no overshoot.
					float num = m_CameraMove - CAMEARA_MOVE * m_BattleMain.GetBattleSpeed;
					if(0.0f > num) {
						num = m_CameraMove;
					}
					else {
						num = CAMEARA_MOVE * m_BattleMain.GetBattleSpeed;
					}
					m_CameraMove -= num;
					m_CamPosObj.transform.Translate(new Vector3(num,0.0f,0.0f));
				}
				
				// Queued movement above still finishes during a scroll stop; only new targets are
				// blocked. Once the stop is switched off it stays off, since neither flag is
				// reset.
				if(m_ScrollStop && !m_ScrollStopOFF) {
					break;
				}
				if( !m_BattleMain ) {
					break;
				}
				// No new scroll target is set while this returns true.
				if( m_BattleMain.EnemyDispNumber() ) {
					break;
				}
				float battlePos = m_BattleMain.GetTopCharacterUnitPosX();
				// A negative position means there is no unit to follow, so this frame is skipped.
				if(0.0f > battlePos) {
					break;
				}
				// With the anchor at 10 and the lead at 14.5, the overshoot past 13 is 1.5. The
				// queue is raised to 1.5 only if it holds less, so targets replace each other
				// instead of adding up.
				if(m_CamPosObj.transform.localPosition.x + STAGE_SCROLL < battlePos)
				{
					battlePos -= m_CamPosObj.transform.localPosition.x + STAGE_SCROLL;
					if(battlePos > m_CameraMove)
					{
						m_CameraMove = battlePos;
					}
				}
			}
			break;
		case (int)SEQUENCE.GOAL:
			break;
		case (int)SEQUENCE.END:
			break;
		}
	}
	
	/// <summary>
	/// カメラの移動禁止
	/// </summary>
	public void SetScrollStop() {
		m_ScrollStop = true;
	}
	
	/// <summary>
	/// カメラの移動禁止を解除
	/// </summary>
	public void SetScrollStopOFF() {
		m_ScrollStopOFF = true;
	}

	/// <summary>
	/// 一時停止
	/// </summary>
	public void Pause () {
		ParticleSystem[] particle = GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem s in particle) {
			// Affects every particle system under the stage, including nested ones.
			s.Pause();
		}
	}

	/// <summary>
	/// 一時停止解除
	/// </summary>
	public void PauseRelease () {
		ParticleSystem[] particle = GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem s in particle) {
			// Play also starts any system that was stopped rather than paused.
			s.Play();
		}
	}

	public void StartStage ()
	{
		// Jumps straight to GAME from any state.
		m_Sequence = (int)SEQUENCE.GAME;
	}
	
	public float GetCameraPos()
	{
		// BattleTutorial reads this and writes it back through SetCameraPos.
		return m_CamPosObj.transform.localPosition.x;
	}
	
	public void SetCameraPos(float x)
	{
		Vector3 pos = m_CamPosObj.transform.localPosition;
		pos.x = x;
		m_CamPosObj.transform.localPosition = pos;
	}
}
