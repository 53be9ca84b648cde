/*
 * Plays the weapon enhancement result screen. SetData fills the base weapon's labels from its
 * level calculator and picks a motion from the server result's success tier and from whether
 * LimitBreaks is present. It then sets m_state, which Update runs each frame as a small state
 * machine moving Success, optionally Rebirth, then AddExpUpdate, then OnNext. AddExpUpdate feeds
 * the gained experience into m_Calc in COUNT_ADD_EXP steps while updating the bar, level and
 * attack. OnNext waits for a touch before calling the callback and destroying the screen.
 */
using System;
using UnityEngine;
using Belrador.System.API;

public class WeaponStrangePowerUp : MonoBehaviour {
	/// <summary>
	/// Number of frames the experience count-up is spread over; the per-step gain is the total
	/// gained divided by this.
	/// </summary>
	private const int COUNT_ADD_EXP = 90;

	/// <summary>
	/// These values are passed as ints to Motion.MotionPlay; the _CONTINUE entries are chosen when
	/// the response carries LimitBreaks.
	/// </summary>
	private enum MOTION {
		SUCCESS	= 1,
		GREATE_SUCCESS,
		SUPER_SUCCESS,
		REBIRITHUP,
		SKIP = 6,
		SUCCESS_CONTINUE = 11,
		GREATE_SUCCESS_CONTINUE,
		SUPER_SUCCESS_CONTINUE,
	};

	[SerializeField] private UILabel	m_BaseLv;
	[SerializeField] private UILabel	m_BaseAttack;
	[SerializeField] private UILabel	m_BaseNextLv;
	[SerializeField] private UILabel	m_BaseRebirthLv;
	[SerializeField] private UISprite	m_ExpBar;
	[SerializeField] private GameObject m_WeaponFlame;
	[SerializeField] private GameObject m_Success;
	[SerializeField]/* non use */private GameObject m_SuperSuccess;
	[SerializeField]/* non use */private GameObject m_GreatSuccess;
	[SerializeField] private GameObject m_Rebirithup;
	[SerializeField] private GameObject m_LevelUp;
	[SerializeField] private UITexture m_WeaponTex;
	[SerializeField] private Motion m_Motion;

	private LevelCalc m_Calc;

	private float m_AddExp;	//!< 加算割合
	private int m_ExpCount;	//!< 経験値カウント

	/// <summary>
	/// Level seen on the previous step; AddExpUpdate compares against it so the level-up effect
	/// spawns only when the level changes.
	/// </summary>
	private int m_BuckUpLevel;	//!< レベルアップ時の経験値表示のループ回避用

	/// <summary>
	/// Target total after the count-up: CurrentExp before enhancement plus the response's TotalExp,
	/// which the last step uses to land exactly.
	/// </summary>
	private int m_TotalExp;		//!< 加算前の総獲得経験値

	private Weapon	m_BaseWeapon;
	private WeaponsEnhanceResponse m_Response;

	/// <summary>
	/// Per-frame handler run by Update; while it is null, Update does nothing.
	/// </summary>
	private Action	m_state;

	private Action	m_EndFunc;

