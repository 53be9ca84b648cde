/*
 * Drives the title scene's startup flow as a state machine that Update polls every frame through
 * two delegate slots, m_currentState and m_downloadState. Most handlers clear their own slot,
 * start one asynchronous request, and let its callback install the next handler, so each request
 * is issued once rather than every frame. The main path runs: server status, user init, new-play
 * or user-info fetch, touch to start, then (for unregistered users) bootstrap assets and
 * registration, then user and princess info. After that the intro movies run on m_currentState
 * while master, period master, store, contents CSV and asset downloads run on m_downloadState;
 * State_ShowNextScene waits for m_isDownloading to clear. A separate recovery chain on
 * m_downloadState empties the stored master versions, downloads again, checks stored assets and
 * reloads the Title scene.
 */
using UnityEngine;
using Belrador.System;
using System.Collections;
using System.Collections.Generic;
using Belrador.System.API;
using live2d;
using Belrador.System.ServerStatus;
using Belrador.System.Crypt;

/// <summary>
/// タイトル
/// </summary>
public class TitleMain : BelradorUIMain
{
	/// <summary>
	/// State_SelectRunMode casts CommonUIMain.CurrentParameter to this enum. MasterDownload and
	/// AssetDownload start the download chain at different points, ClientDownload changes neither
	/// slot, and any other value goes to user init.
	/// </summary>
	public enum Parameter
	{
		None,
		ClientDownload,
		MasterDownload,
		AssetDownload,
	}

    public static readonly string SceneName = "Title";

    /// <summary>
    /// These persisted flags start false under the key given. The bootstrap and movie flags are set
    /// true when their step completes and are checked when the step is entered, so a later run
    /// skips finished work.
    /// </summary>
    public static AppConfig<bool> IsBootstrapFinished = new AppConfig<bool>("TitleMain.IsBootstrapFinished", false, "Bootstrapのダウンロード完了?");
    /// <summary>
    /// Set true by the registration scene's callback in State_UserRegistrationWait.
    /// State_UserRegistration checks it to skip loading the UserEntry scene.
    /// </summary>
    public static AppConfig<bool> IsUserRegist = new AppConfig<bool>("TitleMain.IsUserRegist", false, "ユーザ登録が完了しているか？");
    public static AppConfig<bool> IsOpeningMovieFinished = new AppConfig<bool>("TitleMain.IsOpeningMovieFinished", false, "オープニングムービー再生済？");
    public static AppConfig<bool> IsPrincessIntroFinished = new AppConfig<bool>("TitleMain.IsPrincessIntroFinished", false, "姫さま紹介ムービー再生済？");
    public static AppConfig<bool> IsRuruIntroFinished = new AppConfig<bool>("TitleMain.RuruIntroFinished", false, "ルル紹介ムービー再生済？");

	[SerializeField]
	private Camera m_myCamera;
	
	[SerializeField]
	private AudioClip m_defaultBGM;

	[SerializeField]
	private UIPanel m_titlePanel;

	[SerializeField]
	private UIPanel m_progressBarPanel;
	/// <summary>
	/// Fetched from m_progressBarPanel in Awake. Download and recovery callbacks write Title and
	/// Progress into it.
	/// </summary>
	private ProgressBar m_progressBar;

	[SerializeField]
	private UIPanel m_panelButtons;
	/// <summary>
	/// Disabled when the button panel finishes fading out and enabled again after it fades in, so
	/// taps are blocked while a flow is running.
	/// </summary>
	[SerializeField]
	private TouchLayer m_touchLayer;

	[SerializeField]
	private GameObject m_bgElements;

    [SerializeField]
    private UISprite m_touchScreen;

    [SerializeField]
    private AudioClip m_defaultTouchSE;

	// りかば感知ボタン
	[SerializeField] private UIButton m_recover;

	/// <summary>
	/// Stays null until the additively loaded UserEntry scene provides a UserEntryMain;
	/// State_UserRegistrationWait polls for it.
	/// </summary>
	private UserEntryMain m_userRegist;
	private LoginBonusMain m_loginBonusMain;
	private AnnouncementsMain m_announcementsMain;

	/// <summary>
	/// Becomes true only after State_RequestUserNewPlay or State_RequestUserInfo succeeds. The
	/// start and model-change buttons ignore clicks until then.
	/// </summary>
	private bool m_initialized;
	
	/// <summary>
	/// Set true when DownloadState_MasterRequest starts the download chain and false in
	/// DownloadState_Finished. State_ShowNextScene will not leave the scene while it is true.
	/// </summary>
	private bool m_isDownloading;

	/// <summary>
	/// m_currentState carries the user and movie flow, and m_downloadState carries the download and
	/// recovery chains. Both are called each frame, so the movies can play while assets download.
	/// </summary>
	private System.Action m_currentState;
	private System.Action m_downloadState;

	/// <summary>
	/// Set only when ReloadUser succeeds, so it stays null for a new player. This skips the
	/// title-call voice and is passed on as false to TutorialProgress.Resume.
	/// </summary>
	private User m_user;

	// ブートストラップ
	private Value m_bootstrapJson;

	/// <summary>
	/// The load handle is kept across frames so the additive load starts once while the state polls
	/// isDone. The princess and Ruru movie pairs below work the same way.
	/// </summary>
	private AsyncOperation m_asyncOpeningMovieLoad;
	private MovieMain m_openingMovieMain;

	private AsyncOperation m_asyncLoadPrincessIntro;
	private MovieMain m_princessIntro;

	private AsyncOperation m_asyncLoadRuruIntro;
	private MovieMain m_ruruIntoro;

