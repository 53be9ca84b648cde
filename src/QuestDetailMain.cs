/*
 * Detail panel for one quest subsection, with up to three difficulty buttons; it passes the chosen
 * difficulty on to helper selection. QuestType gives the subsection's quests to SetQuest, which
 * fills the shared header from the first quest and sets up one level button per quest. Each
 * TransitionToHelperSelectLevelN hands the matching array entry to ReinforcementSelectMain and
 * switches panels. The transitions ignore taps until the tutorial controller has overridden the
 * three level buttons in Awake.
 */
using System;
using UnityEngine;
using Belrador.System.API;
using Belrador.System.Exception;

public class QuestDetailMain : MonoBehaviour
{
	[SerializeField]
	QuestMain m_questMain;

	[SerializeField]
	GameObject		m_helperSelectPanel;

	[SerializeField]
	GameObject		m_questType;

	[SerializeField]
	UILabel			m_subSectionName;

	[SerializeField]
	GameObject		m_StageIcon;

	[SerializeField]
	UILabel			m_questManual;

	[SerializeField]
	UILabel			m_questConditoin;

	[SerializeField]
	GameObject		m_Level1;

	[SerializeField]
	GameObject		m_Level2;

	[SerializeField]
	GameObject		m_Level3;

	/// <summary>
	/// Array from the last SetQuest call; the transition methods read indices 0, 1 and 2 from it.
	/// </summary>
	Quest[]			m_Quest;

	//----------------The Tutorial----------------
	TutorialPhaseController m_phaseCtl;
	bool							m_init;				// 初期化完了してるかどうか
	//--------------------------------------------

	GameObject	m_StageIconIns;

	void Awake()
	{
		//---------------RegistFunc---------------
		TutorialPhaseController.GetInstanceAsync( this ,
		(ctl) =>
		{
			m_phaseCtl = ctl;
			
			//ボタンの上書き
			UIButton btn1 = m_Level1.GetComponent<UIButton>();
			m_phaseCtl.OverrideEvent<QuestDetailMain>(this ,btn1 );
			UIButton btn2 = m_Level2.GetComponent<UIButton>();
			m_phaseCtl.OverrideEvent<QuestDetailMain>(this ,btn2 );
			UIButton btn3 = m_Level3.GetComponent<UIButton>();
			m_phaseCtl.OverrideEvent<QuestDetailMain>(this ,btn3 );

			// Set only after all three buttons are overridden.
			m_init = true;
		});
		//----------------------------------------
	}


