/*
 * Base for scene controllers. Awake loads the common UI scene and builds the current tutorial
 * phase if it applies to this scene. The Start coroutine fades in, waits for the common UI, the
 * tutorial phase and the sound manager, then shows the inspector-chosen common UI, reloads user
 * data, starts BGM and opens an unfinished tutorial. Outside the listed entry scenes, it also
 * sends the player to the title scene when the master data versions differ.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;

public class BelradorUIMain : BelradorUI
{
	[Tooltip("システムメニューボタンを表示するかどうか")]
	public bool IsShowSysMenuButton;

	/// <summary>
	/// ユーザ情報の取得を抑制するかどうか
	/// </summary>
	[Tooltip("ユーザ情報の取得を抑制するかどうか")]
	public bool DisableReloadUser;
	
	private bool m_isInitalized;

	protected TutorialPhaseController m_tutorialPhaseCtrl;
	private bool m_isTutorialInitialized = false;
	private bool m_tutorialOpened = false;
	
	/// <summary> 共通UIオブジェクトのコントローラー </summary>
	private CommonUIMain m_commonUI;
	
	private bool m_isFadeInFinished = false;

	/// <summary> ナビゲーションボタンを表示するかどうか </summary>
	[Tooltip("ナビゲーションボタンを表示するかどうか")]
	public bool IsShowFooter = true;

	/// <summary> ユーザステータスを表示するかどうか </summary>
	[Tooltip("ユーザステータスを表示するかどうか")]
	public bool IsShowStatus = true;

	/// <summary> 戻るボタンを表示するかどうか </summary>
	[Tooltip("戻るボタンを表示するかどうか")]
	public bool IsShowBackButton = true;

	/// <summary> チュートリアルのコード </summary>
	[Tooltip("チュートリアルのコード")]
	public string m_tutorialCode;

	/// <summary> チュートリアル(審査中)のコード </summary>
	[Tooltip("チュートリアル(審査中)のコード")]
	public string m_tutorialCodeInReview;

	/// <summary> BGMのコード(0:no BGM) </summary>
	[Tooltip("BGMのコード(0:no BGM)")]
	[Range (0, 13)]
	public int m_bgmNumber;

	protected AudioClip DefaultBGM { get; set; }
	private bool m_SceneStartFade = false;
	public bool SceneStartFade { set { m_SceneStartFade = value; } }
	
	/// <summary>
	/// 共通UIオブジェクトのコントローラー
	/// </summary>
	protected CommonUIMain CommonUI { get { return m_commonUI; } }

	protected bool IsFadeInFinished { get { return m_isFadeInFinished; } }
	
	/// <summary>
	/// チュートリアルコード(審査中の場合は専用コードを返す)
	/// </summary>
	public string TutorialCode
	{
		// The in-review code is used only while the server reports a review and that code is set.
		// If the fallback m_tutorialCode is also empty, Start shows no tutorial.
		get { return (ServerInfo.IsReviewing && !string.IsNullOrEmpty(m_tutorialCodeInReview)) ? m_tutorialCodeInReview : m_tutorialCode; }
	}

	protected bool IsTutorialInitialized { get { return m_isTutorialInitialized; } }
	protected bool TutorialOpened { get { return m_tutorialOpened; } }
	private System.Action m_onFadeInFinished = null;
	protected System.Action OnFadeinFinishedFunc { get { return m_onFadeInFinished; } set { m_onFadeInFinished = value; } }
	protected override void Awake()
	{
		base.Awake();
		
		CommonUIMain.LoadCommonScene();

		// m_tutorialOpened stays true until the phase's close callback runs, and
		// m_isTutorialInitialized turns true in its ready callback, which Start waits on.
		m_tutorialPhaseCtrl = TutorialPhaseController.CreateInstance(this);
		if( null != m_tutorialPhaseCtrl ){
			TutorialPhaseController.PhaseInfoBase phase = TutorialPhaseController.CurrentPhase;
			if( null != phase ){
				if( phase.IsAppliedTo(this) ){
					m_tutorialOpened = true;
					m_tutorialPhaseCtrl.CreateCurrentPhase( delegate {
							m_tutorialOpened = false;
						},
						delegate {
							m_isTutorialInitialized = true;
						}
					);
				}
			}
		}
	}
	
	/// <summary>
	/// 共通UIオブジェクトの生成、ユーザ情報のリロード、BGMの開始を処理する。
	/// </summary>
	protected virtual IEnumerator Start()
	{
		// With SceneStartFade set, the fade is skipped and fade-in completion is reported at once.
		// OnFadeinFinishedFunc is called in both cases only if it is assigned before that point.
		if (!m_SceneStartFade) {
			Fade.StartAlphaFade (Color.black, 1, 1f, 0.1f, delegate {
				m_isFadeInFinished = true;
				if (OnFadeinFinishedFunc != null) {
					OnFadeinFinishedFunc();
				}
			});
		} else {
			m_isFadeInFinished = true;
			if (OnFadeinFinishedFunc != null) {
				OnFadeinFinishedFunc();
			}
		}
		
		// The fade runs every time, but the remaining setup runs only while m_isInitalized is
		// false.
		if (m_isInitalized) yield break;
		
		while (!CommonUIMain.IsSceneLoaded)
			yield return null;
		m_commonUI = CommonUIMain.Instance;
		
		while (!m_commonUI.IsInitialized)
			yield return null;
		// Everything is hidden first. When a tutorial phase is shown, the parts chosen for this
		// scene appear only after IsTutorialInitialized becomes true.
		m_commonUI.HideCommonUI(true, true, true, true);
		
		if( m_tutorialPhaseCtrl.IsShown ){
			while(!IsTutorialInitialized) yield return null;
		}
		m_commonUI.ShowCommonUI(IsShowFooter, IsShowStatus, IsShowBackButton, IsShowSysMenuButton);
		m_commonUI.ResetMenuButton();

		// ユーザが登録済で再ロード必要なら、実施する。
		if (ClientInfo.IsRegisteredUser.Value && !DisableReloadUser) {
			m_commonUI.UserData = null;
			m_commonUI.ReloadUserStatus(delegate (User user) {
				Debug.Log("*** Reload user : " + user);
			}, false);
		}
		
		SoundManager sm = SoundManager.Instance;
		while (!sm.IsInitialized) {
			yield return null;
		}
		// A positive m_bgmNumber takes precedence; 0 falls back to DefaultBGM, and with neither,
		// no BGM starts.
		if(m_bgmNumber > 0) sm.PlayBGM(m_bgmNumber, true);
		else if(DefaultBGM != null) sm.PlayBGM(DefaultBGM, true);
		
		// チュートリアル表示
		if(!string.IsNullOrEmpty(TutorialCode) && !TutorialStatus.IsFinished (TutorialCode)) {
			m_tutorialOpened = true;
			TutorialController.ShowTutorial (TutorialCode, delegate {
				m_tutorialOpened = false;
			}, true);
		}
		
		// チュートリアル直後に画面遷移を行うと、
		// データダウンロードが始まらないので、ホーム画面遷移時にチェックする
		if (TutorialProgress.IsFinished 
		    && "Title" != CurrentScene
		    && "UserEntry" != CurrentScene
		    && "Modelchange" != CurrentScene
		    && "LoginBonus" != CurrentScene
		    && "DailyWord" != CurrentScene
		    && "Annuncements" != CurrentScene) {
			if (ClientInfo.MasterVersion.Value != ServerInfo.MasterVersion 
			    || ClientInfo.PeriodMasterVersion.Value != ServerInfo.PeriodMasterVersion) {
				// OK on this dialog goes to the title scene with the MasterDownload parameter.
				OkDialog.Open (gameObject,
					"データ更新チェック",
					"更新データが存在します。\nタイトルに戻り更新データをダウンロードします。",
					delegate {
					CommonUIMain.GotoNextScene ("Title", true, TitleMain.Parameter.MasterDownload);
				});
			}
		}
		CommonUI.CheckBalloon();
		m_isInitalized = true;
	}

	/// <summary>
	/// Reads a static field named SceneName by reflection. A type without it logs a warning and
	/// yields __UNKNOWN__, and a non-string value yields null.
	/// </summary>
	public static string GetSceneName (System.Type t)
	{
		FieldInfo f = t.GetField ("SceneName");
		if (null == f) {
			Debug.LogWarning("Typeからシーン名が取得できませんでした type:" + t.Name);
			return "__UNKNOWN__";
		}
		return f.GetValue(null) as string;
	}
	
	/// <summary>
	/// Resolved from the runtime type, so a subclass's SceneName decides whether the version check
	/// runs.
	/// </summary>
	private string CurrentScene {
		get { return GetSceneName (GetType ()); }
	}
	
	/// <summary>
	/// このシーンが初期化済みかどうかを判定する。
	/// 初期化済みの場合、遷移時に初期化処理を実行できる。
	/// </summary>
	/// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
	protected virtual bool IsInitialized { get { return m_isInitalized; } }

	/// <summary>
	/// 画面遷移に入る手前の最終処理
	/// </summary>
	/// <param name="canClose">Can close.</param>
	public virtual void BeforeExitScene (System.Action<bool> canClose, bool isBack)
	{
		// The default always answers true, passing it through CallLater rather than calling
		// canClose directly.
		Belrador.Extensions.MonoBehaviorExtensions.CallLater(this, delegate {
			canClose(true);
		});
	}
}
