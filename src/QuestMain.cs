/*
 * Scene controller for the quest screen; the panels read the current quest, the chosen helper, the
 * party list and stage icons from it. Start waits for the base startup and SoundManager, may
 * switch to the event tab, and then sets StateInitialize, which Update runs once. That state runs
 * any setup action passed as the scene parameter, then requests the rumor quest sections and then
 * the party list. isQuestInit becomes true after the first reply, and isInit, also reported
 * through IsInitialized, after the second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Belrador.System.API;
using Belrador.System.Exception;

public class QuestMain : BelradorUIMain
{
	new public static readonly string   SceneName = "Quest";

	[SerializeField]
	UnityEngine.Object   m_StageIconPrefab;     // ステージアイコンのプレハブ

	// クエストタイプ選択Panel
	[SerializeField]
	QuestType m_questType;

	Action             m_state;					// 現在の処理ステート
	Quest              m_currentQuest;          // クエストのデータ(１レベル目のデータを取る)
	Reinforcement      m_reinforcement;			// 選択中のヘルパー

	bool				m_isInit;				// 初期化完了してるかどうか
	
	/// <summary>
	/// QuestType.Start polls this before it reads the rumor quest cache.
	/// </summary>
	bool				m_isQuestInit;				// クエスト情報取得済みかどうか
	
	/// <summary>
	/// Filled by GetPartyList; GetPatryData indexes straight into it.
	/// </summary>
	Party				[]m_parties;				// パーティ情報

	public Quest CurrentQuest {
		get {
			return m_currentQuest;
		}
		set {
			m_currentQuest = value;
		}
	}

	public Reinforcement Reinforcement {
		get {
			return m_reinforcement;
		}
		set {
			m_reinforcement = value;
		}
	}

	public bool isInit {
		get {
			return m_isInit;
		}
		set {
			m_isInit = value;
		}
	}

	public bool isQuestInit {
		get {
			return m_isQuestInit;
		}
	}

	override protected void Awake()
	{
		base.Awake();
	}

	override protected IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());
		SoundManager sm = SoundManager.Instance;

		while (!sm.IsInitialized) {
			yield return null;
		}
		
		//イベントで起動されたか
		if (CommonUIMain.CurrentParameter is string)
		{
			string param = (string)CommonUIMain.CurrentParameter;

			switch (param)
			{
			case "Event":
				m_questType.OnEventButton();
				break;
			}
		}

		// Reset before the requests so IsInitialized reports false until the parties arrive.
		m_isInit = false;
		m_state = StateInitialize;
	}

	void Update()
	{
		if (m_state != null) {
			m_state();
		}
	}

	public QuestType questType {
		get {
			return m_questType;
		}
	}

	// ここから始まる ( 初期化 )
	void StateInitialize()
	{
		// Sceneで設定された初期化動作を実行
		if (CommonUIMain.CurrentParameter != null)
		{
			object param = CommonUIMain.CurrentParameter;
			if (param is Action<BelradorUIMain>)
			{
				(param as Action<BelradorUIMain>)(this);
			}
		}
		
		//クエストリストを更新
		DataManager.Instance.GetRumorQuestSectionList( (sections) =>
		                                                 {
			// Set as soon as the sections arrive, before the party request goes out.
			m_isQuestInit = true;
			//パーティ情報
			DataManager.Instance.GetPartyList(
			(parties) =>
			{			
				m_parties = parties;
				
				m_isInit = true;
				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			},
			() =>
			{
				// A failed party fetch leaves the screen for Home.
				CommonUIMain.GotoNextScene("Home", false, null, null);
			});
		});
		// Cleared right away so the requests go out only once; the callbacks finish initialization
		// later.
		m_state = null;
	}
	
	override protected bool IsInitialized {
		get {
			return m_isInit;
		}
	}

	//ここからパーティ関連////

	//UnitをPartyのメンバーに追加
	Party CreateParty( Unit[] units )
	{
		Party party = new Party();
		for( int i = 0; i < units.Length; i ++ ){ 
			// Slots start at 1, so three units fill slots 1, 2 and 3.
			party.AddMemberAt (i+1, units [i]);
		}
		return party;
	}

	public Party GetPatryData(int num)
	{
		return m_parties[num];
	}

	public GameObject GetStageIcon( GameObject p_obj ,MstQuest mst)
	{
		GameObject ins = UnityEngine.Object.Instantiate(m_StageIconPrefab) as GameObject;
		ins.SetActive(true);
		// Looks up the quest's base stage to pass its timeline type and weather to the icon.
		ins.GetComponent<StageIcon>().DispIcon(p_obj,mst.BaseStageCode, MstStage.FindByCode(mst.BaseStageCode).TimelineType,MstStage.FindByCode(mst.BaseStageCode).Weather_type);
		return ins;
	}

	//ID指定できるように
	public GameObject GetStageIcon( GameObject p_obj ,string code)
	{
		GameObject ins = UnityEngine.Object.Instantiate(m_StageIconPrefab) as GameObject;
		ins.SetActive(true);
		// Only the stage code is passed here, with no timeline or weather.
		ins.GetComponent<StageIcon>().DispIcon(p_obj,code);
		return ins;
	}
}