	protected override void Awake()
	{
		base.Awake();

		// Runtime info is set up before any other work in the scene.
		RuntimeInfo.Init();

		DefaultBGM = m_defaultBGM;

		m_progressBar = m_progressBarPanel.GetComponent<ProgressBar>();
        m_touchScreen.gameObject.SetActive(false);

		// The title panel starts fully transparent.
		m_titlePanel.alpha = 0.0f;
		// The recover button is shown only when the stored registered-user flag is true.
		m_recover.gameObject.SetActive(ClientInfo.IsRegisteredUser);
	}
	
	protected override IEnumerator Start()
	{
        // The base start finishes before the first state is installed. Until then both slots are
        // null and Update does nothing.
        yield return StartCoroutine(base.Start());

        CommonUI.HideCommonUI(true, true, true, true);

		PersistentAssetLoader.DeleteOnDemandUnzipCache();

		CommonUI.OnLevelWasLoaded(Application.loadedLevel);

		// This is the entry point of the state machine. It starts on the next Update.
		m_currentState = State_DownloadServerStatusJson;
	}	
	
	void Update()
	{
		// The user-flow slot runs before the download slot in each frame.
		if (m_currentState != null) m_currentState();
		if (m_downloadState != null) m_downloadState();
	}
	
	/// <summary>
	/// ゲームスタートボタン押下
	/// </summary>
	public void OnStartButtonClicked()
	{
		// Clicks before user init completes are only logged.
		if (!m_initialized)
		{
			Debug.Log("*** TitleMain is not initialized yet.");
			return;
		}
		// The button panel fades out first. Its callback then disables the touch layer.
		FadeoutButtonPanel();

        if (m_user != null)
        {
            try
            {
                // The voice is looked up through the user's princess master data. Any exception,
                // such as a missing file, is swallowed so the start flow continues.
                SoundManager.Instance.PlayVoice(m_user.Princess.MstPrincess.GetTitleCall());
            }
            catch (System.Exception)
            {
                // ファイルがなくてエラーになったら無視する
            }
        }

		// 未登録ユーザならダウンロードフェーズに進む
		if (!ClientInfo.IsRegisteredUser.Value)
		{
			// An unregistered device goes through the bootstrap download and registration. A
			// registered one goes straight to fetching user and princess info.
			m_currentState = State_DownloadBootstrapJson;
		}
		else
		{
			m_currentState = State_GetUserInfo;
		}
	}
	
	private void FadeoutButtonPanel()
	{
		TweenManager.PlayTween(m_panelButtons.gameObject, true, false, () =>
		{
			m_touchLayer.gameObject.SetActive(false);
		});
	}
	
	private void FadeinButtonPanel()
	{
		TweenManager.PlayTween(m_panelButtons.gameObject, false, false, () =>
		{
			m_touchLayer.gameObject.SetActive(true);
		});
	}


	/// <summary>
	/// サーバーステータスのダウンロード
	/// </summary>
	private void State_DownloadServerStatusJson()
	{
		// Clearing the slot before the request stops Update from sending the same download again
		// each frame while it is pending.
		m_currentState = null;
		
		// The MD5 of the app version serves as the folder name in the URL. It is also compared
		// with the clientHash in the response, so a status file for another version is ignored.
		string versionHash = Gamemain.Instance.DeviceContext.AppVersion.ToMD5();

		// JSONの取得開始
		var url = string.Format("{0}statuses/{1}/status.json?q={2}",
							ServerInfo.CDNHost, 
		                        versionHash,
							System.DateTime.Now.Ticks);
		// The Ticks query value differs on every call, so caches keyed by URL are bypassed. If the
		// download fails, the failure callback falls back to
		// State_DownloadDefaultServerStatusJson.
		SysLoad.Instance.DownloadText(url, 
		                                      (json) =>
		{
			var status = new ServerStatus (json);

			// クライアントのハッシュが一致しなければステータスを無視する
			if (status.clientHash != versionHash)
			{
				// On a hash mismatch the maintenance check is skipped and the flow goes straight
				// to user init.
				Debug.LogWarning("*** status.json のclient-hashは不正な値であるため無視します。 hash:" + status.clientHash);
				m_currentState = State_RequestUserInit;
				return;
			}

			// メンテナンス状態を
			switch (status.server.status)
			{
			case ServerStatus.Statuses.Running:
				// 通過
				break;

			// Pressing OK re-runs this same state. The player stays in this loop until the server
			// no longer reports maintenance.
			case ServerStatus.Statuses.Maintenance:
				// サーバーメンテ中
				OkDialog.Open(gameObject, "サーバーメンテナンス中",
				              "サーバーメンテナンス中です。",
				              () =>
				{
					m_currentState = State_DownloadServerStatusJson;
				});
				return;

			case ServerStatus.Statuses.InReview:
				
				// iOSなら審査中モードに移行
				if (ClientInfo.DeviceType.IsIPhone)
				{
					// Only iPhone devices switch environment for the InReview status; other
					// devices just continue.
					ServerInfo.SwitchEnv("exam");
				}
				break;

			default:
				// An unknown status is logged and treated like Running.
				Debug.LogWarning("*** status.json のステータスは不正な値であるため無視します。 status:" + status.server.status);
				break;
			}

			m_currentState = State_RequestUserInit;
		}, 
		                                      () =>
		{
			// jsonダウンロードに失敗したことを記録
			m_currentState = State_DownloadDefaultServerStatusJson;
		},
		                                      2, 0.5f);
	}

