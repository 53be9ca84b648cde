/*
 * Subsection row in a quest list. Assigning TargetSubSection fills the name, the boss frame, the
 * new, clear and complete marks, a stage icon from the parent QuestMain, and the campaign labels.
 * OnSelect passes that subsection to OnSubSectionFunc once the tutorial controller has overridden
 * the back button.
 */
using System;
using UnityEngine;
using Belrador.System.API;

public class QuestRow : MonoBehaviour
{
	// クエスト行を選択したときに呼ばれる
	public Action<Quest> OnSelectFunc;

	public Action<QuestSubSection> OnSubSectionFunc;

	[SerializeField]
	UILabel      m_labelName;

	[SerializeField]
	UILabel[]    m_CampaignTime;

	[SerializeField]
	UILabel[]    m_CampaignName;

	[SerializeField]
	UIButton	m_Back;

	[SerializeField]
	GameObject  m_New;

	[SerializeField]
	GameObject  m_Clear;

	[SerializeField]
	GameObject  m_Complete;

	[SerializeField]
	GameObject	m_StageIcon;

	QuestSubSection	m_subSection;

	//----------------The Tutorial----------------
	TutorialPhaseController m_phaseCtl;
	bool					m_init;						// 初期化完了してるかどうか
	//--------------------------------------------

	GameObject	m_StageIconIns;

	UIRoot m_root;
	public UIRoot RootObject {
		get { return m_root; }
		set { m_root = value; }
	}

	void Awake()
	{
		//---------------RegistFunc---------------
		TutorialPhaseController.GetInstanceAsync( this ,
		(ctl) =>
		{
			m_phaseCtl = ctl;
			
			//ボタンの上書き
			m_phaseCtl.OverrideEvent<QuestRow>(this, m_Back);

			m_init = true;
		});
		//----------------------------------------
	}

	public QuestSubSection TargetSubSection
	{
		set{
			m_subSection = value;
			m_labelName.text = m_subSection.SubSectionName;
			//ボス戦は枠を変更
			if(m_subSection.Boss){
				m_Back.normalSprite = "Quest_bossquestframe";
			}
			m_New.SetActive( m_subSection.Fresh );
			// The clear and complete marks exclude each other; a completed subsection shows only
			// m_Complete.
			m_Clear.SetActive( m_subSection.IsCleared && !m_subSection.IsCompleted );
			m_Complete.SetActive( m_subSection.IsCompleted );

			// The previous icon is destroyed before a new one comes from the parent QuestMain, so
			// the row must sit under a QuestMain.
			GameObject.Destroy( m_StageIconIns );

			//ステージアイコン
			m_StageIconIns = gameObject.GetComponentInParent<QuestMain>().GetStageIcon(m_StageIcon,m_subSection.BaseStageCode);

			MstQuestCampaign[] camp = m_subSection.GetCampaign();
			// Campaign i fills label pair i, so both label arrays need at least as many entries as
			// there are campaigns.
			for( int i=0; i<camp.Length; i++ )
			{
				m_CampaignName[i].text = camp[i].Name;
				m_CampaignTime[i].text = "あと" + DateUtil.GetRelativeDateString( camp[i].PeriodEndAt.ToDateTime(), "", "");
			}
		}
	}

	public void OnSelect()
	{
		if( !m_init )
			return;
		
		SoundManager.Instance.PlaySE(SoundManager.SE_02,false);
		// OnSubSectionFunc must be assigned before the row is tapped.
		OnSubSectionFunc(m_subSection);
	}	
}