	//------------------------------------------

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update() 
	{
		if( m_state != null ) m_state();
	}


	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="res">Res.</param>
	public void SetData(Weapon baseweapon, WeaponsEnhanceResponse res, Action callback)
	{
		m_WeaponTex.mainTexture = baseweapon.MstItem.Image;

		GameObject item = ItemIcon.CreateInstance(baseweapon,this.gameObject);

		item.GetComponent<ItemIcon>().DisableTouch = true;
		item.GetComponent<ItemIcon>().LevelDisp = false;

		item.transform.parent=m_WeaponFlame.transform;
		item.transform.localPosition = new Vector3(-144.0f, 15.0f, 0.0f);
		item.transform.localScale = Vector3.one;

		m_BaseLv.text = string.Format("{0}/{1}",baseweapon.Level,baseweapon.MaxLevel);

		m_BaseAttack.text = baseweapon.Attack.ToString();
		m_BaseRebirthLv.text = baseweapon.RebirthLevel.ToString();

		m_Calc = baseweapon.GetLevelCalc();

		m_BaseWeapon = baseweapon;
		m_Response = res;

		m_ExpCount = COUNT_ADD_EXP;

		// Already at the real max level: the bar and the remaining-exp label are zeroed and no
		// experience is animated.
		if(m_Calc.CurrentLevel >= m_Response.Data.Weapon.Real_max_lv){

			m_BaseNextLv.text = "0";
			m_ExpBar.fillAmount = 0f;
			m_AddExp = 0f;
			m_TotalExp = 0;
		}else{

			/* 次のＬｖまでの経験値を計算 */
			int tLv = (int)m_Calc.NextTotalExp - (int)m_Calc.CurrentExp;

			m_BaseNextLv.text = tLv.ToString();
			m_ExpBar.fillAmount = m_Calc.ExpRatio;

			// For example, a TotalExp of 900 over 90 steps gives 10 experience per frame.
			m_AddExp = res.Data.TotalExp/(float)COUNT_ADD_EXP;

			m_TotalExp = (int)m_Calc.CurrentExp + m_Response.Data.TotalExp;
		}

		/* どのモードか */
		if(res.Data.Success == 0){
			//通常(成功)

			if(m_Response.Data.LimitBreaks != null){
				m_Motion.MotionPlay((int)MOTION.SUCCESS_CONTINUE);
			}else{
				m_Motion.MotionPlay((int)MOTION.SUCCESS);
			}

		}else if(res.Data.Success == 1){
			//大成功

			if(m_Response.Data.LimitBreaks != null){
				m_Motion.MotionPlay((int)MOTION.GREATE_SUCCESS_CONTINUE);
			}else{
				m_Motion.MotionPlay((int)MOTION.GREATE_SUCCESS);
			}

		}else if(res.Data.Success == 2){
			//超成功

			if(m_Response.Data.LimitBreaks != null){
				m_Motion.MotionPlay((int)MOTION.SUPER_SUCCESS_CONTINUE);
			}else{
				m_Motion.MotionPlay((int)MOTION.SUPER_SUCCESS);
			}
		}

		/* 再生成の場合の特別な処理 */
		if(m_Response.Data.LimitBreaks != null){
			m_BaseRebirthLv.text = m_Response.Data.Weapon.Ext_lv_count.ToString();
			m_BaseRebirthLv.color = Color.red;
		}

		m_BuckUpLevel = m_BaseWeapon.Level;

		m_EndFunc = callback;

		// The looping SE_11 and the muted BGM set just below are restored in OnNext.
		m_state = new Action(Success);	//!<強化成功待ち

		SoundManager.Instance.PlaySE(SoundManager.SE_11,true);
		SoundManager.Instance.VolumeBGM(0.0f);
	}

	//------------------------------------------

	/// <summary>
	/// 強化成功
	/// </summary>
	private void Success()
	{
		// The state moves on once IsPlaying reports true; until then, a touch plays the skip
		// motion and jumps straight to the count-up.
		if(m_Motion.IsPlaying()){
			//再生中

			if(m_Response.Data.LimitBreaks != null){
				m_Motion.MotionPlay((int)MOTION.REBIRITHUP);
				m_state = new Action(Rebirth);
			}else{
				SoundManager.Instance.PlaySE(SoundManager.SE_13,true);
				m_state = new Action(AddExpUpdate);
			}
		}else{
			//タッチで実現キャンセル

			if(GameTouch.GetTouch(1)){
				m_Motion.MotionPlay((int)MOTION.SKIP);
				SoundManager.Instance.PlaySE(SoundManager.SE_13,true);
				m_state = new Action(AddExpUpdate);
			}
		}
	}

	//------------------------------------------

	/// <summary>
	/// 再生性
	/// </summary>
	private void Rebirth()
	{
		if(m_Motion.IsPlaying()){
			SoundManager.Instance.PlaySE(SoundManager.SE_13,true);
			m_state = new Action(AddExpUpdate);
		}
	}

	//------------------------------------------