	/// <summary>
	/// status.json が取得できなかった場合の処理
	/// デフォルトのサーバーステータスを取得する
	/// </summary>
	private void State_DownloadDefaultServerStatusJson()
	{
		// This is the fallback status check. It has no client-hash comparison, and a failure here
		// still continues to user init.
		m_currentState = null;

		var url = string.Format("{0}statuses/default_status.json?q={1}", ServerInfo.CDNHost, System.DateTime.Now.Ticks);
		SysLoad.Instance.DownloadText(url,
		                                      (json) =>
		{
			// InReview is not accepted from the default status file. Only Maintenance stops the
			// flow here.
			var status = new DefaultServerStatus (json);
			
			// メンテナンス状態を
			switch (status.server.status)
			{
			case ServerStatus.Statuses.Running:
				// 通過
				break;
				
			case ServerStatus.Statuses.Maintenance:
				// サーバーメンテ中
				OkDialog.Open(gameObject, "サーバーメンテナンス中",
				              "サーバーメンテナンス中です。",
				              () =>
				              {
					// OK repeats the default status check, not the version-specific one.
					m_currentState = State_DownloadDefaultServerStatusJson;
				});
				return;
				
			case ServerStatus.Statuses.InReview:
				Debug.LogWarning("*** default_status.json での InReview ステータスは不正な値であるため無視します。");
				break;
				
			default:
				Debug.LogWarning("*** default_status.json のステータスは不正な値であるため無視します。 status:" + status.server.status);
				break;
			}
			
			m_currentState = State_RequestUserInit;
		},
		() =>
		{
			// デフォルトの取得もできなかった・・・
			m_currentState = State_RequestUserInit;
		},
		2, 0.5f);
	}


	/// <summary>
	/// ランモードの選択
	/// </summary>
	private void State_SelectRunMode()
	{
		// シーン呼び出し時のパラメータから
		// 起動状態を遷移させる
		switch ((Parameter)CommonUIMain.CurrentParameter)
		{
		// This case leaves both slots unchanged.
		case Parameter.ClientDownload:
			break;
			
		case Parameter.MasterDownload:
			// The chain enters at the master request, so all later download steps also run.
			m_downloadState = DownloadState_MasterRequest;
			break;
			
		case Parameter.AssetDownload:
			// The chain enters at the contents CSV, which skips the master, period master and
			// store steps.
			m_downloadState = DownloadState_DownloadContentsCSV;
			break;
			
		default:
			m_currentState = State_RequestUserInit;
			break;
		}
	}


	/// <summary>
	/// ユーザ初期化処理
	/// </summary>
	private void State_RequestUserInit()
	{
		// The server reply decides whether this is a fresh play or a returning user.
		m_currentState = null;
		
		Server.Instance.UsersInit((res) =>
		                          {
			// For a new play, any local play data is reset and the registered flag is cleared.
			// Otherwise the decrypted token is stored and the registered flag is set.
			if (res.data.new_play)
			{
				// 初期化して始める
				if (ClientInfo.HasPlayData)
				{
					ClientInfo.Reset(true, false);
				}

				ClientInfo.IsRegisteredUser.Value = false;
				m_currentState = State_RequestUserNewPlay;
			}
			else
			{
				ClientInfo.IsRegisteredUser.Value = true;
				ClientInfo.UserToken.Value = res.data.DecryptedUserToken;
				m_currentState = State_RequestUserInfo;
			}

			// The service URLs are copied into ServerInfo in both branches, after the next state
			// has already been chosen.
			var url = res.data.url;
			ServerInfo.URLs.Top.Value = url.Top;
			ServerInfo.URLs.Announcement.Value = url.Announcement;
			ServerInfo.URLs.Policy.Value = url.Policy;
			ServerInfo.URLs.FAQ.Value = url.Faq;
			ServerInfo.URLs.SpecificRule.Value = url.SpecificRule;
			ServerInfo.URLs.Settlement.Value = url.Settlement;
			ServerInfo.URLs.GachaProscout.Value = url.GachaProscout;
			ServerInfo.URLs.GachaWeapon.Value = url.GachaWeapon;
			ServerInfo.URLs.GachaEvent.Value = url.GachaEvent;
			ServerInfo.URLs.GachaSpecail.Value = url.GachaSpecial;
			ServerInfo.URLs.AppleStore.Value = url.AppleStore;
			ServerInfo.URLs.GooglePlayStore.Value = url.GooglePlayStore;
		});
		
	}
	
	/// <summary>
	/// 状態：ゲーム開始
	/// ユーザ新規生成処理
	/// </summary>
	private void State_RequestUserNewPlay()
	{
		m_currentState = null;
		
		// The token from the new-play response is stored. m_user stays null on this path.
		Server.Instance.UserNewPlay((res) =>
		{
			ClientInfo.UserToken.Value = res.data.DecryptedUserToken;
			
			// ユーザ情報のみが取得できている状態が作られる
			// 再度情報を取得すればよい。
			m_initialized = true;
            // The touch-screen prompt appears only once the start button will be accepted.
            m_touchScreen.gameObject.SetActive(true);
		});
	}
	
	/// <summary>
	/// 状態：ゲーム開始
	/// ユーザ情報取得 
	/// </summary>
	private void State_RequestUserInfo()
	{
		m_currentState = null;
		
		// On failure the Title scene is loaded again, which restarts the whole flow.
		DataManager.Instance.ReloadUser((user) =>
		{
			m_user = user;
			m_initialized = true;
            m_touchScreen.gameObject.SetActive(true);
        },
        () => 
        {
            CommonUIMain.GotoNextScene(TitleMain.SceneName);
        });
		
	}
	

