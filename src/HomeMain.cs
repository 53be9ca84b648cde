/*
 * Runs the home screen. Awake wires the princess click and the event-notification hooks. Start
 * waits for user and princess data, fills the banner grid and starts the auto-advancing banner
 * coroutine. Update then steps through a state chain: battle-return check, princess balloon, party
 * display and friend offers, and finally shows the common UI. Each async step clears m_state while
 * waiting, and its success and failure callbacks both set the next state, so the chain always
 * reaches State_Finish.
 */
using UnityEngine;
using System;
using System.Collections;
using Belrador.Extensions;
using Belrador.System.API;

public class HomeMain: BelradorUIMain
{
	public static readonly string SceneName = "Home";
	BattleLoad m_BattleLoad = new BattleLoad();
	[SerializeField]
	L2DPrincessSDController m_princess;

	[SerializeField]
	SDUnit m_unit1;

	[SerializeField]
	SDUnit m_unit2;

	[SerializeField]
	SDUnit m_unit3;

	[SerializeField]
	GameObject m_rollScreen;

	[SerializeField]
	UISprite m_bannerFrame;

	[SerializeField]
	UIGrid m_bannerGrid;

	[SerializeField]
	Animator m_ruruController;

	UICenterOnChild m_centerOnChild;
	/// <summary>
	/// Seconds between automatic banner advances.
	/// </summary>
	readonly float BANNER_INTERVAL = 3.0f;

	Action m_state;

	[SerializeField]
	UITexture m_princessBalloon;

	//! バルーン 通常アイコン
	[SerializeField]
	UITexture m_princessIconNormal;

	//! バルーン 新アイコン
	[SerializeField]
	UITexture m_princessIconNew;

	/// <summary>
	/// Handle to the running ChangeBanner coroutine, kept so it can be stopped and restarted.
	/// </summary>
	IEnumerator m_bannerCoroutine;
	
	EventNotification m_notification;

	#region Unity

	protected override void Awake()
	{
		base.Awake();

		m_princess.OnClickFunc = PrincessClicked;

		// バナー
		m_centerOnChild = m_bannerGrid.GetComponent<UICenterOnChild>();
			
		m_princessBalloon.gameObject.SetActive(false);
		// Princess clicks stay disabled until State_Finish.
		m_princess.Disable=true;

		EventNotification.EnterNone = () => {
		};
		
		EventNotification.ExitNone = () => {
		};
		
		EventNotification.EnterDoorNotify = () => {
			if(!TutorialProgress.IsFinished) return;
		};
		
		EventNotification.ExitDoorNotify = () => {
			if(!TutorialProgress.IsFinished) return;
		};
		
		// Of these hooks, only this one does anything: after the tutorial it plays the "RuruIn"
		// animation a little later.
		EventNotification.EnterRuruNotify = () => {
			if(!TutorialProgress.IsFinished) return;
			
			// 少し待って、入場リントウを表示する
			this.CallLater( () => {
				m_ruruController.Play("RuruIn");
			});
		};
		
		EventNotification.ExitRuruNotify = () => {
		};
	}

	protected override IEnumerator Start()
	{
		// 初期化
		yield return StartCoroutine(base.Start());

		m_tutorialPhaseCtrl.OverrideEvent<HomeMain>(this);

		// UserDataの到着を待つ
		while (CommonUI.UserData == null)
		{
			yield return null;
		}
		
		while (CommonUI.UserData.Princess == null)
		{
			yield return null;
		}

		// バナーロード
		this.ShowBanner();
		
		// 0行目が重なってしまうバグがあるため
		UIWrapContent wrap = m_bannerGrid.GetComponent<UIWrapContent>();
		wrap.SortBasedOnScrollMovement();

		m_bannerCoroutine = ChangeBanner (BANNER_INTERVAL);
		StartCoroutine (m_bannerCoroutine);

		m_state = State_Initialize;
	}

	private void ShowBanner ()
	{
		var target = PersistentAssetLoader.GetHomeBannerList ();
		GameObjectUtil.ClearGrid (m_bannerGrid);
		foreach (var i in target) {
			m_bannerGrid.AddChild (i.transform);
			i.transform.localScale = Vector3.one;
			var script = i.GetComponent<SmallBanner> ();
			// Presses on any banner pause and resume the auto-advance.
			script.OnPressFunc = this.OnBannerPress;
		}
		m_bannerGrid.Reposition ();
		var center = m_bannerGrid.GetComponent<UICenterOnChild> ();
		center.Recenter ();
	}

	void OnBannerPress (bool isDown)
	{
		// Pressing stops auto-advance. Releasing restarts it after one second, stopping any
		// coroutine still held first so two never run together.
		if (isDown) {
			if (m_bannerCoroutine != null) {
				StopCoroutine (m_bannerCoroutine);
				m_bannerCoroutine = null;
			}
		} else {
			this.CallLater (1.0f, () => {
				if (m_bannerCoroutine != null) {
					StopCoroutine (m_bannerCoroutine);
					m_bannerCoroutine = null;
				}

				m_bannerCoroutine = ChangeBanner (BANNER_INTERVAL);
				StartCoroutine (m_bannerCoroutine);
			});
		}
	}

	void Update()
	{
		if (m_state != null)
		{
			m_state();
		}
	}

	void OnEnable()
	{
		Gesture.onSwipeE += OnSwipe;
		Gesture.onSwipeStartE += OnSwipeStart;
		Gesture.onSwipeEndE += OnSwipeEnd;
	}

