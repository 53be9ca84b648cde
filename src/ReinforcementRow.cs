/*
 * One helper row in the helper selection list. Setting Reinforcement fills the name, comment,
 * friend or guest tag, level, last login, unit icon and special-skill labels, and RowSelected
 * reports that helper through OnSelectFunc. Taps do nothing until the tutorial controller has
 * overridden the row's button, and while the tutorial is shown the unit icon takes no touch.
 */
using System;
using UnityEngine;	
using Belrador.System.API;

public class ReinforcementRow : MonoBehaviour
{
	[SerializeField]
	UILabel m_name;
	
	[SerializeField]
	UILabel     m_message;            // 応援メッセージ
	
	[SerializeField]
	GameObject m_Friend;
	
	[SerializeField]
	GameObject m_Guset;
	
	[SerializeField]
	UILabel		m_knightLvevel;

	[SerializeField]
	UILabel		m_logindate;		//最終ログイン
	
	[SerializeField]
	UILabel		m_SpSkillName;

	[SerializeField]
	UILabel		m_SpSkillLevel;
	
	[SerializeField]
	UnitIcon	m_UnitIcon;

	public Action<Reinforcement> OnSelectFunc;	// 応援キャラ選択時に通知する
	
	Reinforcement m_reinforcement;				// 応援キャラ
	
	//----------------Tutorial----------------
	TutorialPhaseController m_phaseCtl;
	bool							m_init;				// 初期化完了してるかどうか
	//--------------------------------------------
	
	void Awake()
	{
		//---------------RegistFunc---------------
		TutorialPhaseController.GetInstanceAsync( this ,
		(ctl) =>
		{
			m_phaseCtl = ctl;

			UIButton btn = GetComponent<UIButton>();
			m_phaseCtl.OverrideEvent<ReinforcementRow>(this ,btn );
			
			if(ctl.IsShown){
				// While the tutorial is shown, the unit icon is set not to take touches.
				m_UnitIcon.DisableTouch = true;
			}

			m_init = true;
		});
		//----------------------------------------
	}

	public Reinforcement Reinforcement
	{
		get { return m_reinforcement; }
		set
		{
			//応援キャラセット
			m_reinforcement = value;
			
			m_name.text = m_reinforcement.UserName;
			m_message.text = m_reinforcement.Comment;
			//Guest判定
			if(m_reinforcement.Friend)
			{
				// Only one tag is switched on here; the other keeps whatever state it already had.
				m_Friend.SetActive(true);
			}else{
				m_Guset.SetActive(true);
			}
			
			m_knightLvevel.text = string.Format("騎士団 Lv.{0}",m_reinforcement.UserLv );
			m_logindate.text = m_reinforcement.RelativeLoginDateString;			
			// The icon shows the helper converted to a Unit, with the lock button hidden.
			m_UnitIcon.IconSource = m_reinforcement.ToUnit();
			m_UnitIcon.LockButtonDisp = false;

			m_SpSkillName.text = string.Format("奥義 : {0}" , m_reinforcement.JobSkill.Name);
			m_SpSkillLevel.text = string.Format("Lv.{0}",m_reinforcement.JobSkill.Level);
		}
	}

	//行を選択したときのメソッド
	public void RowSelected()
	{
		// Ignored until the tutorial override is in place; a missing callback also returns before
		// the sound plays.
		if( !m_init )
			return;

		//nullなら返す
		if (OnSelectFunc == null){
			return;
		}
		SoundManager.Instance.PlaySE(SoundManager.SE_02,false);

		//渡す
		OnSelectFunc( m_reinforcement );
	}
}