	/// <summary>
	/// ブートストラップのダウンロード
	/// </summary>
	private void State_DownloadBootstrapJson()
	{
		// Once the bootstrap assets are downloaded, the device goes straight to registration.
		if (IsBootstrapFinished.Value)
		{
			m_currentState = State_UserRegistration;	
			return;
		}
		
		var url = string.Format("{0}/Bootstrap/Bootstrap.json?q={1}", 
							ServerInfo.CDNHost,
							System.DateTime.Now.Ticks);
		
		// JSONの取得開始
		SysLoad.Instance.DownloadText(url, (json) =>
		{
			// json をダウンロードした
			Debug.Log(json);
			// The parsed JSON is kept in a field so State_DownloadBootstrapAssets, and its retry,
			// can rebuild the list without downloading again.
			m_bootstrapJson = Json.parseFromString(json);
			Debug.Log(m_bootstrapJson);
			m_currentState = State_DownloadBootstrapAssets;
		}, null, 5, 5.0f);
		
		// No failure callback is passed to the download, so only success moves this state on.
		m_currentState = null;
	}
	
	/// <summary>
	/// ブートストラップ用のアセットダウンロード
	/// </summary>
	private void State_DownloadBootstrapAssets()
	{
		m_currentState = null;
		
		// バッグの中身をとりだす
		var o_a_downloadBagList = m_bootstrapJson.get("download_list");
		
		// ダウンロードのファイルセットを取り出す
		var needDownload = new List<MstContent>();
		// Each entry of download_list is read as an array of id, name and path. The URL is CDNHost
		// plus path plus a platform suffix; for example, the path a/b on Android becomes CDNHost +
		// "a/b_Android.zip".
		foreach (var ondemandFilesV in o_a_downloadBagList.getVector(new List<Value>()))
		{
			Debug.Log("**** download : " + ondemandFilesV.toString());
			
			var ondemandFiles = ondemandFilesV.getVector(new List<Value>());
			
			int id = ondemandFiles[0].toInt();
			string name = ondemandFiles[1].toString();
			// The path is appended to CDNHost directly, with no separator added.
			string url = ServerInfo.CDNHost + ondemandFiles[2].toString();

			// OS に合わせてアセットURLを調整
			if (ClientInfo.DeviceType.IsIPhone)
			{
				url += "_iPhone.zip";
			}
			else
			{
				url += "_Android.zip";
			}
			
			// ----------------------------------
			// MstContent のオンデマンドアセットを
			// ダウンロードリストに追加する。
			// ----------------------------------
			needDownload.Add(new MstContent ("dummy", id, name, 1, url, string.Empty, 0));
		}
		
		// ダウンロード開始
		NGUITools.SetActive(m_progressBarPanel.gameObject, true);
		// This path shows the description text on the bar; the BeforeMovie variant does not.
		m_progressBar.ShowDescription();
		m_progressBar.Reset();
		
		// マネージ
		PersistentAssetLoader.DownloadAsync(needDownload.ToArray(), 
		                                                                () =>
		{
			NGUITools.SetActive(m_progressBarPanel.gameObject, false);
			
			Debug.Log("*** Bootstrap Download finished.");
			// The flag is persisted, so later runs skip both bootstrap states.
			TitleMain.IsBootstrapFinished.Value = true;
			m_currentState = State_UserRegistration;
		},
		                                                                (title,progress)=>
		{
			m_progressBar.Title = title;
			m_progressBar.Progress = progress;
		},
		                                                                () =>
		{
			// Retry re-enters this state, which rebuilds the list from the stored m_bootstrapJson.
			// Abort reloads the Title scene.
			ErrorDialog.OpenRetryOrAbortDialog(
				gameObject,
				"ダウンロードエラー", 
				"ファイルのダウンロードに失敗しました。\nファイルが破損している可能性があります。",
				() =>
				{
					m_currentState = State_DownloadBootstrapAssets;
				},
				() =>
				{
					CommonUIMain.GotoNextScene (TitleMain.SceneName, true);
				});
		}, true);
	}

	/// <summary>
	/// ユーザ登録処理
	/// </summary>
	private void State_UserRegistration()
	{
		if (IsUserRegist.Value)
		{
			m_currentState = State_GetUserInfo;
			return;
		}
		
		// The registration UI is loaded additively on top of this scene. The wait state then polls
		// for it.
		SysLoad.SceneLoadAdditive("UserEntry");
		m_currentState = State_UserRegistrationWait;
	}
	
	/// <summary>
	/// ユーザ登録処理
	/// </summary>
	private void State_UserRegistrationWait()
	{
		// This runs every frame until the UserEntryMain object exists. Then it hooks the callback
		// and clears the slot, so control comes back only through that callback.
		if (m_userRegist == null) 
		{
			m_userRegist = FindObjectOfType<UserEntryMain>();
			if (m_userRegist != null) 
			{
				// The callback stores the chosen princess code, persists the registration flag and
				// resumes at State_GetUserInfo.
				m_userRegist.goNextFunc = (userName,princessCode) =>
				{
					ClientInfo.SelectedPrincessCode.Value = princessCode;
					IsUserRegist.Value = true;
					m_currentState = State_GetUserInfo;
				};

				// The title camera and background stay hidden until State_ShowDownloadProgress
				// turns them back on.
				m_myCamera.gameObject.SetActive(false);
				m_bgElements.gameObject.SetActive(false);
				m_currentState = null;
			}
		}
	}

