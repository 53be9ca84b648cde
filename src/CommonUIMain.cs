/*
 * Hosts the shared UI layer that persists across scenes: footer tabs, the user status bar, and the
 * back and system buttons. It also routes scene and panel transitions. Each transition pushes an
 * entry onto one back stack; a back press pops the top entry and runs it with a cancel action that
 * pushes the entry back if the step is refused. Static helpers reach the single live component
 * through Instance. Awake caches the original footer handlers and hides everything. Start seeds a
 * Home entry and starts the AP refresh and the balloon checks that Update advances each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belrador.Extensions;
using Belrador.System;
using Belrador.System.API;
using Belrador.System.Exception;
using UnityEngine;

public class CommonUIMain : BelradorUI
{
	/// <summary>
	/// One entry of the back stack. tag lets RemoveBackButtonBehavior drop entries by owner, such
	/// as a level name, a panel name or "(Home)". behaviour receives a cancel action that re-pushes
	/// this entry when the step backwards is refused.
	/// </summary>
	public class BackBehaviour
	{
		public string tag;
		public Action<Action> behaviour;
	}

	public const string SCENE_HOME = "Home";
	public const string SCENE_USER_ENTRY = "UserEntry";
	public const string SCENE_MODEL_CHANGE = "Modelchange";
	public const string SCENE_PRINCESS_ROOM = "PrincessRoom";
	public const string SCENE_TITLE = "Title";
	public const string SCENE_DAILY_WORD = "DailyWord";
	public const string SCENE_USER_REGISTRATION = "UserRegistration";
	public const string SCENE_LOGIN_BONUS = "LoginBonus";
	public const string SCENE_ANNOUNCEMENTS = "Annuncements";
	public const string SCENE_GACHA_MENU = "Gachamenu";
	public const string SCENE_PARTY_MENU = "PartyMenu";
	public const string SCENE_FRIEND_MENU = "FriendMenu";
	public const string SCENE_QUEST = "Quest";
	public const string SCENE_SYSTEM_MENU = "SystemMenu";
	public const string SCENE_MESSAGE_BOX = "MessageBoxList";
	public const string SCENE_CRYSTAL_SHOP = "Crystalshop";

	/// <summary>
	/// Set in Awake and cleared in Destroy. LoadCommonScene reads it so the CommonUI scene is not
	/// loaded again once an instance has woken.
	/// </summary>
	private static bool m_isSceneLoaded = false;
	public static bool IsSceneLoaded
	{
		get { return m_isSceneLoaded; }
		set { m_isSceneLoaded = value; }
	}

	private static CommonUIMain m_instance;
	private static string m_currentLevelName;
	/// <summary>
	/// -1 means OnLevelWasLoaded has not reported a level yet; GotoNextScene_Impl then falls back
	/// to level 1 for the return entry.
	/// </summary>
	private static int m_currentLevel = -1;

	/// <summary>
	/// Static handoff to the next scene. It is set inside the fade callback just before SceneLoad,
	/// so the incoming scene can read it. On a back step it carries the afterBack callback instead.
	/// </summary>
	private static System.Object m_parameter;
	public static System.Object CurrentParameter
	{
		get { return m_parameter; }
		set { m_parameter = value; }
	}
		
	public bool IsInitialized { get { return m_initialized; } }

	/// <summary>
	/// Searches the loaded objects on every access rather than caching, so it follows the scene
	/// currently loaded and can be null when no scene UI exists.
	/// </summary>
	public static BelradorUIMain UIMain
	{ 
		get { return FindObjectOfType<BelradorUIMain>(); }
	}

	/// <summary>
	/// Lazy singleton lookup. The first access searches all loaded CommonUIMain components: more
	/// than one or none throws ApplicationError, and exactly one is cached and marked
	/// DontDestroyOnLoad so it survives scene loads.
	/// </summary>
	public static CommonUIMain Instance
	{
		get
		{
			if (m_instance == null)
			{
				var instanceSet = FindObjectsOfType<CommonUIMain>();
				if (instanceSet.Length > 1)
				{
					throw new ApplicationError("CommonUIが二重に読み込まれていrます");
				}
				else if (instanceSet.Length > 0 && instanceSet[0] != null)
				{
					m_instance = instanceSet[0];
					DontDestroyOnLoad(m_instance);
				}
				else
				{
					throw new ApplicationError("CommonUI is null");
				}
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Checks only the cached field, so it stays false until Instance has been read once, even if a
	/// CommonUIMain already exists.
	/// </summary>
	public static bool IsAvailable {
		get { return m_instance != null; }
	}

	private bool m_initialized;

	/// <summary>
	/// Swaps two panels inside one scene with zoom-fade tweens. It then pushes a back entry, tagged
	/// with the current panel's name, that plays the reverse tweens. nextPanelObj needs a UIPanel
	/// component.
	/// </summary>
	public static void GotoNextPanel(GameObject currentPanelObj, GameObject nextPanelObj, 
		Action tweenForwardFinishedFunc = null, 
		Action tweenBackBeforeFunc = null,
		Action tweenBackFinishedFunc = null)
	{

		// m_initialized is set at the end of Start, so calling this before Start has run throws.
		if ((!CommonUIMain.Instance.IsInitialized))
		{
			throw new ApplicationError("初期化が未完了です");
		}
		if (currentPanelObj == null)
		{
			throw new ApplicationError("遷移元のパネルが設定されていない");
		}
		
		UIPanel currentPanel = currentPanelObj.GetComponent<UIPanel>();
		UIPanel nextPanel = nextPanelObj.GetComponent<UIPanel>();

		TweenManager.PlayTween(currentPanel.gameObject, TweenManager.TWEEN_PANEL_ZOOM_FADE_OUT, true, true);
		TweenManager.PlayTween(nextPanel.gameObject, TweenManager.TWEEN_PANEL_ZOOM_FADE_IN, true, false, tweenForwardFinishedFunc);

		// 戻るボタンの処理を設定
		var backTo = currentPanelObj;
		var backFrom = nextPanelObj;
		// Runs when back is pressed. If the next panel reports unsaved changes, going back waits
		// on the confirm dialog: Yes discards and goes back, while No calls cancel, which
		// re-pushes this entry so a later back press asks again.
		Instance.PushBackButtonBehavior((cancel) =>
		{
			var back = new Action(() =>
			{
				if (tweenBackBeforeFunc != null)
					tweenBackBeforeFunc();
                TweenManager.PlayTween(backTo, TweenManager.TWEEN_PANEL_ZOOM_FADE_OUT, false, false, tweenBackFinishedFunc);
                TweenManager.PlayTween(backFrom, TweenManager.TWEEN_PANEL_ZOOM_FADE_IN, false, true);
			});

			BelradorUIPanel belradorPanel = nextPanel.GetComponent<BelradorUIPanel>();
			if (belradorPanel != null && belradorPanel.IsNeedConfirm())
			{
				// 確認が必要なら確認して戻らない限り動かないように
				belradorPanel.ConfirmDialog.SetYesClicked(() =>
				{
					belradorPanel.DiscardChanges();
					back();
				});
				belradorPanel.ConfirmDialog.SetNoClicked(() => cancel());
				belradorPanel.ConfirmDialog.Show();
			}
			else
			{
				// Without a confirmation the reverse tweens are deferred through CallLater on the
				// next panel rather than run inside the back handler.
				nextPanel.CallLater(back);
			}
		}, currentPanelObj.name);
	}

	/// <summary>
	/// Additively loads the CommonUI scene. Once Awake has set m_isSceneLoaded, a repeat call only
	/// logs a warning.
	/// </summary>
	public static void LoadCommonScene()
	{
		if (m_isSceneLoaded) {
			Debug.LogWarning( "シーンのロード中です" );
			return;
		}

                    SysLoad.SceneLoadAdditive("CommonUI");
	}

	/// <summary>
	/// Entry point for scene changes. When a scene UI exists, it first gets BeforeExitScene with
	/// false and can veto; only a success result continues to GotoNextScene_Impl.
	/// </summary>
	public static void GotoNextScene(string sceneName, 
	                                 bool notReturnToCurrentScene = false, 
	                                 System.Object param = null, 
	                                 Action<BelradorUIMain> afterBack = null)
	{
		if (UIMain != null)
		{
			UIMain.BeforeExitScene((isSuccess) =>
			{
				if (isSuccess) {
					GotoNextScene_Impl(sceneName, notReturnToCurrentScene, param, afterBack);
				}
			}, false);
		}
		else
		{
			GotoNextScene_Impl(sceneName, notReturnToCurrentScene, param, afterBack);
		}
	}

	static void GotoNextScene_Impl(string sceneName, 
	                               bool notReturnToCurrentScene = false, 
	                               System.Object parameter = null, 
	                               Action<BelradorUIMain> afterBack = null)
	{
		// A Home request with today's login bonus still unclaimed is sent to the login bonus
		// scene instead, through the normal fade below.
		if(SCENE_HOME == sceneName && TutorialProgress.IsFinished && User.TodaysLoginBonusReceived == false)
		{
			//ログインボーナス画面が初回ログインボーナスのケースもあり
			sceneName = SCENE_LOGIN_BONUS;
		}

		// Runs after the Home redirect, so the two rules never chain. A Home request with the
		// bonus unclaimed ends at LoginBonus, while a direct LoginBonus request after the bonus
		// was taken goes to DailyWord.
		if (SCENE_LOGIN_BONUS == sceneName && TutorialProgress.IsFinished && User.TodaysLoginBonusReceived)
		{
			sceneName = SCENE_DAILY_WORD;
		}

		// When a return is allowed, a back entry reloads the current level by index. The index is
		// captured now, so later level changes do not alter where this entry returns.
		if (! notReturnToCurrentScene)
		{
			// 何も無いシーンから遷移したように見せかけると、HOMEに戻る扱いに
			int backToLevel = m_currentLevel;

			if (backToLevel < 0) {
				Debug.LogWarning("*** 現在のシーンインデックスが取得できなかった為、戻り先をHOMEに設定します。");
				backToLevel = 1; // HOME
			}

			Debug.Log ("*** reserve back to level : " + backToLevel);

			// BelradorUI(旧)のコールバックがあるか
			var currentUI = FindObjectOfType<BelradorUIMain> ();
			// An explicit afterBack wins; otherwise a scene UI implementing ICustomBack supplies
			// its OnBack, which is handed to the restored scene.
			if (currentUI is ICustomBack && afterBack == null) {
				afterBack = (currentUI as ICustomBack).OnBack;
			}

			// Tagged with the current level name, so RemoveBackButtonBehavior can drop the
			// consecutive entries this scene left on top.
			Instance.PushBackButtonBehavior((cancel) =>
			{
				var back = new Action(() =>
				{
					Debug.Log("Back to : " + backToLevel);
					Fade.StartAlphaFade(Color.black, 0, 1.0f, 0f, () => 
					                    {
						// On the way back, afterBack travels as the scene parameter, so the scene
						// being restored receives the Action<BelradorUIMain> through
						// CurrentParameter.
						CurrentParameter = afterBack;
						SysLoad.SceneLoad(backToLevel);
					});
				});
				// On the way back BeforeExitScene is asked with true; a refusal calls cancel,
				// putting this entry back on top of the stack.
				if (UIMain != null)
				{
					UIMain.BeforeExitScene((canClose) =>
					{
						if (canClose){
							back();
						}
						else{
							cancel();
						}
					}, true);
				}
				else
				{
					back();
				}
			}, m_currentLevelName);
		}

		// The parameter is assigned in the fade completion, so CurrentParameter changes at the
		// moment of the load, not when the fade starts.
		Fade.StartAlphaFade(Color.black, 0, 1.0f, 0f, () => 
		                    {
			CurrentParameter = parameter;
			SysLoad.SceneLoad( sceneName );
		} );

		// Runs immediately, not after the fade, and uses the possibly redirected name, so a
		// redirect to LoginBonus or DailyWord leaves no footer tab selected.
		Instance.ToggleSelecedButton(sceneName);
	}

    /// <summary>
    /// Opens the character detail overlay. It hides the scene's non-GUI objects and all common UI,
    /// saving the visibility snapshot, then pushes a back entry that hides the overlay and restores
    /// both. The BelradorUI is searched from parent upward, so parent must sit under one.
    /// </summary>
    public static void ShowCharacterDetail(GameObject parent, Unit unit, bool lockdisp, Action callback = null)
	{
		var ui = parent.GetComponentInParent<BelradorUI>();
		ui.HideNonGUIObjects();
		var savedState = Instance.HideCommonUI();
		var prefab = Resources.Load("UI/Common/CharacterDetail");
		var instanceObject = Instantiate(prefab) as GameObject;
		var unitDetail = instanceObject.GetComponent<CharacterDetail>();
		unitDetail.UnitData = unit;
        unitDetail.LockButtonDisp = lockdisp;
        unitDetail.Show();
		Instance.PushBackButtonBehavior((cancel) => {
			unitDetail.Hide(() => {
				ui.RestoreHiddenObjects();
				Instance.RestoreUIState(savedState);
			});

			// callback runs right after Hide is requested, not from Hide's completion callback, so
			// it cannot count on the overlay being gone.
			if (callback != null)
			{
				callback();
			}
		}, m_currentLevelName);
	}

	/// <summary>
	/// Same flow as ShowCharacterDetail, using the WeaponDetail prefab and weapon data.
	/// </summary>
	public static void ShowWeaponDetail(GameObject parent, Weapon weapon, Action callback = null)
	{
		var ui = parent.GetComponentInParent<BelradorUI>();
		ui.HideNonGUIObjects();
		var savedState = Instance.HideCommonUI();
		var prefab = Resources.Load("UI/Common/WeaponDetail");
		var instanceObject = Instantiate(prefab) as GameObject;
		var weaponDetail = instanceObject.GetComponent<WeaponDetail>();
		weaponDetail.WeaponData = weapon;
		weaponDetail.Show();
		Instance.PushBackButtonBehavior((cancel) => {
			weaponDetail.Hide(() => {
				ui.RestoreHiddenObjects();
				Instance.RestoreUIState(savedState);
			});

			if (callback != null)
			{
				callback();
			}
		}, m_currentLevelName);
	}

	/// <summary>
	/// Sorts using the persisted unit sort field and direction, and returns the sorter's display
	/// strings for them through the out parameters. The settings are only read here.
	/// </summary>
	public static Unit[] SortUnitsByCurrentSetting(Unit[] original, out string sortField, out string sortDir)
	{
		UnitSorter sorter = new UnitSorter();
		sorter.TargetField = SortSetting.UnitListSortField.Value;
		sorter.SortDirection = SortSetting.UnitListSortDir.Value;
		Unit[] sortedUnits = sorter.Sort(original);
		sortField = sorter.SortFieldString;
		sortDir = sorter.SortDirString;
		return sortedUnits;
	}

	/// <summary>
	/// Opens the unit sort window preset with the persisted settings. HideCommonUI(true, true,
	/// false) keeps the back button visible while hiding the footer, the status bar and, by
	/// default, the system menu and message box.
	/// </summary>
	public static void OpenUnitSortWindow(GameObject parent, Unit[] original, Action<string, string, Unit[]> callback)
	{
		var ui = parent.GetComponentInParent<BelradorUI>();
		ui.HideNonGUIObjects();
		var savedState = Instance.HideCommonUI(true, true, false);
		var prefab = Resources.Load("UI/Common/Sorter/UnitSorter");
		var instanceObject = Instantiate(prefab) as GameObject;
		var sorterMain = instanceObject.GetComponent<UnitSorterMain>();
		sorterMain.sorter = new UnitSorter () {
			TargetField = SortSetting.UnitListSortField.Value,
			SortDirection = SortSetting.UnitListSortDir.Value,
		};
		// On a decision the caller receives the sorted array first. Then the common UI is restored
		// and the chosen field and direction are saved for later SortUnitsByCurrentSetting calls.
		sorterMain.OnDecision = (UnitSorter newSorter) =>
		{
			Unit[] sortedUnits = newSorter.Sort(original);
			callback(newSorter.SortFieldString, newSorter.SortDirString, sortedUnits);
			Instance.RestoreUIState(savedState);
			SortSetting.UnitListSortField.Value = newSorter.TargetField;
			SortSetting.UnitListSortDir.Value = newSorter.SortDirection;
			ui.RestoreHiddenObjects();
		};
		sorterMain.Show();
		// Back restores the saved UI state at once but restores the scene's hidden objects only
		// after the window's hide completes; the saved sort settings stay unchanged.
		Instance.PushBackButtonBehavior((cancel) => {
			Instance.RestoreUIState(savedState);
			sorterMain.Hide(() => {
				ui.RestoreHiddenObjects(); });
		}, m_currentLevelName);
	}
	
	/// <summary>
	/// Weapon counterpart of SortUnitsByCurrentSetting, reading the weapon list settings.
	/// </summary>
	public static Weapon[] SortWeaponsByCurrentSetting(Weapon[] original, out string sortField, out string sortDir)
	{
		WeaponSorter sorter = new WeaponSorter();
		sorter.TargetField = SortSetting.WeaponListSortField.Value;
		sorter.SortDirection = SortSetting.WeaponListSortDir.Value;
		Weapon[] sortedUnits = sorter.Sort(original);
		sortField = sorter.SortFieldString;
		sortDir = sorter.SortDirString;
		return sortedUnits;
	}
	
	/// <summary>
	/// Weapon counterpart of OpenUnitSortWindow; a decision saves the weapon list sort settings.
	/// </summary>
	public static void OpenWeaponSortWindow(GameObject parent, Weapon[] original, Action<string, string, Weapon[]> callback)
	{
		var ui = parent.GetComponentInParent<BelradorUI>();
		ui.HideNonGUIObjects();
		var savedState = Instance.HideCommonUI(true, true, false);
		var prefab = Resources.Load("UI/Common/Sorter/WeaponSorter");
		var instanceObject = Instantiate(prefab) as GameObject;
		var sorterMain = instanceObject.GetComponent<WeaponSorterMain>();
		sorterMain.sorter = new WeaponSorter () {
			TargetField = SortSetting.WeaponListSortField.Value,
			SortDirection = SortSetting.WeaponListSortDir.Value,
		};
		sorterMain.OnDecision = (WeaponSorter newSorter) =>
		{
			Weapon[] sortedWeapons = newSorter.Sort(original);
			callback(newSorter.SortFieldString, newSorter.SortDirString, sortedWeapons);
			Instance.RestoreUIState(savedState);
			SortSetting.WeaponListSortField.Value = newSorter.TargetField;
			SortSetting.WeaponListSortDir.Value = newSorter.SortDirection;
			ui.RestoreHiddenObjects();
		};
		sorterMain.Show();
		Instance.PushBackButtonBehavior((cancel) => {
			Instance.RestoreUIState(savedState);
			sorterMain.Hide(() => {
				ui.RestoreHiddenObjects(); });
		}, m_currentLevelName);
	}

    /// <summary>
    /// Reinforcement counterpart of SortUnitsByCurrentSetting, reading the reinforcement list
    /// settings.
    /// </summary>
    public static Reinforcement[] SortReinforcementByCurrentSetting(Reinforcement[] original, out string sortField, out string sortDir)
    {
        ReinforcementSorter sorter = new ReinforcementSorter();
        sorter.TargetField = SortSetting.ReinforcementListSortField.Value;
        sorter.SortDirection = SortSetting.ReinforcementListSortDir.Value;
        Reinforcement[] sortedReinforcements = sorter.Sort(original);
        sortField = sorter.SortFieldString;
        sortDir = sorter.SortDirString;
        return sortedReinforcements;
    }

    /// <summary>
    /// Reinforcement counterpart of OpenUnitSortWindow; a decision saves the reinforcement list
    /// sort settings.
    /// </summary>
    public static void OpenReinforcementSortWindow(GameObject parent, Reinforcement[] original, Action<string, string, Reinforcement[]> callback)
    {
        var ui = parent.GetComponentInParent<BelradorUI>();
        ui.HideNonGUIObjects();
        var savedState = Instance.HideCommonUI(true, true, false);
        var prefab = Resources.Load("UI/Common/Sorter/ReinforcementSorter");
        var instanceObject = Instantiate(prefab) as GameObject;
        var sorterMain = instanceObject.GetComponent<ReinforcementSorterMain>();
        sorterMain.sorter = new ReinforcementSorter()
        {
            TargetField = SortSetting.ReinforcementListSortField.Value,
            SortDirection = SortSetting.ReinforcementListSortDir.Value,
        };
        sorterMain.OnDecision = (ReinforcementSorter newSorter) =>
        {
            Reinforcement[] sortedReinforcements = newSorter.Sort(original);
            callback(newSorter.SortFieldString, newSorter.SortDirString, sortedReinforcements);
            Instance.RestoreUIState(savedState);
            SortSetting.ReinforcementListSortField.Value = newSorter.TargetField;
            SortSetting.ReinforcementListSortDir.Value = newSorter.SortDirection;
            ui.RestoreHiddenObjects();
        };
        sorterMain.Show();
        Instance.PushBackButtonBehavior((cancel) =>
        {
            Instance.RestoreUIState(savedState);
            sorterMain.Hide(() => ui.RestoreHiddenObjects());
        }, m_currentLevelName);
    }

    /// <summary>
    /// Clears the loaded flag so LoadCommonScene can load the scene again, then destroys the cached
    /// component.
    /// </summary>
    public static void Destroy()
	{
		m_isSceneLoaded = false;
		Destroy(m_instance);
	}


	#region アプリ共通UIパーツ

	[SerializeField]
	private GameObject m_footerMenu;
	[SerializeField]
	private GameObject m_statusPanel;
	[SerializeField]
	private UILabel m_userName;
	[SerializeField]
	private UILabel m_level;
	[SerializeField]
	private UISprite m_levelGuage;
	[SerializeField]
	private UILabel m_gold;
	[SerializeField]
	private UILabel m_crystal;
	[SerializeField]
	private UILabel m_currentStamina;
	[SerializeField]
	private UILabel m_maxStamina;
	[SerializeField]
	private UISprite m_staminaGauge;
	[SerializeField]
	private UIButton m_systemMenuButton;
	[SerializeField]
	private UIButton m_backButton;
	[SerializeField]
	private UIButton m_homeButton;
	[SerializeField]
	private UIButton m_gatchaButton;
	[SerializeField]
	private UIButton m_partyButton;
	[SerializeField]
	private UIButton m_friendButton;
	[SerializeField]
	private UIButton m_questButton;
	[SerializeField]
	private UIButton m_coopButton;
	[SerializeField]
	private UIButton m_messageBox;
	[SerializeField]
	private UISprite m_presentCountBase;
	[SerializeField]
	private UILabel m_presentCount;
	[SerializeField]
	private UISprite m_saleBalloon;
	[SerializeField]
	private UISprite m_campaignGachaBalloon;
	[SerializeField]
	private UISprite m_eventGachaBalloon;
	[SerializeField]
	private GameObject m_GachaNotice;
	[SerializeField]
	private UILabel m_GachaNoticeLabel;
	[SerializeField]
	private UISprite m_guerrilaQuestBalloon;
	[SerializeField]
	private UISprite m_eventQuestBalloon;
	[SerializeField]
    private UILabel m_apRemainBase;
	[SerializeField]
	private UILabel m_apRemainLabel;
    [SerializeField]
    private UISprite m_friendOfferBase;
    [SerializeField]
    private UILabel m_friendOfferCountLabel;

    /// <summary>
    /// Buttons that OverrideButtonEvent and ResetEventHandler accept; System and Back reach their
    /// default branch and throw NotSupportedException.
    /// </summary>
    public enum CommonUIButtons
	{
		System,
		Back,
		Home,
		Gacha,
		Party,
		Friend,
		Quest,
		MessageBox
	}

	/// <summary>
	/// Bit flags for HideMenuButton, combined with |. Example: HOME | QUEST is 0x11, which hides
	/// the home and quest buttons; ALL sets every bit and hides all six.
	/// </summary>
	public struct MenuButton
	{
		public const byte HOME = 0x01;
		public const byte LOT = 0x02;
		public const byte PARTY = 0x04;
		public const byte FRIEND = 0x08;
		public const byte QUEST = 0x10;
		public const byte COOP = 0x20;
		public const byte ALL = 0xFF;
	}

	/// <summary>
	/// Visibility snapshot returned by HideCommonUI and applied by RestoreUIState. The message box
	/// has no field of its own and follows IsShowSysMenuButton.
	/// </summary>
	public struct UIState
	{
		public bool IsShowFooter;
		public bool IsShowUserStatus;
		public bool IsShowBackButton;
		public bool IsShowSysMenuButton;
	}

    private GameObject m_touchEffect;
    /// <summary>
    /// Holds the AP label's design-time text, which serves as the format template for the recovery
    /// countdown.
    /// </summary>
    private string m_apBalloonFormat;

	#endregion

	#region ボタンイベント切り替え用

	private ButtonToggler m_homeButtonToggle;
	private ButtonToggler m_gatchaButtonToggle;
	private ButtonToggler m_partyButtonToggle;
	private ButtonToggler m_friendButtonToggle;
	private ButtonToggler m_questButtonToggle;
	
	/// <summary>
	/// The first onClick handler of each button, captured in Awake; ResetEventHandler puts it back
	/// after an override.
	/// </summary>
	private EventDelegate m_homeOriginalHandler;
	private EventDelegate m_gatchaOriginalHandler;
	private EventDelegate m_partyOriginalHandler;
	private EventDelegate m_friendOriginalHandler;
	private EventDelegate m_questOriginalHandler;
	private EventDelegate m_messageBoxOriginalHandler;

	#endregion

	#region 戻るボタンの処理

	/// <summary>
	/// The top entry runs on a back press. Start and InitBackButtonStack seed a Home entry tagged
	/// "(Home)" at the bottom.
	/// </summary>
	Stack<BackBehaviour> m_backButtonFuncs = new Stack<BackBehaviour>();

	/// <summary>
	/// Returns a copy in pop order, top entry first, so callers can inspect the history without
	/// changing the stack.
	/// </summary>
	public BackBehaviour[] BackHistories
	{
		get { return m_backButtonFuncs.ToArray(); }
	}
	
	public void PushBackButtonBehavior(Action<Action> backButtonFunc, string tag = null)
	{
		m_backButtonFuncs.Push(new BackBehaviour() {
			behaviour = backButtonFunc,
			tag = tag
		});
	}
	
	/// <summary>
	/// Pops before running, so the behaviour sees the stack without itself; the cancel it receives
	/// pushes the same entry back. Stack.Pop throws on an empty stack, so callers must check Count
	/// first, as OnBackButtonClicked does.
	/// </summary>
	public void ExecuteBack() {
		BackBehaviour func = m_backButtonFuncs.Pop();
		if (func != null) {
			func.behaviour(() => m_backButtonFuncs.Push(func));
		}
	}
	
	public void OnBackButtonClicked() {
		if (m_backButtonFuncs.Count == 0)
			return;
		ExecuteBack();
	}

	#endregion

	#region 状態変化

	/// <summary>
	/// Current step of the balloon check chain, invoked once per Update; null halts it. The order
	/// is CheckBaloon, CheckSaleBalloon, CheckGachaBalloon, CheckQuestBaloon, then null, so a full
	/// pass takes four frames.
	/// </summary>
	Action m_currentState;
	IEnumerator m_reecovery;

	/// <summary>
	/// Hides every balloon first so stale ones vanish. The remaining checks run only when the scene
	/// UI is HomeMain; otherwise the balloons stay hidden.
	/// </summary>
	void State_CheckBaloon()
	{
		m_saleBalloon.gameObject.SetActive(false);
		m_campaignGachaBalloon.gameObject.SetActive(false);
		m_eventGachaBalloon.gameObject.SetActive(false);
		m_guerrilaQuestBalloon.gameObject.SetActive(false);
		m_eventQuestBalloon.gameObject.SetActive(false);

        if (UIMain != null && UIMain is HomeMain)
		{
			m_currentState = State_CheckSaleBalloon;
		}
		else
		{
			m_currentState = null;
		}
	}

	void State_CheckSaleBalloon()
	{
		// The next step is set before the tutorial early return, so the chain still runs to its
		// end during the tutorial, just showing nothing.
		m_currentState = State_CheckGachaBalloon;
		if(!TutorialProgress.IsFinished)
		{
			return;
		}

		if (MstShop.IsCrystalDiscountSale) {
			m_saleBalloon.gameObject.SetActive(true);
		}
	}
	
	void State_CheckGachaBalloon()
	{
		m_currentState = State_CheckQuestBaloon;

		if(!TutorialProgress.IsFinished)
		{
			return;
		}

		if (MstGacha.IsDuringCampaign) {
			m_campaignGachaBalloon.gameObject.SetActive(true);
		}		
		// Event and special gacha periods share one balloon.
		if (MstGacha.IsDuringEvent || MstGacha.IsDuringSpecial) {
			m_eventGachaBalloon.gameObject.SetActive(true);
		}
	}
	
	void State_CheckQuestBaloon()
	{
		m_currentState = null;

		if(!TutorialProgress.IsFinished)
		{
			return;
		}

		if (MstQuestEventTerm.IsDuringGuerrilaQuest) {
			m_guerrilaQuestBalloon.gameObject.SetActive(true);
		}
		if (MstQuestEventTerm.IsDuringEventQuest) {
			m_eventQuestBalloon.gameObject.SetActive(true);
		}
	}
	
	// AP自動回復
	IEnumerator RecoveryAP()
	{
		// Loops for the component's lifetime. While the status panel is hidden or no user is
		// loaded, it polls every frame; otherwise it refreshes the status with tweens once a
		// second, which keeps the AP countdown ticking.
		while(true)
		{
			if(!m_statusPanel.activeSelf)
			{
				yield return null;
				continue;
			}
			if(UserData == null)
			{
				yield return null;
				continue;
			}
			
			SetUserStatus(UserData, true);
			yield return new WaitForSeconds(1.0f);
		}
	}

	#endregion
	
	protected override void Awake()
	{
		base.Awake();

		// Marks the CommonUI scene as loaded, which LoadCommonScene checks.
		IsSceneLoaded = true;

		m_homeButtonToggle = m_homeButton.GetComponent<ButtonToggler>();
		m_gatchaButtonToggle = m_gatchaButton.GetComponent<ButtonToggler>();
		m_partyButtonToggle = m_partyButton.GetComponent<ButtonToggler>();
		m_friendButtonToggle = m_friendButton.GetComponent<ButtonToggler>();
		m_questButtonToggle = m_questButton.GetComponent<ButtonToggler>();
		
		// onClick[0] is indexed directly, so each of these buttons must have at least one handler
		// configured.
		m_homeOriginalHandler = m_homeButton.onClick[0];
		m_gatchaOriginalHandler = m_gatchaButton.onClick[0];
		m_partyOriginalHandler = m_partyButton.onClick[0];
		m_friendOriginalHandler = m_friendButton.onClick[0];
		m_questOriginalHandler = m_questButton.onClick[0];
		m_messageBoxOriginalHandler = m_messageBox.onClick[0];

		// The label's design-time text becomes the countdown format, and the label stays empty
		// until SetUserStatus fills it.
		m_apBalloonFormat = m_apRemainLabel.text;
		m_apRemainLabel.text = string.Empty;

        // The touch effect is kept across scene loads like this object and is destroyed in
        // OnDestroy.
        m_touchEffect = FindObjectOfType<TouchEffect>().gameObject;
        DontDestroyOnLoad(m_touchEffect);

		// All parts start hidden until ShowCommonUI or RestoreUIState turns them on.
		HideCommonUI();
	}

    private void OnDestroy()
    {
        Destroy(m_touchEffect);
    }

	protected override UIRoot GetUIRoot()
	{
		// 旧ClarisUIとは違い、自身の配下にあるものを採用
		return GetComponentInChildren<UIRoot>();
	}

	void Start()
	{
		// Bottom entry of the stack: backing out of everything goes Home without pushing a new
		// return entry.
		PushBackButtonBehavior((cancel) =>
		{
			GotoNextScene(SCENE_HOME, true);
		}, "(Home)");

		// The status, the AP refresh, the friend gacha lookup and the balloon checks all depend on
		// master data; without it only m_initialized is set.
		if (ClientInfo.IsMasterDownloaded)
		{
			var userData = DataManager.Instance.User;
			if(userData != null)
			{
				SetUserStatus(userData, false);
			}

			m_reecovery = RecoveryAP();
			StartCoroutine(m_reecovery);
			
			// フレンドガチャのコード取得
			foreach (var mstData in MstGacha.FindAvailables()) {
				// 1はフレンドガチャなので、codeを覚えておく
				if(mstData.GachaType == 1) {
					// The first available gacha of that type supplies the code that
					// SetFriendGachaDisp uses later.
					m_FriendGachacode = mstData.Code;
					break;
				}
			}

			// 各シーンのロード完了後、状態変化開始
			m_currentState = State_CheckBaloon;
		}

		// Set whether or not master data was downloaded, which lets GotoNextPanel proceed.
		m_initialized = true;

		Debug.Log("*** CommonUIMain initialized");
	}

	public void CheckBalloon()
	{
		m_currentState = State_CheckBaloon;
	}
	
	private void Update()
	{
		// Null出ないうちは処理
		if(m_currentState != null)
		{
			m_currentState();
		}

		var user = UserData;
		// 届いたユーザーデータの更新判定
		if(user != null && user.PushRequire != Options.Notifications.On) {
			// 前回更新判定
			var device = Gamemain.Instance.DeviceContext;
			// Sends the device token once. IsTokenSent is set right after the request starts, so
			// later frames do not resend while it is pending. The response updates PushRequire,
			// which ends the outer check once it matches the option.
			if(Options.Notifications.On && !device.IsTokenSent && device.IsTokenReceived) {
				Server.Instance.OptionsPush(true, device.PushToken, (OptionsPushResponse res) => {
					user.PushRequire = res.Data.PushRequire;
				});
				device.IsTokenSent = true;
			}
		}
	}

	#region ボタンイベント

	public void ShowFooterMenu(bool isShow)
	{
		m_footerMenu.SetActive(isShow);
	}

	/// <summary>
	/// Footer tab openers reset the back stack to the Home entry alone and pass
	/// notReturnToCurrentScene as true, so a tab jump leaves no return entry. SystemMenu,
	/// MessageBox and CrystalShop instead keep a way back to the current scene.
	/// </summary>
	public void OpenScene_Home()
	{
		InitBackButtonStack();
		GotoNextScene(SCENE_HOME, true);
	}
	
	public void OpenScene_Gacha()
	{
		InitBackButtonStack();
		GotoNextScene(SCENE_GACHA_MENU, true);
	}
	
	public void OpenScene_PartyMenu()
	{
		InitBackButtonStack();
		GotoNextScene(SCENE_PARTY_MENU, true);
	}
	
	public void OpenScene_FriendMenu()
	{
		InitBackButtonStack();
		GotoNextScene(SCENE_FRIEND_MENU, true);
	}
	
	public void OpenScene_Quest()
	{
		InitBackButtonStack();
		GotoNextScene(SCENE_QUEST, true);
	}
	
	/// <summary>
	/// param reaches the Quest scene through CurrentParameter.
	/// </summary>
	public void OpenScene_QuestWithParam(string param)
	{
		InitBackButtonStack();
		GotoNextScene(SCENE_QUEST, true, param);
	}
	
	public void OpenScene_SystemMenu()
	{
		GotoNextScene(SCENE_SYSTEM_MENU);
	}

	public void OpenScene_MessageBox()
	{
		GotoNextScene(SCENE_MESSAGE_BOX);
	}

	public void OpwnScene_CrystalShop()
	{
		// クリスタルショップを開いているシーンから再び開けないようにする
		BelradorUIMain nowOpen = GameObject.FindObjectOfType<BelradorUIMain>();
		// Compares the GameObject name of the active scene UI, so opening the shop from the shop
		// itself does nothing.
		if(nowOpen != null && nowOpen.name == "CrystalShop") {
			return;
		}

		GotoNextScene(SCENE_CRYSTAL_SHOP);
	}
	
	#endregion
	
	#region ステータス
	
	public User UserData { get; set;}
	
	/// <summary>
	/// ステータスの情報を読み込む
	/// </summary>
	/// <param name="callback"></param>
	public void ReloadUserStatus(Action<User> callback = null, bool notTween = false)
	{
		// Asks DataManager to reload the user. On success it updates the status with tweens, the
		// present badge and the friend gacha notice before running the callback; on failure it
		// goes to the Title scene.
		DataManager.Instance.ReloadUser((user)=>{
			UserData = user;
			SetUserStatus(user, true);
			SetPresentBox(user.PresentBoxCount);
			SetFriendGachaDisp();
			if(callback != null)
			{
				callback(user);
			}
		}, ()=>
        {
            // タイトルに戻って再起動
            GotoNextScene(SCENE_TITLE);
        });
	}

	void SetUserStatus(User userData, bool withTween = false)
	{	
		UserData = userData;
		
		m_userName.text = userData.Name;
		m_level.text = userData.Lv.ToString();
		
		updateTextWithTween(m_crystal, userData.Crystal.ToString(), withTween);
		updateTextWithTween(m_currentStamina, userData.Stamina.ToString(), withTween);
		updateTextWithTween(m_maxStamina, userData.MaxStamina.ToString(), withTween);
		updateTextWithTween(m_gold, userData.Gold.ToString(), withTween);

		// The countdown shows only while AP is below its maximum.
		if(userData.Stamina != userData.MaxStamina)
		{
            m_apRemainBase.gameObject.SetActive(true);
            // Negative remainders are clamped, so an overdue recovery shows zero. Example: 3 min 5
            // s left becomes DateTime(0) plus that span, a time of 00:03:05 that the template
            // formats.
            var remain = userData.NextRecoverTime - ServerDate.Now;
            if (remain < TimeSpan.Zero) remain = TimeSpan.Zero;
			m_apRemainLabel.text = m_apBalloonFormat.FormatWith(new DateTime(0).Add(remain));
		}
		else
		{
            m_apRemainBase.gameObject.SetActive(false);
		}

		// Example: 30 of 60 AP fills half the gauge.
		m_staminaGauge.fillAmount = (float)userData.Stamina / (float)userData.MaxStamina;
        // Example: ExpRatio 0.5 fills 0.33.
        m_levelGuage.fillAmount = userData.GetLevelCalc().ExpRatio * 0.66f;  // 返却されるExpRatioは0～1であり、0～0.66でスプライトゲージが満たされる。
	}

	/// <summary>
	/// With withTween, a label flashes only when its text actually changes, so the once-a-second
	/// refresh from RecoveryAP does not flash unchanged values.
	/// </summary>
	private void updateTextWithTween(UILabel target, string newText, bool withTween)
	{
		var currentValue = target.text;

		if( withTween )
		{
			if( currentValue != newText )
			{
				target.text = newText;
				TweenManager.PlayTween(target.gameObject, TweenManager.TWEEN_UPDATE_NUMBER_WHITE, true, false);
			}
		}
		else
		{
			target.text = newText;
		}
	}

	/// <summary>
	/// Drops all history and leaves only the Home entry, matching the stack right after Start.
	/// </summary>
	public void InitBackButtonStack()
	{
		m_backButtonFuncs.Clear();
		PushBackButtonBehavior((cancel) =>
		{
			GotoNextScene(SCENE_HOME, true);
		}, "(Home)");
	}

	/// <summary>
	/// Pops entries from the top while their tag equals tag, stopping at the first other tag or at
	/// an empty stack; matching entries below a non-matching one stay. A null tag matches entries
	/// pushed without a tag.
	/// </summary>
	public void RemoveBackButtonBehavior(string tag)
	{
		while(true)
		{
			if(m_backButtonFuncs.Count == 0)
			{
				break;
			}
			if(m_backButtonFuncs.Peek().tag != tag)
			{
				break;
			}
			m_backButtonFuncs.Pop();
		}
	}

	/// <summary>
	/// Records each part's current visibility before optionally hiding it, so RestoreUIState
	/// returns to the prior state even when some parts stay visible. The message box is hidden
	/// together with the system menu button but is not recorded separately.
	/// </summary>
	public UIState HideCommonUI(bool hideFooter = true, bool hideStatus = true, bool hideBackButton = true, bool hideSysMenuButton = true)
	{
		var state = new UIState();

		state.IsShowFooter = m_footerMenu.gameObject.activeSelf;
		if(hideFooter) { m_footerMenu.gameObject.SetActive(false); }
		
		state.IsShowUserStatus = m_statusPanel.gameObject.activeSelf;
		if(hideStatus) { m_statusPanel.gameObject.SetActive(false); }
		
		state.IsShowBackButton = m_backButton.gameObject.activeSelf;
		if(hideBackButton) { m_backButton.gameObject.SetActive(false); }
		
		state.IsShowSysMenuButton = m_systemMenuButton.gameObject.activeSelf;
		
		if(hideSysMenuButton)
		{
			m_systemMenuButton.gameObject.SetActive(false);
			m_messageBox.gameObject.SetActive(false);
		}
		
		return state;
	}
	
	public void RestoreUIState(UIState savedState)
	{
		m_footerMenu.gameObject.SetActive(savedState.IsShowFooter);
		m_statusPanel.gameObject.SetActive(savedState.IsShowUserStatus);
		m_backButton.gameObject.SetActive(savedState.IsShowBackButton);
		m_systemMenuButton.gameObject.SetActive(savedState.IsShowSysMenuButton);
		m_messageBox.gameObject.SetActive(savedState.IsShowSysMenuButton); // SystemMenuButtonにつられて
	}

	/// <summary>
	/// Without a scene UI, the footer, status and back button are shown and the system menu is
	/// hidden; otherwise the scene UI's flags decide.
	/// </summary>
	public void ShowCommonUI()
	{
		var belradorMain = FindObjectOfType<BelradorUIMain>();

		if(belradorMain == null) {
			ShowCommonUI(true, true, true, false);
		}
		else {
			ShowCommonUI(belradorMain.IsShowFooter, belradorMain.IsShowStatus, belradorMain.IsShowBackButton, belradorMain.IsShowSysMenuButton);
		}
	}

	public void ShowCommonUI(bool showFooter, bool showStatus, bool showBackButton, bool showSysMenuButton = false)
	{
		m_footerMenu.gameObject.SetActive(showFooter);
		m_statusPanel.gameObject.SetActive(showStatus);
		m_backButton.gameObject.SetActive(showBackButton);
		var ukb = m_backButton.GetComponent<UIKeyBinding>();
		// The back button's key binding stays disabled until the tutorial is finished, even while
		// the button itself is shown.
		ukb.enabled = TutorialProgress.IsFinished;
		m_systemMenuButton.gameObject.SetActive(showSysMenuButton);
		m_messageBox.gameObject.SetActive(showSysMenuButton);
	}

	/// <summary>
	/// Only hides buttons; ResetMenuButton turns all six back on.
	/// </summary>
	public void HideMenuButton(byte buttongFlag)
	{
		if ((buttongFlag & MenuButton.HOME) != 0) {
			m_homeButton.gameObject.SetActive(false);
		}
		if ((buttongFlag & MenuButton.LOT) != 0) {
			m_gatchaButton.gameObject.SetActive(false);
		}
		if ((buttongFlag & MenuButton.PARTY) != 0) {
			m_partyButton.gameObject.SetActive(false);
		}
		if ((buttongFlag & MenuButton.FRIEND) != 0) {
			m_friendButton.gameObject.SetActive(false);
		}
		if ((buttongFlag & MenuButton.QUEST) != 0) {
			m_questButton.gameObject.SetActive(false);
		}
		if ((buttongFlag & MenuButton.COOP) != 0) {
			m_coopButton.gameObject.SetActive(false);
		}
	}

	public void ResetMenuButton()
	{
		m_homeButton.gameObject.SetActive(true);
		m_gatchaButton.gameObject.SetActive(true);
		m_partyButton.gameObject.SetActive(true);
		m_friendButton.gameObject.SetActive(true);
		m_questButton.gameObject.SetActive(true);
		m_coopButton.gameObject.SetActive(true);
	}
	
	#endregion
	
	/// <summary>
	/// Unity message called after each level load. It stores the index and name that
	/// GotoNextScene_Impl and the overlays use for return entries and tags.
	/// </summary>
	public void OnLevelWasLoaded(int level)
	{
		Debug.Log( "level loaded: " + level );

		m_currentLevel = level;
		m_currentLevelName = Application.loadedLevelName;
	}

	/// <summary>
	/// Selects at most one footer tab; any other scene name deselects them all.
	/// </summary>
	public void ToggleSelecedButton(string target)
	{
		m_homeButtonToggle.Selected = ( target == SCENE_HOME );
		m_gatchaButtonToggle.Selected = ( target == SCENE_GACHA_MENU );
		m_partyButtonToggle.Selected = ( target == SCENE_PARTY_MENU );
		m_friendButtonToggle.Selected = ( target == SCENE_FRIEND_MENU );
		m_questButtonToggle.Selected = ( target == SCENE_QUEST );
	}

	/// <summary>
	/// Replaces the button's whole onClick list with a one-shot wrapper: it runs eventHandler, then
	/// ResetEventHandler restores the handler captured in Awake.
	/// </summary>
	public void OverrideButtonEvent(CommonUIButtons targetButton, EventDelegate eventHandler)
	{
		switch (targetButton)
		{
		case CommonUIButtons.Home:
		{
			EventDelegate.Set(m_homeButton.onClick, new EventDelegate(() => 
			{
				eventHandler.Execute();
				ResetEventHandler(targetButton);
			}));
			break;
		}
		case CommonUIButtons.Gacha:
		{
			EventDelegate.Set(m_gatchaButton.onClick, new EventDelegate(() => 
			{
				eventHandler.Execute();
				ResetEventHandler(targetButton);
			}));
			break;
		}
		case CommonUIButtons.Party:
		{
			EventDelegate.Set(m_partyButton.onClick, new EventDelegate(() => 
			{
				eventHandler.Execute();
				ResetEventHandler(targetButton);
			}));
			break;
		}
		case CommonUIButtons.Friend:
		{
			EventDelegate.Set(m_friendButton.onClick, new EventDelegate(() => 
			{
				eventHandler.Execute();
				ResetEventHandler(targetButton);
			}));
			break;
		}
		case CommonUIButtons.Quest:
		{
			EventDelegate.Set(m_questButton.onClick, new EventDelegate(() => 
			{
				eventHandler.Execute();
				ResetEventHandler(targetButton);
			}));
			break;
		}
		case CommonUIButtons.MessageBox:
		{
			EventDelegate.Set(m_messageBox.onClick, new EventDelegate(() => 
			{
				eventHandler.Execute();
				ResetEventHandler(targetButton);
			}));
			break;
		}
		default:
			throw new NotSupportedException();
		}
	}

	public void ResetEventHandler(CommonUIButtons targetButton)
	{
		switch (targetButton)
		{
		case CommonUIButtons.Home:
		{
			EventDelegate.Set(m_homeButton.onClick, m_homeOriginalHandler);
			break;
		}
		case CommonUIButtons.Gacha:
		{
			EventDelegate.Set(m_gatchaButton.onClick, m_gatchaOriginalHandler);
			break;
		}
		case CommonUIButtons.Party:
		{
			EventDelegate.Set(m_partyButton.onClick, m_partyOriginalHandler);
			break;
		}
		case CommonUIButtons.Friend:
		{
			EventDelegate.Set(m_friendButton.onClick, m_friendOriginalHandler);
			break;
		}
		case CommonUIButtons.Quest:
		{
			EventDelegate.Set(m_questButton.onClick, m_questOriginalHandler);
			break;
		}
		case CommonUIButtons.MessageBox:
		{
			EventDelegate.Set(m_messageBox.onClick, m_messageBoxOriginalHandler);
			break;
		}
		default:
			throw new NotSupportedException();
		}
	}
	
	/// <summary>
	/// Example: 0 hides the badge, 42 shows "42" and 150 shows "99+".
	/// </summary>
	void SetPresentBox(int presentCount)
	{
		//0個なら表示しない
		if( presentCount <= 0) {
			m_presentCountBase.gameObject.SetActive(false);
			m_presentCount.gameObject.SetActive(false);
			return;
		}
		
		//100以上なら99+
		m_presentCountBase.gameObject.SetActive(true);
		m_presentCount.gameObject.SetActive(true);
		if( presentCount > 99 ) {
			m_presentCount.text = "99+";
			return;
		}

		m_presentCount.text = presentCount.ToString();
	}

	string m_FriendGachacode;
	int m_friendOfferCount;

	/// <summary>
	/// Setting the count also updates the badge. A value of 0 or less hides it and clears the
	/// label, 1 to 99 shows the number, and anything above 99 shows "99+".
	/// </summary>
	public int FriendOfferCount
	{
		get { return m_friendOfferCount; }
		set
		{
			m_friendOfferCount = value;

			if(0 < m_friendOfferCount)
			{
                m_friendOfferBase.gameObject.SetActive(true);
                if(99 >= m_friendOfferCount)
                {
                    m_friendOfferCountLabel.text = m_friendOfferCount.ToString();
                }
                else
                {
                    m_friendOfferCountLabel.text = "99+";
                }
            }
            else
            {
                m_friendOfferBase.gameObject.SetActive(false);
                m_friendOfferCountLabel.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Drives the friend gacha notice. When GetGachaFreeOnceDay returns false, it shows "!" and
	/// stops; otherwise it shows how many paid draws the friend points cover.
	/// </summary>
	void SetFriendGachaDisp()
	{
		//無料1回可能
		if(!DataManager.Instance.User.GetGachaFreeOnceDay(m_FriendGachacode)) {
			m_GachaNotice.SetActive(true);
			m_GachaNoticeLabel.text = "!";
			return;
		}

		//1回無料分引く
		var lot = MstGacha.FindByCode(m_FriendGachacode);
		var spend = lot.Price;
		var campaigns = MstGachaCampaign.FindByCodeWithCurrentDate(m_FriendGachacode);
		// Any current campaign of type 2 overrides the price; with several, the last one wins.
		foreach (var campaign in campaigns) {
			// 2:スタミナ
			if(campaign.GachaCampaignType == 2) {
				spend = campaign.Price;
			}
		}

		//何回分のフレポがあるか
		var loopCount = DataManager.Instance.User.FriendPoint / spend;
		// The count comes from integer division. Example: 350 points at price 100 gives 3; 12000
		// gives 120, shown as "99+"; 50 gives 0 and hides the notice.
		if(0 < loopCount) {
			m_GachaNotice.SetActive(true);
			if(100 > loopCount)
			{
				m_GachaNoticeLabel.text = loopCount.ToString();
			}
			else
			{
				m_GachaNoticeLabel.text = "99+";
			}
		}
		else
		{
			m_GachaNotice.SetActive(false);
		}

    }
}
