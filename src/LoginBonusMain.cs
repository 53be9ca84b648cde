/*
 * Runs the login-bonus screen as a state machine: Update calls whatever method m_currentState
 * holds each frame. Each state either moves on directly or sets the state to null while a server
 * request, sleep, animation or dialog is pending, and that callback sets the next state. The flow
 * resets the stamp cards, reloads the user and reports the login temper change. It then fetches
 * the bonus, stamps the earlier days and animates today's stamp. Last, it shows the daily dialog,
 * then the cycle dialog, and leaves for the next scene.
 */
using System.Collections;
using UnityEngine;
using Belrador.System.API;

public class LoginBonusMain : BelradorUIMain
{
	[SerializeField]
	UIGrid m_stampGrid;
	[SerializeField]
	LoginBonusDialogController m_dailyBonusDialog;
	[SerializeField]
	LoginBonusDialogController m_cycleBonusDialog;
	[SerializeField]
	UILabel m_roundLabel; // 回数のラベル
	
	System.Action m_currentState;
	
	int m_days; // 何日目か
	
	BetterList<Transform> m_stampFrames; // スタンプ台紙のリスト
	StampController[] m_stampController;
	
	public static readonly string SceneName = "LoginBonus";

	MstLoginBonus m_dailyBonus;
	MstLoginBonus m_cycleBonus;
	