	/// <summary>
	/// ユーザ情報取得
	/// </summary>
	private void State_GetUserInfo()
	{
		// The user info request runs first, then the princess request. When it returns, both slots
		// are set, so the movies and the master download start on the same frame.
		Server.Instance.UserInfo((res) => 
		                         {
			// 手持ち姫の取得
			Server.Instance.PrincessesLord((princessRes) => 
			                               {
				// チュートリアルプロセスから選択した姫を取得
				ClientInfo.SelectedPrincessCode.Value = princessRes.Data.MstPrincessCode;
				m_currentState = State_PrepareOpeningMovie;
				m_downloadState = DownloadState_MasterRequest;
			});
		});
		m_currentState = null;
	}

	/// <summary>
	/// マスター取得
	/// </summary>
	private void DownloadState_MasterRequest()
	{
		m_downloadState = null;
		
		// This flag holds State_ShowNextScene back until DownloadState_Finished clears it.
		m_isDownloading = true;
		
		// The start chain runs master, period master, store items, contents CSV, contents and then
		// finished. Each step installs the next one in m_downloadState on success.
		DownloadMaster(DownloadState_PeriodMasterRequest, true);
	}
	
	/// <summary>
	/// マスター取得呼び出し
	/// </summary>
	/// <param name="nextState">成功時の遷移ステート</param>
	/// <param name="isShowDescription">プログレス表示時に説明を出すかどうか START: true, RECOVER: false</param>
	private void DownloadMaster(System.Action nextState, bool isShowDescription)
	{
		// The download is skipped only when both versions are non-empty and equal. An empty value
		// on either side forces a download, which the recovery chain relies on.
		if (!string.IsNullOrEmpty(ClientInfo.MasterVersion.Value) &&
		    !string.IsNullOrEmpty(ServerInfo.MasterVersion) &&
		    ClientInfo.MasterVersion.Value == ServerInfo.MasterVersion)
		{
			m_downloadState = nextState;
			return;
		}

		// The first callback runs when the master download starts; it resets the bar and may show
		// the description.
		Server.Instance.Master(() => 
		                       {
			if(isShowDescription == true) m_progressBar.ShowDescription();
			m_progressBar.Reset();
		}, 
		                       (res) => 
		                       {
			//成功
			m_downloadState = nextState;
		}, 
		                       (title,progress) =>
		{
			// Progress is dropped while the panel is inactive. During the start flow the panel is
			// only shown by State_ShowDownloadProgress after the movies.
			if (!m_progressBarPanel.gameObject.activeSelf) return;
			
			m_progressBar.Title = title;
			m_progressBar.Progress = progress;
		});
		
	}
	
	/// <summary>
	/// 期間マスター取得
	/// </summary>
	private void DownloadState_PeriodMasterRequest()
	{
		m_downloadState = null;
		DownloadPeriodMaster(DownloadState_InitStoreItems, true);
	}
	
	/// <summary>
	/// Uses the same version-skip rule and callback layout as DownloadMaster, but for the period
	/// master.
	/// </summary>
	private void DownloadPeriodMaster(System.Action nextState, bool isShowDescription)
	{
		if (!string.IsNullOrEmpty(ClientInfo.PeriodMasterVersion.Value) &&
		    !string.IsNullOrEmpty(ServerInfo.PeriodMasterVersion) &&
		    ClientInfo.PeriodMasterVersion.Value == ServerInfo.PeriodMasterVersion)
		{
			m_downloadState = nextState;
			return;
		}
		
		Server.Instance.PeriodMaster(() => 
		                             {
			if(isShowDescription == true) m_progressBar.ShowDescription();
			m_progressBar.Reset();
		}, 
		                             (res) => 
		                             {
			//成功
			m_downloadState = nextState;
		}, 
		                             (title,progress) =>
		{
			if (!m_progressBarPanel.gameObject.activeSelf) return;
			
			m_progressBar.Title = title;
			m_progressBar.Progress = progress;
		});
	}

	/// <summary>
	/// ストアアイテムのセットアップ
	/// </summary>
	private void DownloadState_InitStoreItems()
	{
		m_downloadState = null;
		
		// Soomla の初期化とアイテムの初期化
		if (!Gamemain.IsSoomlaInitialized)
		{
            // The shop list is fetched and the store is set up only once per process, because the
            // global Soomla flag skips this step on later passes.
            Server.Instance.ShopsList((res) =>
            {
				var shopItems = res.Data.FilterCrystals();
				StoreItem.Instance.Initialize(shopItems);
				
			    Soomla.Store.SoomlaStore.Initialize(StoreItem.Instance);
			    Gamemain.IsSoomlaInitialized = true;

			    m_downloadState = DownloadState_DownloadContentsCSV;
            }, null);
		}
		else
		{
			m_downloadState = DownloadState_DownloadContentsCSV;
		}
	}


	/// <summary>
	/// コンテンツ情報取得
	/// </summary>
	private void DownloadState_DownloadContentsCSV()
	{
		m_downloadState = null;

		DownloadContentsCSV(DownloadState_DownloadContents);
	}
	
