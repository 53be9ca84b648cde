/*
 * Shows the confirmation screen for the quest chosen in QuestMain and lets the player cycle
 * through five saved parties before sortie. StartInit sets a per-frame state delegate that Update
 * runs. Disp fills the quest, bless and helper labels and then hands over to StatePartyDisplay,
 * which draws the selected party and clears the state, so each PartyPrev or PartyNext redraw runs
 * once on the next frame. GoBattle stores the 1-based party index in ClientInfo, fades out and
 * asks the server to start the quest. The reply leads either into battle loading or into the AP
 * recovery dialogs.
 */
using System;
using UnityEngine;
using Belrador.System.API;
using Belrador.System.Exception;

public class PartySelectMain : MonoBehaviour
{
	const float SPRING = 8f;

	[SerializeField]
	QuestMain m_questMain;

	[SerializeField]
	PartyBase m_PartyBase;

	[SerializeField]
	UILabel			m_NameLabel;

	[SerializeField]
	UILabel			m_LeveLabel;

	[SerializeField]
	UILabel			m_APLabel;
	
	[SerializeField]
	UILabel			m_StarLabel;

	[SerializeField]
	GameObject		m_StageIcon;

	[SerializeField]
	GameObject		m_PartyPos;

	[SerializeField]
	UILabel			m_condition;

	[SerializeField]
	UILabel			m_blessName;

	[SerializeField]
	UILabel			m_blessDescription;

	[SerializeField]
	UILabel			m_leaderSkillName;

	[SerializeField]
	UILabel			m_leaderSkillDescription;

	[SerializeField]
	UILabel			m_reinforceSkillName;
	
	[SerializeField]
	UILabel			m_reinforceSkillDescription;

	[SerializeField]
	GameObject		m_FriendSkill;

	[SerializeField]
	GameObject		m_FriendSkill2;

	[SerializeField]
	UIButton		m_GotoQuestButton;					// GoToQuestButtonのボタン

	/// <summary>
	/// Zero-based party index; ClientInfo.CurrentPartyIndex holds the same choice one-based.
	/// </summary>
	int				m_currentPosition			= 0;	// 何番目のキャラクターかのインデックスポジション

	/// <summary>
	/// State run by Update each frame, where null means idle. StartInit sets it to Disp, the party
	/// arrows set it to StatePartyDisplay, and StatePartyDisplay clears it.
	/// </summary>
	Action			m_currentState				= null;

	//----------------The Tutorial----------------
	TutorialPhaseController m_phaseCtl;
	/// <summary>
	/// Stays false until the tutorial controller callback in Awake has run; GoBattle ignores taps
	/// until then.
	/// </summary>
	bool							m_init;				// 初期化完了してるかどうか
	//--------------------------------------------

	GameObject	m_StageIconIns;

	void Awake()
	{
		//---------------RegistFunc---------------
		TutorialPhaseController.GetInstanceAsync( this ,
		(ctl) =>
		{
			// The controller arrives asynchronously, so the quest button is overridden here and
			// m_init becomes true only after that.
			m_phaseCtl = ctl;
			
			//ボタンの上書き
			m_phaseCtl.OverrideEvent<PartySelectMain>( this ,m_GotoQuestButton );


			m_init = true;
		});
		//----------------------------------------
	}

	public void StartInit()
	{
		// Nothing is drawn here; Disp runs on the next Update.
		m_currentState = this.Disp;
		// Converts the stored one-based index, so a stored 1 selects position 0.
		m_currentPosition = ClientInfo.CurrentPartyIndex.Value-1;
	}

	void Update()
	{
		if( m_currentState != null ){
			m_currentState();
		}
	}