	/// <summary>
	/// Adds the exp.
	/// </summary>
	private void AddExpUpdate()
	{
		// A touch skips the rest of the count-up. The step grows to cover every remaining step, so
		// 10 per step with 40 steps left becomes 400. m_ExpCount drops to 0, so the decrement
		// below makes it negative and the state ends this frame.
		if( GameTouch.GetTouch(1)){
			m_AddExp = m_AddExp * m_ExpCount;
			m_ExpCount = 0;
		}

		m_Calc.AddExp( m_AddExp );

		// On reaching the real max level, the display is pinned to full and the state moves to
		// OnNext at once, skipping any remaining steps.
		if(m_Calc.CurrentLevel >= m_Response.Data.Weapon.Real_max_lv){
			/* max Lv */

			int tLv = m_Response.Data.Weapon.Real_max_lv;

			m_BaseNextLv.text = "0";

			m_ExpBar.fillAmount = 1.0f;

			m_BaseLv.text = string.Format("{0}/{1}",tLv,m_Response.Data.Weapon.Real_max_lv);

			if(m_Response.Data.LevelUps.LevelUpParams != null){

				// Attack at the max level comes from the matching LevelUpParams entry, when one
				// exists.
				foreach(WeaponsEnhanceResponse.ResponseData.LevelUpInfo.LevelUpParamInfo info in m_Response.Data.LevelUps.LevelUpParams){
					if(info.Lv == tLv){
						m_BaseAttack.text = info.Attack.ToString();
						break;
					}
				}
			}

			SoundManager.Instance.StopSE(SoundManager.SE_13);
			m_state = new Action(OnNext);

			return;
		}

		m_ExpBar.fillAmount = m_Calc.ExpRatio;

		/* 現在の経験値と次のＬｖまでの経験値を計算 */
		int tNextLv = (int)m_Calc.NextTotalExp - (int)m_Calc.CurrentExp;

		m_BaseNextLv.text = tNextLv.ToString();

		m_BaseLv.text = string.Format("{0}/{1}",m_Calc.CurrentLevel, m_Response.Data.Weapon.Real_max_lv);

		/* レベルが変わるとき */
		if( m_Calc.CurrentLevel > m_BuckUpLevel){
			GameObject levelup = Instantiate(m_LevelUp) as GameObject;
			levelup.SetActive(true);

			levelup.transform.parent = this.transform;
			levelup.transform.localPosition = new Vector3(0.0f,-62.0f,0.0f);
			// The level-up popup destroys itself when the TweenScale found on it or its parents
			// finishes.
			levelup.GetComponentInParent<TweenScale>().SetOnFinished( ()=>{Destroy(levelup);} );

			foreach(WeaponsEnhanceResponse.ResponseData.LevelUpInfo.LevelUpParamInfo info in m_Response.Data.LevelUps.LevelUpParams){
				if(info.Lv == m_Calc.CurrentLevel){
					m_BaseAttack.text = info.Attack.ToString();
					break;
				}
			}

			/* レベルアップＳＥ */
			SoundManager.Instance.PlaySE(SoundManager.SE_14,false);
		}

		m_ExpCount--;
		// At zero, the final step is recomputed as the exact remainder to m_TotalExp, so float
		// rounding of the per-step value cannot leave the total short or over. The step after that
		// ends the state.
		if( m_ExpCount == 0 ){
			m_AddExp = (float)(m_TotalExp - m_Calc.CurrentExp);
		}else if(0 > m_ExpCount){
			SoundManager.Instance.StopSE(SoundManager.SE_13);
			m_state = new Action(OnNext);
		}

		m_BuckUpLevel = m_Calc.CurrentLevel;
	}

	//------------------------------------------

	private void OnNext()
	{
		// The callback runs first; then the screen is destroyed, the looping SE_11 stopped, and
		// BGM volume restored from Options scaled by 0.1.
		if(GameTouch.GetTouch(1)){
 			m_EndFunc();
			Destroy(this.gameObject);

			SoundManager.Instance.StopSE(SoundManager.SE_11);
			SoundManager.Instance.VolumeBGM(Options.BGM.Volume.Value * 0.1f);
		}
	}

	//------------------------------------------

	void OnIconPressRelease()
	{
	}

	//------------------------------------------
}
