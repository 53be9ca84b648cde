/*
 * Runs the user registration screen as a small state machine, where Update calls whatever method
 * m_currentState holds each frame. Submitting a non-empty name hides the entry panel and loads the
 * princess selection scene additively. The loaded scene's onSubmit stores the chosen code and
 * switches to the registration step. That step sends the name, the princess code and any invite
 * code to the server. On success the client is marked registered and goNextFunc is called; on
 * failure a dialog appears, and closing it returns the user to the entry panel.
 */
using Belrador.System.API;
using System;
using UnityEngine;

public class UserEntryMain : BelradorUIMain
{
	public static readonly string SceneName = "UserEntry";

	public Action<string, string> goNextFunc { get; set; }

	[SerializeField]
	private UIPanel m_userEntryPanel;

	[SerializeField]
	private UIInput m_userName;

	[SerializeField]
	private UILabel m_NameLabel;

	[SerializeField]
	private GameObject m_inviteCodeButton;

	[SerializeField]
	private GameObject m_ruruBalloon;

	[SerializeField]
	private YesNoDialog m_confirmDialog;
	[SerializeField]
	UIPanel m_mainPanel;
	[SerializeField]
	UIPanel m_inviteCodePanel;

	/// <summary>
	/// Null means idle. Each state either clears this or replaces it with the next state.
	/// </summary>
	private Action m_currentState;

	private string m_princessCode = string.Empty;
	/// <summary>
	/// This stays empty unless the invite code panel's decision callback sets it.
	/// </summary>
	private string m_inviteCode = string.Empty;

	private SelectPrincessMain m_princessSelect;

	private AsyncOperation m_asyncOpeningMovieLoad;
	private MovieMain m_openingMovieMain;

	private AsyncOperation m_asyncLoadPrincessSelection;
	private SelectPrincessMain m_selectPrincessMain;

	FontKind m_FontKind = new FontKind();

	protected override void Awake()
	{
		base.Awake();

		// While ServerInfo.IsReviewing is true, the invite code button and m_ruruBalloon are
		// hidden.
		if (ServerInfo.IsReviewing)
		{
			m_inviteCodeButton.SetActive(false);
			m_ruruBalloon.SetActive(false);
		}
		m_FontKind.StartFontKindDataLoad();
    }

	void Update()
	{
		if (m_currentState != null)
			m_currentState();
	}

	void OnDestroy()
	{
		if (m_confirmDialog != null)
			Destroy(m_confirmDialog.gameObject);

		if (m_princessSelect != null)
			Destroy(m_princessSelect.gameObject);
	}

	/// <summary>
	/// 招待コード入力ボタン
	/// </summary>
	public void OnInviteCodeInput()
	{
		var panel = m_inviteCodePanel.GetComponent<InviteCodePanelController>();
		// Each opening reassigns the callback, so only the latest decided code is kept.
		panel.OnDecisionFunc = (string code) => m_inviteCode = code;
		CommonUIMain.GotoNextPanel(m_mainPanel.gameObject, m_inviteCodePanel.gameObject);
	}

	/// <summary>
	/// ユーザ登録開始
	/// </summary>
	public void OnSubmit()
	{
		if (string.IsNullOrEmpty(m_userName.value))
		{
			ErrorDialog.OpenErrorDialog(gameObject, "騎士団長名入力", "騎士団長名を入力してください");
			return;
		}

		m_userEntryPanel.gameObject.SetActive(false);
		m_currentState = State_LoadPrincessSelection;
	}

	void State_LoadPrincessSelection()
	{
		// Starts the additive load once. Later frames only poll isDone until the load completes.
		if (m_asyncLoadPrincessSelection == null)
		{
			m_asyncLoadPrincessSelection = SysLoad.SceneLoadAdditiveAsync("SelectPrincess");
		}

		if (!m_asyncLoadPrincessSelection.isDone)
			return;

		m_princessSelect = FindObjectOfType<SelectPrincessMain>();
		m_princessSelect.onSubmit = (string princessCode) =>
		{
			m_princessCode = princessCode;
			m_currentState = State_SubmitUserEntry;
		};

		// Clearing the handle lets a later OnSubmit start a fresh load. The state stays idle until
		// the selection scene's onSubmit fires.
		m_asyncLoadPrincessSelection = null;
		m_currentState = null;
	}

	void State_SubmitUserEntry()
	{
		if (string.IsNullOrEmpty(m_userName.value))
		{
			OkDialog.Open(gameObject, "プロフィール", "騎士団長名を入力してください。");
			return;
		}

		// Cleared before the request so Update does not send it again every frame while the
		// response is pending.
		m_currentState = null;

		// ユーザ登録
		Server.Instance.UserRegist(m_userName.value, m_princessCode, m_inviteCode,
			(UserRegistResponse res) =>
			{
				ClientInfo.IsRegisteredUser.Value = true;

				if (m_userEntryPanel.gameObject.activeSelf)
					m_userEntryPanel.gameObject.SetActive(false);

				// 次シーンへ
				if (goNextFunc != null)
				{
					// Without goNextFunc this object is not destroyed and the flow goes no
					// further.
					goNextFunc(m_userName.value, m_princessCode);
					GameObject.Destroy(gameObject);
				}
			},
			(string msg, int code) =>
			{
                OkDialog.Open(gameObject, "ユーザー登録", msg,
					() => m_currentState = State_ReviseUserName);
			});
	}

	void State_ReviseUserName()
	{
		m_userEntryPanel.gameObject.SetActive(true);
		m_currentState = null;
	}

	public void OnUserName()
	{
		string userName = m_userName.value;
		// Strips newlines, half-width spaces and full-width spaces before the FontKindCheck pass;
		// for example, "Sir Ken" becomes "SirKen".
		userName = userName.Replace("\n", null);
		userName = userName.Replace(" ", null);
		userName = userName.Replace("　", null);//全角ｽﾍﾟｰｽ
		m_userName.value = m_FontKind.FontKindCheck(userName);
	}




	/// <summary>
	/// プライバシーポリシーを開く
	/// </summary>
	public void OnOpenPolicy()
	{
		UnityEngine.Application.OpenURL(ServerInfo.URLs.Policy);
	}
}