	void Disp()
	{
		Quest quest = m_questMain.CurrentQuest;
		int ap = quest.mstQuest.Cost;
		
		//AP軽減チェック
		MstQuestCampaign[] campaigns = quest.GetCampaignes();
		// Each campaign of type 1 scales AP by CampaignValue percent with truncation, and several
		// such campaigns compound. Example: cost 15 with value 50 gives (int)(15 * 0.5) = 7.
		foreach( MstQuestCampaign campanpiln in campaigns ){
			if( campanpiln.QuestCampaignType == 1){
				float halve = (float)campanpiln.CampaignValue;
				halve *= 0.01f;
				ap = (int) ( ap * halve );
			}
		}
		m_NameLabel.text = quest.mstQuest.Name;
		m_LeveLabel.text = quest.mstQuest.ModeName;
		m_APLabel.text = ap.ToString();
		// Red marks an AP cost lowered by a campaign.
		if( ap < quest.mstQuest.Cost ) {
			m_APLabel.color = Color.red; 
		} 
		String star = null;
		// One star per ModeOrder step; ModeOrder 3 gives "★★★".
		for( int i = 0; i<quest.mstQuest.ModeOrder ; i++ ){
			star += "★";
		}
		m_StarLabel.text = star;

		
		//ステージアイコン
		GameObject.Destroy( m_StageIconIns );
		// The previous icon instance is destroyed just above, so repeated Disp calls replace the
		// icon instead of stacking new ones.
		m_StageIconIns = m_questMain.GetStageIcon( m_StageIcon , quest.mstQuest);
		
		//クリア条件
		m_condition.text = quest.mstQuest.ClearConditionString;
		
		//祝福表示
		Princess princess = DataManager.Instance.User.Princess;
		m_blessName.text = princess.Bless.Name;
		m_blessDescription.text = princess.Bless.Description;

		//リーダースキル
		m_reinforceSkillName.text = m_questMain.Reinforcement.LeaderSkill.Name;
		// These labels show the helper's leader skill. StatePartyDisplay fills the separate
		// leader-skill labels from the selected party's leader.
		m_reinforceSkillDescription.text = m_questMain.Reinforcement.LeaderSkill.Description;

		m_PartyBase.ClearPartyMemberIcon();

		//応援キャラがゲストかフレンドか判定
		if( m_questMain.Reinforcement.Friend ){
			// A friend helper shows m_FriendSkill and any other helper shows m_FriendSkill2; only
			// one of the two is active.
			m_FriendSkill.SetActive(true);
			m_FriendSkill2.SetActive(false);
		}else{
			m_FriendSkill.SetActive(false);
			m_FriendSkill2.SetActive(true);
		}

		////マルチパーティ/////
		
		StatePartyDisplay();
	}
	
	//マルチパーティ
	void StatePartyDisplay()
	{
		// Reads QuestMain's party array at m_currentPosition, so the party list must already be
		// loaded.
		m_PartyBase.SetPartyMemberIcon(m_questMain.GetPatryData(m_currentPosition), m_questMain.Reinforcement);
		// Clearing the state makes this a one-shot redraw; PartyPrev and PartyNext set it again.
		m_currentState = null;
		// The marker moves 22 units per party: position 0 sits at x = -120 and position 4 at x =
		// -32.
		m_PartyPos.transform.localPosition = new Vector3( -120 + 22 * m_currentPosition ,62,0);
		//選択しているリーダーのスキル説明を表示
		Unit lead = m_questMain.GetPatryData(m_currentPosition).Leader;
		string LeaderSkill = lead.EntrySkill.GetEntrySkill(6);		//GetEntrySkillで、リーダースキルのコードを取る
		// If the leader gives back no code, the leader-skill labels keep the text they already
		// had.
		if(LeaderSkill != null){

			MstSkill skill;	//MstSkill クラスの参照変数の宣言
			try{ 
				skill = MstSkill.FindByCode(LeaderSkill); 
			}catch( MasterRecordNotFoundError ){ 
				// An unknown code falls back to MstSkill.NULL, so the labels are still set and the
				// exception does not leave Update.
				skill=MstSkill.NULL;
			}

			m_leaderSkillName.text = skill.Name;
			m_leaderSkillDescription.text = skill.Description;
		}
	}
	
	public void PartyPrev()
	{
		m_currentPosition--;
		// Wraps from -1 to 4, giving a ring of positions 0 to 4; PartyNext wraps 5 back to 0.
		if( m_currentPosition <0 ){
			m_currentPosition = 4;
		}
		SoundManager.Instance.PlaySE(SoundManager.SE_02,false);
		// Redraw is deferred to the next Update through the state delegate.
		m_currentState = StatePartyDisplay;
	}
	
	public void PartyNext()
	{
		m_currentPosition++;
		if( m_currentPosition >= 5 ){
			m_currentPosition = 0;
		}
		SoundManager.Instance.PlaySE(SoundManager.SE_02,false);
		m_currentState = StatePartyDisplay;
	}
	
	
	public void GoBattle()
	{
		if( !m_init )
			return;
		
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		
		SoundManager.Instance.PlaySE(SoundManager.SE_02,false);
		
		// Written back one-based before BattleStart reads it for the server call.
		ClientInfo.CurrentPartyIndex.Value = m_currentPosition + 1;	
		
		// BattleStart runs only in the fade's completion callback.
		Fade.StartAlphaFade(Color.black, 0, 1.0f, 0f, () =>
		                    {
			//ここからヘルパー再編成
			BattleStart();
		});
	}
	
