/*
 * Forwards battle UI buttons to the BattleMain found in the scene at Start, playing SE_01 on each
 * press, and swaps which of two speed buttons is visible.
 */
using UnityEngine;

public class BattleSpeed : MonoBehaviour {
	[SerializeField] private GameObject m_SpeedUp;
	[SerializeField] private GameObject m_SpeedUpRelese;
	private BattleMain m_BattleMain;

	//======================
	// 初期化
	//======================
	private void Start () {
		// Looks up the scene object named BattleMain and takes the BattleMain component from it or
		// its children.
		m_BattleMain = GameObject.Find ("BattleMain").GetComponentInChildren<BattleMain> ();
	}
	
	//======================
	// 戦闘倍速
	//======================
	public void BattleSpeedUp () {
		m_BattleMain.BattleSpeedUp ();
		SoundManager.Instance.PlaySE (SoundManager.SE_01, false);
	}
	public void BattleSpeedUpRetrun () {
		m_BattleMain.BattleSpeedUp ();
		SoundManager.Instance.PlaySE (SoundManager.SE_01, false);
	}
	
	//======================
	// ポーズ
	//======================
	public void Pause () {
		m_BattleMain.BattlePause ();
		SoundManager.Instance.PlaySE (SoundManager.SE_01, false);
	}
	//======================
	// 表示
	//======================
	public void DispBattleSpeed (bool sw) {
		// true shows the release button and hides the speed-up button, and false does the
		// opposite, so exactly one of the two is active.
		if (sw == true) {
			m_SpeedUp.SetActive(false);
			m_SpeedUpRelese.SetActive(true);                             
		}
		else {
			m_SpeedUp.SetActive(true);
			m_SpeedUpRelese.SetActive(false);
		}
	}
}