	protected override void Awake()
	{
		base.Awake();
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());
		// The machine starts only after base Start finishes, because Update does nothing while
		// m_currentState is null.
		m_currentState = State_Init;
	}
	
	void Update()
	{
		if(m_currentState != null) {
			m_currentState();
		}
	}
	
	void State_Init()
	{
		// スタンプ台紙を配列化する
		m_stampFrames = m_stampGrid.GetChildList();
		// Gets one controller per grid child, and every card starts unstamped and uncovered before
		// the server says how many days to mark.
		m_stampController = new StampController[m_stampFrames.size];
		for(int i = 0; i < m_stampFrames.size; i++) {
			m_stampController[i] = m_stampFrames[i].GetComponent<StampController>();
			m_stampController[i].ClearStamp();
			m_stampController[i].Covered = false;
		}
		m_currentState = State_GetUserData;
	}
	
	void State_GetUserData()
	{
		// ユーザー情報取得して
		m_currentState = null;
		// Clearing the state first stops Update from sending the request again every frame, and a
		// failure returns to the Title scene.
		DataManager.Instance.ReloadUser((User user) => {
			m_currentState = State_UpdatePrincessTemper;
			
		}, () => CommonUIMain.GotoNextScene("Title"));
	}

	void State_UpdatePrincessTemper()
	{
		// ログイン姫ボーナス
		m_currentState = null;
		var cause = Princess.GetTemperFluctuationByLogin();
		// Both success and failure move on to State_ShowItems, so a failed temper update never
		// blocks the bonus.
		Server.Instance.PrincessTemper(cause, 1, delegate(PrincessesTemperResponse res) {
			m_currentState = State_ShowItems;
		}, () => { m_currentState = State_ShowItems; });
	}
	
	void State_ShowItems()
	{
		// アイテム情報取得
		m_currentState = null;
		Server.Instance.UserLoginBonus((UserLoginBonusResponse res) => {
			ClientInfo.LoginBonusReceivedAt.Value = ServerDate.Now;

			// ログインボーナスリストを一旦全部とってくる
			var bonuses = MstLoginBonus.FindAllBonus(1);
			// bonuses is indexed by card position, so FindAllBonus(1) must return at least as many
			// entries as there are stamp cards.
			for(int i = 0; i < m_stampController.Length; i++) {
				var otherItem = bonuses[i].ToOtherItem();
				m_stampController[i].ItemTexture.mainTexture = otherItem.IconTexture;
			}
			m_days = res.Data.BonusDay;
			// CycleNum counts from zero, so a CycleNum of 0 shows round 1; State_OpenCycleDialog
			// later parses this label text back into the number it passes to the dialog.
			m_roundLabel.text = (res.Data.CycleNum + 1).ToString();
			
			// ログイン毎報酬
			if(res.Data.Daily) {
				m_dailyBonus = MstLoginBonus.FindByCode(res.Data.Bonuses[0]);
			}
			
			// 周回報酬
			if(res.Data.Cycle && res.Data.Bonuses.Length >= 2) {
				m_cycleBonus = MstLoginBonus.FindByCode(res.Data.Bonuses[1]);
			}
			
			// With neither reward, the stamp animation and both dialogs are skipped.
			if(m_dailyBonus != null || m_cycleBonus != null) {
				m_currentState = State_ShowRecentStamps;
			}else{
				m_currentState = State_OpenNextScene;
			}
			
		}, () => CommonUIMain.GotoNextScene("Title"));
	}
	
	void State_ShowRecentStamps()
	{
		// 日付を遡って処理する
		for(int i = 0; i < m_stampController.Length; i++) {
			// Stamps only the days before today: with m_days at 3, cards 0 and 1 are stamped and
			// covered, and card 2 is left for State_StampAnimation.
			if(i < m_days - 1) {
				// フレームを出現させる
				m_stampController[i].PutStamp();
				m_stampController[i].Covered = true;
				
			} else {
				break;
			}
		}
		
		m_currentState = State_WaitForFadein;
	}
	
	void State_WaitForFadein()
	{
		if(IsFadeInFinished) {
			m_currentState = State_WaitBeforeStamp;
		}
	}

	void State_WaitBeforeStamp()
	{
		StartCoroutine(Sleep(1.0f, () => {
			m_currentState = State_StampAnimation;
		}));
		m_currentState = null;
	}

	void State_StampAnimation()
	{
		// m_days is 1-based, so it must lie between 1 and the card count for this index to exist.
		m_stampController[m_days - 1].PutStampWithAnimation(() => {
			SoundManager.Instance.PlaySE("SE_025", false);

			m_currentState = State_WaitForOpenDialog;
		});
		m_currentState = null;
	}
	
	void State_WaitForOpenDialog()
	{
		StartCoroutine(Sleep(2.0f, () => {
			m_currentState = State_OpenDailyDialog;
		}));
		m_currentState = null;
	}

	/// <summary>
	/// The daily dialog's OK handler is what advances to the cycle dialog, so when both rewards
	/// exist the daily one is shown first.
	/// </summary>
	void State_OpenDailyDialog()
	{
		if(m_dailyBonus != null) {
			m_dailyBonusDialog.Show(m_days, m_dailyBonus.ToOtherItem(), m_dailyBonus.RewardNum, () => {
				m_currentState = State_OpenCycleDialog;
			});
			SoundManager.Instance.PlaySE("SE_008", false);
			m_currentState = null;
			
		}else{
			m_currentState = State_OpenCycleDialog;
		}
	}
	
	void State_OpenCycleDialog()
	{
		if(m_cycleBonus != null) {
			m_cycleBonusDialog.Show(m_roundLabel.text.ToInteger(), m_cycleBonus.ToOtherItem(), m_cycleBonus.RewardNum, () => {
				m_currentState = State_OpenNextScene;
			});
			SoundManager.Instance.PlaySE("SE_008", false);
			m_currentState = null;
			
		}else{
			m_currentState = State_OpenNextScene;
		}
	}

	void State_OpenNextScene()
	{
		// A player still in the tutorial finishes the current phase and goes to Home instead of
		// DailyWord.
		if(TutorialProgress.IsFinished) {
			// チュートリアルを終えた普通のプレイヤー
			// 次のシーンを開く
			CommonUIMain.GotoNextScene("DailyWord", true);
		}else{
			TutorialProgress.FinishCurrentPhase();
			CommonUIMain.GotoNextScene("Home", true);
		}

		m_currentState = null;
	}
	
	/// <summary>
	/// Waits the given number of seconds, then runs callback; it sets the one- and two-second
	/// pauses around the stamp animation.
	/// </summary>
	IEnumerator Sleep(float second, System.Action callback)
	{
		yield return new WaitForSeconds(second);
		callback();
	}
}