	/// <summary>
	/// contents.csv を取得してコンテンツ情報を取り込む
	/// </summary>
	/// <param name="nextState">Next state.</param>
	private void DownloadContentsCSV(System.Action nextState)
	{
		// The Ticks query value makes every request unique.
		var url = string.Format("{0}contents.csv.zip?q={1}", 
						ServerInfo.CDNHost,
						System.DateTime.Now.Ticks);

		SysLoad.Instance.DownloadBinary(url, (zipData) => 
		{
			// zipを解凍
			var buffer = Zip.Unzip(zipData, EncryptedData.store.CsvPass);
			var csv = System.Text.Encoding.UTF8.GetString(buffer);
			
			// The next state is installed only when the import completion callback runs. Import
			// progress is only logged.
			MstContent.ImportTableFromCSV(csv, 
			                              (progress) => 
			                              {
				Debug.Log("Import contents.csv progress: " + progress);
			},
		                              () => 
		                              {
				m_downloadState = nextState;
			});

        }, () => 
			{
                Debug.LogError("Download contents.csv error.");
				ErrorDialog.OpenRetryOrAbortDialog(
					gameObject,
					"ダウンロードエラー",
					"ファイルのダウンロードに失敗しました。",
					() =>
					{
						// Retry calls this method directly, not through a state slot, so the same
						// nextState is kept.
						DownloadContentsCSV(nextState);
					},
					() =>
					{
						CommonUIMain.GotoNextScene (TitleMain.SceneName, true);
					});
			}, 
		                              2, 1.0f);
	}


	/// <summary>
	/// アセットのダウンロード
	/// </summary>
	private void DownloadState_DownloadContents()
	{
		m_downloadState = null;

		// This state passes itself as the retry target, so the error dialog's retry restarts the
		// asset download.
		DownloadContents(DownloadState_DownloadContents, DownloadState_Finished);
	}
	
	/// <summary>
	/// コンテンツダウンロード処理
	/// </summary>
	/// <param name="currentState">失敗したときに戻る自分の状態</param>
	/// <param name="nextState">ダウンロード完了して遷移する次ステータス</param>
	private void DownloadContents(System.Action currentState, System.Action nextState)
	{
		
		// Whatever MstContent.FindNewContents returns is downloaded. Passing false is the one
		// difference from the bootstrap calls, which pass true.
		PersistentAssetLoader.DownloadAsync (MstContent.FindNewContents (), () =>
		{
			m_downloadState = nextState;
		}, (title, progress) =>
		{
			
			if (!m_progressBarPanel.gameObject.activeSelf) return;
			
			m_progressBar.Title = title;
			m_progressBar.Progress = progress;
		}, () =>
		{
			ErrorDialog.OpenRetryOrAbortDialog(
				gameObject,
				"ダウンロードエラー",
				"ファイルのダウンロードに失敗しました。\nファイルが破損している可能性があります。",
				() => 
				{
					m_downloadState = currentState;
				},
				() => 
				{
					CommonUIMain.GotoNextScene (TitleMain.SceneName, true);
				}
			);
			
		}, false);
		
		
		// The bar is reset right after the download starts.
		m_progressBar.Reset();
	}

	/// <summary>
	/// マスタ処理完了
	/// </summary>
	private void DownloadState_Finished ()
	{
		m_downloadState = null;
		// Clearing the flag lets State_ShowNextScene continue on its next poll.
		m_isDownloading = false;
	}


	/// <summary>
	/// オープニングムービーの読み込み
	/// </summary>
	private void State_PrepareOpeningMovie()
	{
		// The title visuals are hidden while movies play. State_ShowDownloadProgress shows them
		// again.
		m_myCamera.gameObject.SetActive(false);
		m_bgElements.gameObject.SetActive(false);
		m_currentState = State_DownloadBootstrapJsonBeforeMovie;
	}

	/// <summary>
	/// ブートストラップのダウンロード
	/// </summary>
	private void State_DownloadBootstrapJsonBeforeMovie()
	{
		// This is the same bootstrap check as the registration path, but it leads into the opening
		// movie and logs nothing.
		if (IsBootstrapFinished.Value)
		{
			m_currentState = State_LoadOpeningMovie;	
			return;
		}
		
		var url = string.Format("{0}/Bootstrap/Bootstrap.json?q={1}", 
		                        ServerInfo.CDNHost,
		                        System.DateTime.Now.Ticks);
		
		// JSONの取得開始
		SysLoad.Instance.DownloadText(url, (json) =>
		                              {
			// json をダウンロードした
			m_bootstrapJson = Json.parseFromString(json);

			m_currentState = State_DownloadBootstrapAssetsBeforeMovie;
		}, null, 5, 5.0f);
		
		m_currentState = null;
	}
	
	/// <summary>
	/// ブートストラップ用のアセットダウンロード
	/// </summary>
	private void State_DownloadBootstrapAssetsBeforeMovie()
	{
		m_currentState = null;
		
		// バッグの中身をとりだす
		var o_a_downloadBagList = m_bootstrapJson.get("download_list");
		
		// ダウンロードのファイルセットを取り出す
		var needDownload = new List<MstContent>();
		foreach (var ondemandFilesV in o_a_downloadBagList.getVector(new List<Value>()))
		{
			Debug.Log("**** download : " + ondemandFilesV.toString());
			
			var ondemandFiles = ondemandFilesV.getVector(new List<Value>());
			
			int id = ondemandFiles[0].toInt();
			string name = ondemandFiles[1].toString();
			string url = ServerInfo.CDNHost + ondemandFiles[2].toString();
			
			// OS に合わせてアセットURLを調整
			if (ClientInfo.DeviceType.IsIPhone)
			{
				url += "_iPhone.zip";
			}
			else
			{
				url += "_Android.zip";
			}
			
			// ----------------------------------
			// MstContent のオンデマンドアセットを
			// ダウンロードリストに追加する。
			// ----------------------------------
			needDownload.Add(new MstContent ("dummy", id, name, 1, url, string.Empty, 0));
		}
		
		// ダウンロード開始
		NGUITools.SetActive(m_progressBarPanel.gameObject, true);
		// No description is shown on this bootstrap bar.
		m_progressBar.Reset();
		
		// マネージ
		PersistentAssetLoader.DownloadAsync(needDownload.ToArray(),
		                                                                () =>
                                    {
                NGUITools.SetActive(m_progressBarPanel.gameObject, false);

                Debug.Log("*** Bootstrap Download finished.");
                TitleMain.IsBootstrapFinished.Value = true;
                m_currentState = State_LoadOpeningMovie;
            },
		                                                                (title,progress)=>
		                                                                {
			m_progressBar.Title = title;
			m_progressBar.Progress = progress;
		},
		                                                                () =>
		                                                                {
			ErrorDialog.OpenRetryOrAbortDialog(
                    gameObject,
                        "ダウンロードエラー",
						"ファイルのダウンロードに失敗しました。\nファイルが破損している可能性があります。",
			                                    () =>
			                                    {
													m_currentState = State_DownloadBootstrapAssetsBeforeMovie;
				},
                                                () =>
                {
                    CommonUIMain.GotoNextScene(TitleMain.SceneName, true);
                });
        }, true);
    }

