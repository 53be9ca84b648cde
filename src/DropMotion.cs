/*
 * A drop-item animation that destroys itself on the first frame IsPlaying() returns true. Each
 * Start* method looks up the object named BattleMain and applies one item effect. From then on,
 * Update follows that BattleMain's pause state and speed.
 */
using UnityEngine;

public class DropMotion : Motion {
	
	BattleMain m_BattleMain;
	protected override void Awake () {
		MotionSetUp();
	}
	
	void Start () {
		// Until an item method runs, no pause or speed syncing takes place.
		m_BattleMain = null;
	}
	
	void Update () {
		if(null != m_BattleMain)
		{
			if(m_BattleMain.GetPause)
			{
				Pause();
			}
			else
			{
				SpeedChange(m_BattleMain.GetBattleSpeed);
			}
		}
		if(IsPlaying()) 
		{
			Destroy(gameObject);
			return;
		}
	}
	
	/// <summary>
	/// アニメーションの最後にアイテム取得処理　HP回復
	/// </summary>
	void StartItemHeal() {
		// Looks up BattleMain by name on every call. It throws if no object has that name or the
		// object lacks a BattleMain component.
		m_BattleMain = GameObject.Find("BattleMain").GetComponent<BattleMain>();
		m_BattleMain.ItemHeal();
	}
	
	/// <summary>
	/// アニメーションの最後にアイテム取得処理　HP全回復
	/// </summary>
	void StartItemMedical() {
		m_BattleMain = GameObject.Find("BattleMain").GetComponent<BattleMain>();
		m_BattleMain.ItemMedical();
	}
	
	/// <summary>
	/// アニメーションの最後にアイテム取得処理　SPゲージ
	/// </summary>
	void StartItemSpGauge() {
		m_BattleMain = GameObject.Find("BattleMain").GetComponent<BattleMain>();
		m_BattleMain.ItemSpGauge();
	}
	
	/// <summary>
	/// アニメーションの最後にアイテム取得処理　祝福ゲージ
	/// </summary>
	void StartItemBlessGauge() {
		m_BattleMain = GameObject.Find("BattleMain").GetComponent<BattleMain>();
		m_BattleMain.ItemBlessGauge();
	}
}