	void OnDisable()
	{
		Gesture.onSwipeE -= OnSwipe;
		Gesture.onSwipeStartE -= OnSwipeStart;
		Gesture.onSwipeEndE -= OnSwipeEnd;
	}

	void OnSwipe(SwipeInfo info)
	{
	}
	void OnSwipeStart(SwipeInfo info)
	{
	}
	void OnSwipeEnd(SwipeInfo info)
	{
	}

	#endregion

	#region State

	public void State_Initialize()
	{
		m_state = null;

		// One-shot callback that clears itself before the chain moves on.
		m_BattleLoad.OnFinished = () => {
			m_state = State_CheckEvent;
			m_BattleLoad.OnFinished = null;
		};
		
		m_BattleLoad.CheckReturn (this.gameObject, BattleLoad.ContinueType.Start);
	}

	public void State_CheckEvent()
	{
		m_state = State_UpdatePrincessBalloon;
	}

	public void State_UpdatePrincessBalloon () {
		m_state = null;
		// During the tutorial the balloon is skipped and the chain goes straight to the party.
		if (!TutorialProgress.IsFinished) {
			m_state = State_ReceiveParty;
			return;
		}

		m_princessBalloon.gameObject.SetActive(true);
		DataManager.Instance.GetPrincessStorehouse(ownedItems => {
			var code = Array.ConvertAll(ownedItems, i => i.MstItemCode);
			bool containsNew = EquipmentHistory.HasNewItem(code);
			Debug.Log("*** Owned Items : " + code.ToStrings().Join(","));
			// Exactly one of the two icons is shown, depending on whether any owned item is new in
			// EquipmentHistory.
			m_princessIconNormal.gameObject.SetActive(!containsNew);
			m_princessIconNew.gameObject.SetActive(containsNew);
			m_state = State_ReceiveParty;
		}, () => { m_state = State_ReceiveParty; });
	}

	public void State_ReceiveParty()
	{
		m_state = null;
		DataManager.Instance.GetPartyList(delegate(Party[] parties) 
		                                  {
			// Only the party whose Index matches the saved current index is shown. A null member
			// leaves that slot's UnitData as it was. GetMember must return at least three entries.
			Party p = Array.Find(parties, obj => obj.Index == ClientInfo.CurrentPartyIndex.Value);
			if (p != null)
			{
				var units = p.GetMember();
				if (units[0] != null)
				{
					m_unit1.UnitData = units[0];
				}

				if (units[1] != null)
				{
					m_unit2.UnitData = units[1];
				}

				if (units[2] != null)
				{
					m_unit3.UnitData = units[2];
				}
			}
			m_state = State_FriendOffers;
		}, () => { m_state = State_FriendOffers; });
	}

	private void State_FriendOffers()
	{
		m_state = null;
		DataManager.Instance.GetFriendOffers(delegate(FriendsOfferedsResponse.ResponseData[]offers) {
			CommonUIMain.Instance.FriendOfferCount = offers.GetNewOfferCount();
			// On failure the chain still moves on to State_Finish, so the common
			// UI is shown.
			m_state = State_Finish;
		}, () => { m_state = State_Finish; }
		);
	}

	private void State_Finish()
	{
		m_princess.Disable=false;
		// Shows the common UI and ends the chain.
		CommonUI.ShowCommonUI(true, true, false, true);
		
		m_state = null;
	}

	#endregion

	#region EventHandler

	public void JiiyaClicked()
	{
		//遷移無しにするので、なし
	}

	public void BannerClicked()
	{
		// 遷移無しになったので、なし
	}

	public void PrincessClicked()
	{
		CommonUIMain.GotoNextScene("PrincessRoom");
	}

	public void OnDoorClicked()
	{
		Debug.Log("**** Door clicked");
		
		// チュートリアルは対象外
		if(!TutorialProgress.IsFinished) return;
		
		EventNotification.Instance.UpdateByTap();
	}

	public void OnRuruPress(bool isDown)
	{
		Debug.Log("**** Ruru press : " + isDown);
		
		// チュートリアルは対象外
		if(!TutorialProgress.IsFinished) return;
		
		EventNotification.Instance.UpdateByTap();
		
		// スタンプラリー画面へ
		CommonUIMain.Instance.OpenScene_QuestWithParam("Event");
	}


	public void BannerToggle()
	{
		var target = m_rollScreen.GetComponent<UIPlayTween>();
		// False plays the roll screen's tween backwards.
		target.Play(false);
	}

	private IEnumerator ChangeBanner (float intervalSec)
	{
		// The banner count is read once, so banners added later are not included in the wrap.
		int listCount = m_bannerGrid.GetChildList ().size;
		bool pauseCoroutine = false;
		while (true) {

			yield return new WaitForSeconds (intervalSec);

			int currentIndex = m_bannerGrid.GetIndex (m_centerOnChild.centeredObject.transform);
			int nextIndex = currentIndex + 1;
			// Wraps to the first banner. For example, with 4 banners and index 3 centred, the next
			// index is 0.
			if (nextIndex >= listCount) {
				nextIndex = 0;
			}
			Transform nextBanner = m_bannerGrid.GetChild (nextIndex);

	        // One-shot callback that clears itself when centring ends.
	        m_centerOnChild.onFinished = () => {
	          pauseCoroutine = false;
	          m_centerOnChild.onFinished = null;
	        };
			m_centerOnChild.CenterOn (nextBanner);

			pauseCoroutine = true;

			if (pauseCoroutine) {
				yield return null;
			}

		}
	}
	#endregion
}