	/// <summary>
	/// オープニングムービーの読み込み
	/// </summary>
	private void State_LoadOpeningMovie()
	{
		// Each movie state checks its persisted flag first, so movies that have already been
		// watched are skipped.
		if (IsOpeningMovieFinished.Value)
		{
			m_currentState = State_LoadPrincessIntro;
			return;
		}

		if (m_asyncOpeningMovieLoad == null)
		{
			 // The scene load starts only once. Later frames reuse the same handle.
			 m_asyncOpeningMovieLoad = SysLoad.SceneLoadAdditiveAsync("OpeningMovie");
		}

		// とりあえず止めておかないと、１回目はずっとBGM流れっぱなしになる。２回目はダウンロード中に止まる
		SoundManager.Instance.StopBGM();

		// While loading, the state stays installed and polls again next frame.
		if (!m_asyncOpeningMovieLoad.isDone) return;

		m_openingMovieMain = FindObjectOfType<MovieMain>();
		// When the movie ends, its object is destroyed, the flag is persisted and the flow moves
		// on. The slot was cleared meanwhile, so nothing runs in between.
		m_openingMovieMain.OnMovieFinished = () => 
		{
			Destroy(m_openingMovieMain.gameObject);
			m_openingMovieMain = null;
			IsOpeningMovieFinished.Value = true;
			m_currentState = State_LoadPrincessIntro;
		};

		m_currentState = null;
	}

	/// <summary>
	/// 姫さま紹介ムービーの読み込み
	/// </summary>
	private void State_LoadPrincessIntro()
	{
		if (IsPrincessIntroFinished.Value)
		{
			m_currentState = State_LoadRuruIntro;
			return;
		}

		// The princess chosen at registration, or returned by the server, decides which intro
		// movie scene is loaded.
		var princessCode = ClientInfo.SelectedPrincessCode.Value;

		if (m_asyncLoadPrincessIntro == null)
		{
			var movieName = Princess.IntroductionMovie(princessCode);
			m_asyncLoadPrincessIntro = SysLoad.SceneLoadAdditiveAsync(movieName);
		}

		if (!m_asyncLoadPrincessIntro.isDone) return;

		m_princessIntro = FindObjectOfType<MovieMain>();
		m_princessIntro.OnMovieFinished = () => 
		{
			Destroy(m_princessIntro.gameObject);
			m_princessIntro = null;
			IsPrincessIntroFinished.Value = true;
			m_currentState = State_LoadRuruIntro;
		};

		m_currentState = null;
	}

	/// <summary>
	/// ルル紹介ムービーの読み込み
	/// </summary>
	private void State_LoadRuruIntro()
	{
		if (IsRuruIntroFinished.Value)
		{
			// After the last movie the flow moves to showing the download progress.
			m_currentState = State_ShowDownloadProgress;
			return;
		}


		if (m_asyncLoadRuruIntro == null)
		{
			m_asyncLoadRuruIntro = SysLoad.SceneLoadAdditiveAsync("Ruru_introduction");
		}

		if (!m_asyncLoadRuruIntro.isDone) return;

		m_ruruIntoro = FindObjectOfType<MovieMain>();
		m_ruruIntoro.OnMovieFinished = () => 
		{
			Destroy(m_ruruIntoro.gameObject);
			m_ruruIntoro = null;
			IsRuruIntroFinished.Value = true;
			m_currentState = State_ShowDownloadProgress;
		};

		m_currentState = null;
	}

	/// <summary>
	/// ダウンロードプログレスバー表示
	/// </summary>
	private void State_ShowDownloadProgress()
	{
		// The camera, background and progress panel come back together. From here on, download
		// progress callbacks update the bar.
		m_myCamera.gameObject.SetActive(true);
		m_bgElements.gameObject.SetActive(true);
		NGUITools.SetActive(m_progressBarPanel.gameObject, true);

		m_currentState = State_ShowNextScene;
	}

	private void State_ShowNextScene()
	{
		// This state stays installed and returns each frame until the download chain has finished.
		if (m_isDownloading) return;

		m_currentState = null;

		// チュートリアルが終わっていなければチュートリアルを再開する
		if (!TutorialProgress.IsFinished)
		{
			// Whether user info was loaded (m_user not null) is passed to the tutorial resume.
			bool isUserInfoRequest = m_user != null;

			TutorialProgress.Resume(gameObject, isUserInfoRequest, () =>
			{
				// For any resume scene except Home, the user status is reloaded before going
				// there.
				if (TutorialPhaseController.CurrentPhase.SceneName != "Home")
				{
					CommonUIMain.Instance.ReloadUserStatus((u) => 
					{
						TutorialPhaseController.GotoResumeScene();
                    }, false);
				}
				else
				{
					TutorialPhaseController.GotoResumeScene();
				}
            });
		}
		else
		{
			// Players who have finished the tutorial go to the login bonus scene.
			CommonUIMain.GotoNextScene("LoginBonus", true);
		}
	}

