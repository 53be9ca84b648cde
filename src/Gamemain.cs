/*
 * Bootstraps the app and persists across scenes. Start sets the frame rate and sets up the device,
 * push and analytics SDKs and master tables. It then waits for sound and purchase state, checks
 * the editor build target, and loads the title scene. Afterwards, Update keeps polling for a push
 * token, and pause and quit record the last play time.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using Belrador.System.API;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System;

//! ゲームメインのクラス
public class Gamemain : MonoBehaviour
{
	static Gamemain m_instance = null;
	[SerializeField]
	GUIText m_message;
	[SerializeField]
	GUIText m_rev;
	[SerializeField]
	UnityEngine.Camera m_debugCamera;
	[SerializeField]
	GcmEvents m_gcmEvents;
	[SerializeField]
	private GUIText m_other;

	/// <summary>
	/// Public hook holding a function that returns a string. Nothing in this class calls it.
	/// </summary>
	public Func<string> OtherDebugInfo = null;

	string m_clientVersion;
	string m_messageText;

	private Belrador.System.Devices.AbstractDevice m_device;

	public static Gamemain Instance
	{
		get
		{
			// Lazily found. In the editor a missing instance is created on a "MainLoop" object
			// flagged playOnEditor. In a player build it throws instead.
			if (m_instance == null)
			{
				m_instance = FindObjectOfType<Gamemain>();
				if (m_instance == null)
				{
					if (UnityEngine.Application.isEditor)
					{
						var go = new GameObject("MainLoop");
						m_instance = go.AddComponent<Gamemain>();
						m_instance.playOnEditor = true;

						DontDestroyOnLoad(go);
					}
					else
					{
						throw new Belrador.System.Exception.ApplicationError("Gamemainのインスタンスが取得できません");
					}
				}
			}

			return m_instance;
		}
	}

	void Awake()
	{
		//GcmEventsが初期化成功した段階で呼びだされる
		m_gcmEvents.OnRegisterCallback = (id) =>
		{
			(this.m_device as Belrador.System.Devices.AndroidDevice).OnRegister (id);
		};
	}

	IEnumerator Start()
	{
		Application.targetFrameRate = 30;

		// Keeps this object, and with it the device and polling, alive across the scene loads that
		// follow.
		DontDestroyOnLoad(this.gameObject);

		m_device = Belrador.System.Devices.Device.GetCurrentDevice ();

		m_clientVersion = m_device.AppVersion;

		// DeployGateSDK 初期化
		m_device.InitDeployGateSDK ();

		// PUSH通知 初期化
		m_device.InitPushNotification ();

		// GREE 分析用SDK 初期化
		Debug.Log(">>>> START FOX FoxPlugin.sendStartSession");
		FoxPlugin.sendStartSession ();
		Debug.Log("<<<< END   FOX FoxPlugin.sendStartSession");
		Debug.Log(">>>> START FOX FoxPlugin.sendConversion");
		FoxPlugin.sendConversion (ClientInfo.CustomURLScheme);
		Debug.Log("<<<< END   FOX FoxPlugin.sendConversion");

		// ランタイム情報初期化
		RuntimeInfo.Init();

		//マスター取得
		MasterManager.Instance.CreateAllTables();
		//期間マスター取得
		PeriodMasterManager.Instance.CreateAllTables();

		//マスター取得
		LocalTableManager.Instance.CreateAllTables();

		//サウンド初期化
		SoundManager sm = SoundManager.Instance;
		
		// Each wait yields a frame until initialization finishes, so the title only loads once
		// sound and purchases are ready.
		while (!sm.IsInitialized)
		{
			yield return null;
		}

		PurchaseState ps = PurchaseState.Instance;
		
		while (!ps.IsInitialized)
		{
			yield return null;
		}

		//ターゲットがUnknown
		if(UnityEngine.Application.isEditor && ClientInfo.DeviceType.IsUnknown)
		{
			ErrorDialog.OpenErrorDialog(this.gameObject, "ビルドターゲット設定不正", 
				"ビルドターゲットはiPhoneまたはAndroidに設定してください。", null);
			yield break;
		}


		// タイトル画面へ
		SysLoad.SceneLoad("title");


		//シーンの更新後にキャッシュが残ることがあるので
		//必要に応じてキャッシュを削除
		CacheUtil.Init();
	}

	//! デバイストークンの準備をする ( ready system device token )
	private void Update()
	{
		// Polled every frame until CheckPushToken reports a token, after which the check stops.
		if (!this.m_device.IsTokenReceived)
		{
			// GCM 登録通知受け取れない問題対応 ( for delay pass immediately. )
			this.m_device.IsTokenReceived = this.m_device.CheckPushToken ();
		}
	}

	//! 実機エラーハンドリング
	[Conditional("DEBUG")]
	void ErrorLogHandler(string logString, string stackTrace, LogType type)
	{
		if(type == LogType.Exception)
		{
			Fade.StartAlphaFade(Color.black, 1, 0.1f);
			
			m_messageText = logString + "\n" + stackTrace.ToString();
			ClipboradHelper.clipBoard = m_messageText;
		}
	}

	void OnGUI()
	{
	}

	//! アプリがポーズした時の処理
	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			//ポーズした場、最後の起動時間を保存する( saves now time as LastPlayAt )
			ClientInfo.LastPlayAt.Value = ServerDate.Now;
		}
		else
		{
			Debug.Log(">>>> START FOX FoxPlugin.sendStartSession");
			FoxPlugin.sendStartSession();
			Debug.Log("<<<< END   FOX FoxPlugin.sendStartSession");
		}
	}

	public void OnApplicationQuit() {
		//終了時間を保存
		ClientInfo.LastPlayAt.Value = ServerDate.Now;
	}

	public Belrador.System.Devices.AbstractDevice DeviceContext {
		get {
			// Before Start assigns the device, callers get the NullDevice singleton instead of
			// null.
			return m_device ?? Belrador.System.Devices.NullDevice.Instance;
		}
	}

	public static bool IsSoomlaInitialized
	{
		get;
		set;
	}

	public bool playOnEditor = false;
}