	void BattleStart()
	{
		// quests start から返ってくればローディングに遷移する
		Server.Instance.QuestsStart(
			m_questMain.CurrentQuest.MstQuestCode,
			(int)ClientInfo.CurrentPartyIndex,      		//Quest_ClientInfo.CurrentPartyIndex
			m_questMain.Reinforcement.UserId,				//Reinforcement
			questStartRes =>
			{
				// Success path: first release cached assets and stop the quest BGM, then load
				// battle data, save a snapshot and switch to the loading scene.
				Debug.Log("questStart: "+questStartRes);
				
				//戦闘前なので不要なファイルを解放しておく
				AssetBundleManager.UnloadAll();
				PersistentAssetLoader.DeleteOnDemandUnzipCache();
				
				//SE
				SoundManager.Instance.StopBGM();						//クエスト画面のBGMを止める
				SoundManager.Instance.PlaySE(SoundManager.SE_05,false);	//出撃(せいかく)
				
				// Uses the same index that was sent to the server, so the loaded party matches the
				// request.
				Party party = m_questMain.GetPatryData(m_currentPosition);
				
				//バトルデータへ
				BattleDataLoader.LoardData( party, questStartRes);
				
				//プレイデータセーブ処理////
				BattleSaveData playData = new BattleSaveData(
					BattleData.GetBattleInfo(),BattleData.GetCharacterUnitData(),BattleData.GetHelperUnitData(), 
					BattleData.GetEnemyData(),BattleData.GetStageData());
				
				// The snapshot is built after BattleDataLoader.LoardData has received the party
				// and the server response.
				BattleSave battleSave = new BattleSave();
				battleSave.DataSave( playData );
				
				CommonUIMain.Destroy();
				SysLoad.SceneLoad("Battleloading");
			},
			()=>
			{
				// Second callback: fades back in, shows the AP shortage notice, and then offers
				// recovery through AP_Dialog.
				Fade.StartAlphaFade(Color.black, 1, 0.1f, 0f, () =>{
					OkDialog.Open(this.gameObject,
					              "APが足りません", 
					              "クエストに必要なAPが足りません", 
					              () =>
					              {
						AP_Dialog();
					});
				});
			},
			()=>{
				// Third callback: resets the back-button stack and returns to Home.
				CommonUIMain.Instance.InitBackButtonStack();//シーンを最初に戻す
				CommonUIMain.GotoNextScene("Home");
			}
            );
	}
	
	void AP_Dialog(GameObject go = null)
	{
		// go lets the dialog open on another scene's object, as AP_Crystal does after the crystal
		// shop; null means this screen.
		YesNoDialog.Open(go ?? this.gameObject,
		                 "APが足りません", 
		                 "クリスタル所持数 "+DataManager.Instance.User.Crystal+"個\n\n"+
		                 "クリスタル１0個を使用してAP全回復しますか？", 
		                 () => 
		                 {
			AP_Crystal(go);
		}, 
		                 ()=>{
			CommonUIMain.Instance.InitBackButtonStack();//シーンを最初に戻す
			CommonUIMain.GotoNextScene("Quest");});
	}
	
	void AP_Crystal(GameObject go = null)
	{
			
		// The dialog asks for 10 crystals; with fewer than 10 the player is offered the crystal
		// shop instead.
		if(DataManager.Instance.User.Crystal < 10 )
		{	
			YesNoDialog.Open(go ?? this.gameObject,
			                 "クリスタル購入", 
			                 "クリスタルが足りません\nクリスタルショップに移動しますか？", 
			                 () =>
			                 {
				CommonUIMain.Instance.InitBackButtonStack();
				// Once the shop scene is ready, its callback hides the common UI and reopens
				// AP_Dialog on the shop scene's object, so the player can retry from there.
				CommonUIMain.GotoNextScene("Crystalshop", false, null, (BelradorUIMain self) =>
				                           {
					CommonUIMain.Instance.HideCommonUI(true, true, true, true);
					AP_Dialog(self.gameObject);
				});
			}, 
			                 ()=>{
				CommonUIMain.Instance.InitBackButtonStack();//シーンを最初に戻す
				CommonUIMain.GotoNextScene("Quest");
			});
		}
		else
		{
			//AP回復―――――――――――――――
			Server.Instance.ShopsList( 
				res =>{
					// Purchase chain: shop list, then buy its stamina-recover item by code, then
					// reload the user status, then confirm. A failure at either server step
					// returns to Quest with a reset back stack.
					Server.Instance.ShopsPurchase(
						res.Data.GetStaminaRecover().Code, 
						res2 =>{
							//AP回復後、ユーザ情報を更新
							CommonUIMain.Instance.ReloadUserStatus(
								User =>{
									OkDialog.Open(go ?? this.gameObject,"AP回復", "APを回復致しました。", ()=>{
										// Restores the common UI once the confirmation is closed.
										CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
									}); 
								}, false);
						},
						()=>{
							CommonUIMain.Instance.InitBackButtonStack();//シーンを最初に戻す
							CommonUIMain.GotoNextScene("Quest");
						});
				},
				()=>{
					CommonUIMain.Instance.InitBackButtonStack();//シーンを最初に戻す
					CommonUIMain.GotoNextScene("Quest");
				});
			//―――――――――――――――
		}
	}
}