	/// <summary>
	/// データ修復開始
	/// </summary>
	private void State_RecoverStart()
	{
		m_downloadState = null;
		
		// Yes shows the progress bar without its description and starts recovery on the download
		// slot. No fades the buttons back in.
		YesNoDialog.Open(gameObject,
                "データ修復",
        "データの破損が検出された場合\n該当データの再ダウンロードを行います\nデータ修復を実行しますか？",
			() => 
			{
				NGUITools.SetActive(m_progressBarPanel.gameObject, true);
				m_progressBar.HideDescription();

				m_downloadState = State_RecoverDownloadMaster;
			}, 
			() => 
			{
				FadeinButtonPanel ();
			});
	}





	/// <summary>
	/// マスタのダウンロード
	/// </summary>
	private void State_RecoverDownloadMaster()
	{
		m_downloadState = null;
		
		// マスタをダウンロードしたいので
		// マスタバージョンを空にしつつダウンロードする
		ClientInfo.MasterVersion.Value = string.Empty;
		
		// Because the client version was just emptied, DownloadMaster always downloads here.
		DownloadMaster (State_RecoverDownloadPeriodMaster, false);
	}

	/// <summary>
	/// 期間マスタのダウンロード
	/// </summary>
	private void State_RecoverDownloadPeriodMaster()
	{
		m_downloadState = null;

		// Emptying the version forces the period master download in the same way.
		ClientInfo.PeriodMasterVersion.Value = string.Empty;
		
		DownloadPeriodMaster (State_RecoverDownloadContentsCSV, false);
	}
	
	
	
	/// <summary>
	/// コンテンツ情報取得
	/// </summary>
	private void State_RecoverDownloadContentsCSV()
	{
		m_downloadState = null;

		// After the CSV import, recovery checks the stored assets before downloading.
		DownloadContentsCSV(State_CheckDownloadedAssets);
	}
	
	/// <summary>
	/// ダウンロード済みのコンテンツを検査する
	/// </summary>
	private void State_CheckDownloadedAssets()
	{
		m_downloadState = null;
		
		// The check runs as a coroutine. Its completion callback installs the content download.
		StartCoroutine(CheckDownloadedAssets(() => 
		                                     {
			m_downloadState = State_RecoverDownloadContents;
		}));
	}

	private IEnumerator CheckDownloadedAssets(System.Action callback)
	{
		var contents = MstContent.FindAll();
		// Every content entry is checked, and the bar shows count and total; for example, the 3rd
		// of 120 shows (3/120).
		yield return StartCoroutine(
			PersistentAssetLoader.CheckContents(contents, callback, (count, total, progress) =>
			                                                        {
				m_progressBar.Title = "破損データチェック中...({0}/{1})".FormatWith(count, total);
				m_progressBar.Progress = progress;
			}));
	}
	/// <summary>
	/// アセットのダウンロード
	/// </summary>
	private void State_RecoverDownloadContents()
	{
		m_downloadState = null;
		
		// Retry on error comes back to this recovery state, not to the start-flow state.
		DownloadContents(State_RecoverDownloadContents, State_RecoverFinished);
	}

	/// <summary>
	/// 修復終了
	/// </summary>
	private void State_RecoverFinished()
	{
		m_downloadState = null;
		NGUITools.SetActive(m_progressBarPanel.gameObject, false);
		OkDialog.Open(gameObject, "データ修復", "データ修復が完了しました。",
		              () => 
		              {
			// Reloading the Title scene restarts the whole flow after recovery.
			CommonUIMain.GotoNextScene("Title", true);
		});
	}

	private void State_GotoCrystalShop()
	{
		// This fetches the master with no version check, then sets up the shop and Soomla store
		// even if they are already set up, and then opens the crystal shop.
		m_currentState = null;
		
		NGUITools.SetActive(m_progressBarPanel.gameObject, true);
		m_progressBar.Reset();
		
		Server.Instance.Master(() => 
		                       {
		},
		                       (mstRes) => 
		                       {
			NGUITools.SetActive(m_progressBarPanel.gameObject, false);
			
			Server.Instance.ShopsList((res) =>
			                          {
				var shopItems = res.Data.FilterCrystals();
				StoreItem.Instance.Initialize(shopItems);
				
				Soomla.Store.SoomlaStore.Initialize(StoreItem.Instance);
				Gamemain.IsSoomlaInitialized = true;
				
				CommonUIMain.GotoNextScene("Crystalshop", true);
			}, null);
		}, 
		                       (title,progress) =>
		{
			m_progressBar.Title = title;
			m_progressBar.Progress = progress;
		});
	}
	
	/// <summary>
	/// モデルチェンジ
	/// </summary>
	public void OnModelChange()
	{
		if (!m_initialized)
		{
			Debug.Log("*** TitleMain is not initialized yet.");
			return;
		}

		// Model change is allowed only after initialization, like the start button.
		CommonUIMain.GotoNextScene(CommonUIMain.SCENE_MODEL_CHANGE);

	}
	
	/// <summary>
	/// りかば感知
	/// </summary>
	public void OnRecover()
	{
		FadeoutButtonPanel();
		
		// Recovery runs on the download slot, so it does not disturb m_currentState.
		m_downloadState = State_RecoverStart;
	}

	public void OnPlayOpeningMovie()
	{
	}
}