	//引数を配列化する
	public void SetQuest(Quest[] a_quest)
	{
		m_Quest = a_quest;
		String star;
		GameObject level = null;
		// All three buttons are hidden first so unused ones stay off. Example: two quests make
		// Level1 and Level2 active and leave Level3 hidden.
		m_Level1.SetActive(false);
		m_Level2.SetActive(false);
		m_Level3.SetActive(false);

		for(int i=0;i<a_quest.Length;i++)
		{
			if(i == 0)
			{
				// Name, condition, description and stage icon come from the first quest only.
				m_subSectionName.text = a_quest[0].mstQuest.Name;
				m_questConditoin.text = a_quest[0].mstQuest.ClearConditionString;
				m_questManual.text = a_quest[0].mstQuest.Description;
				
				// The old icon is destroyed before the replacement is built.
				GameObject.Destroy( m_StageIconIns );
				
				//ステージアイコン
				m_StageIconIns = m_questMain.GetStageIcon(m_StageIcon,a_quest[0].mstQuest);
				
				level = m_Level1;
				
			}else if(i == 1){
				level = m_Level2;
			}else if(i == 2){
				level = m_Level3;
			}
			
			level.SetActive(true);
			
			//エリア情報
			level.transform.FindChild("Name").GetComponent<UILabel>().text = a_quest[i].mstQuest.ModeName;
			int ap = a_quest[i].mstQuest.Cost;

			//AP軽減チェック
			MstQuestCampaign[] campaigns = a_quest[i].GetCampaignes();
			// Same type-1 campaign percentage discount as PartySelectMain.Disp: cost 30 with value
			// 50 gives 15.
			foreach( MstQuestCampaign campanpiln in campaigns ){
				if( campanpiln.QuestCampaignType == 1){
					float halve = (float)campanpiln.CampaignValue;
					halve *= 0.01f;
					ap = (int) ( ap * halve );
				}
			}

			// A button is enabled only when the discounted AP fits MaxStamina and the quest is
			// opened. Example: AP 15 with max stamina 12 stays disabled whatever IsOpened says.
			if(ap > DataManager.Instance.User.MaxStamina){
				level.GetComponent<UIButton>().isEnabled = false;
			}else{
			level.GetComponent<UIButton>().isEnabled = a_quest[i].IsOpened;
			}

			//難易度
			star = null;
			// One star per ModeOrder step.
			for(int j=0;j<a_quest[i].mstQuest.ModeOrder;j++)
			{
				star += "★";
			}

			// Each level object must have children Newicon, CLEARicon, STAR, Name and AP/Number,
			// because FindChild looks them up by these paths.
			level.transform.FindChild("Newicon").gameObject.SetActive(a_quest[i].Fresh);
			level.transform.FindChild("CLEARicon").gameObject.SetActive(a_quest[i].ClearedTimes>0);
			level.transform.FindChild("STAR").GetComponent<UILabel>().text = star ;
			
			//行動力消費表示
			UILabel apLabel = level.transform.FindChild("AP/Number").GetComponent<UILabel>();
			apLabel.text = ap.ToString();
			// Red marks a campaign-reduced cost.
			if( ap < a_quest[i].mstQuest.Cost ) {
				apLabel.color = Color.red; 
			} 
		}
	}

	public void TransitionToHelperSelectLevel1()
	{
		// Ignored until the tutorial controller has overridden the buttons.
		if( !m_init )
			return;

		SoundManager.Instance.PlaySE(SoundManager.SE_02,false);
		
		ReinforcementSelectMain reinforcementSelectScene = m_helperSelectPanel.GetComponent<ReinforcementSelectMain>();
		// The helper panel receives its quest before the transition starts.
		reinforcementSelectScene.SetQuest( m_Quest[0] );
		
		// The first callback hides the quest-type tabs when the helper panel opens, and the second
		// shows them again on the way back.
		CommonUIMain.GotoNextPanel(this.gameObject, 
		                           m_helperSelectPanel, 
		                           ()=>{ m_questType.SetActive(false); }, 
		                           ()=>{ m_questType.SetActive(true); }, 
		                           null);
	}

	public void TransitionToHelperSelectLevel2()
	{
		if( !m_init )
			return;

		SoundManager.Instance.PlaySE(SoundManager.SE_02,false);
		
		ReinforcementSelectMain reinforcementSelectScene = m_helperSelectPanel.GetComponent<ReinforcementSelectMain>();
		// Second difficulty; the Level2 button is active only when the array has this entry.
		reinforcementSelectScene.SetQuest( m_Quest[1] );
		
		CommonUIMain.GotoNextPanel(this.gameObject, 
		                           m_helperSelectPanel, 
		                           ()=>{ m_questType.SetActive(false); }, 
		                           ()=>{ m_questType.SetActive(true); }, 
		                           null);
	}

	public void TransitionToHelperSelectLevel3()
	{
		if( !m_init )
			return;

		SoundManager.Instance.PlaySE(SoundManager.SE_02,false);
		
		ReinforcementSelectMain reinforcementSelectScene = m_helperSelectPanel.GetComponent<ReinforcementSelectMain>();
		// Third difficulty; the Level3 button is active only when the array has this entry.
		reinforcementSelectScene.SetQuest( m_Quest[2] );
		
		CommonUIMain.GotoNextPanel(this.gameObject, 
		                           m_helperSelectPanel, 
		                           ()=>{ m_questType.SetActive(false); }, 
		                           ()=>{ m_questType.SetActive(true); }, 
		                           null);
	}
}
