/*
 * Runs the device-transfer screen: it shows this device's transfer code, lets a registered user
 * issue a new code with a five-digit password, and lets an unregistered user move data over using
 * a code and password. Button and input handlers only set m_currentState, and Update runs that
 * state once per frame. States that start a server call, dialog or panel transition first clear
 * m_currentState so they run once. They set m_lock until a callback clears it, and clicks are
 * ignored while it is set.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 機種変更ページのメインスクリプト
/// </summary>
public class ModelChangeMain : BelradorUIMain
{
	[SerializeField]
	private UIPanel m_mainPanel;

	[SerializeField]
	private UILabel m_transferCode;

	[SerializeField]
	private UIButton m_openIssuePanelButton;

	[SerializeField]
	private UIInput m_passwordInput;

	[SerializeField]
	private UIInput m_transferCodeInput;

	[SerializeField]
	private UIButton m_submitTransferButton;

	[SerializeField]
	private UIPanel m_issuePanel;

	[SerializeField]
	private UIInput m_newPassword;

	[SerializeField]
	private UIInput m_newPasswordConfirm;

	[SerializeField]
	private UIButton m_issueTransferCodeButton;

	/// <summary>
	/// Step run by Update each frame; null means idle. Each State_ method clears or replaces it on
	/// its first call, so a request or dialog is started once rather than every frame.
	/// </summary>
	private Action m_currentState;

	/// <summary>
	/// Set while a request, dialog or panel move is pending; both the success and the failure
	/// callbacks of each request clear it again.
	/// </summary>
	private bool m_lock;

	protected override void Awake()
	{
		base.Awake();

		this.m_mainPanel.gameObject.SetActive(true);
		this.m_issuePanel.gameObject.SetActive(false);
	}
	
	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		// Set only after the base coroutine finishes, so Update does nothing until then.
		this.m_currentState = this.State_Initialize;
	}

	void Update()
	{
		if (this.m_currentState != null)
		{
			this.m_currentState();
		}
	}

	private void State_Initialize()
	{
		this.m_submitTransferButton.isEnabled = false;
		// Registered users go on to load their existing code and may issue a new one only after
		// the tutorial is finished; unregistered users stop here and can only submit a transfer.
		if (ClientInfo.IsRegisteredUser)
		{
			this.m_openIssuePanelButton.isEnabled = TutorialProgress.IsFinished;
			this.m_currentState = this.State_ShowTransferCode;
		}
		else
		{
			this.m_openIssuePanelButton.isEnabled = false;
			this.m_currentState = null;
		}
	}

	private void State_ShowTransferCode()
	{
		this.m_currentState = null;
		this.m_lock = true;
		Server.Instance.TransfersInfo(
			res =>
			{
				if (res.Data.Exists)
				{
					this.m_transferCode.text = res.Data.TransferCode;
				}
				else
				{
					// When no code exists the label is emptied, which makes OnTranserCodeClicked
					// do nothing.
					this.m_transferCode.text = string.Empty;
				}
				this.m_lock = false;
			},
			() =>
			{
				this.m_lock = false;
			}
		);
	}

	private void State_OpenIssuePanel()
	{
		this.m_currentState = null;
		this.m_lock = true;
		CommonUIMain.GotoNextPanel(m_mainPanel.gameObject, m_issuePanel.gameObject,
			() =>
			{
				this.m_lock = false;
			},
			null,
			null
		);
	}

	private void State_RequestIssueTransferCode()
	{
		this.m_currentState = null;
		this.m_lock = true;

		// Checks run in order, matching confirmation first and then the digit pattern; a failure
		// shows a dialog whose close callback releases the lock without sending anything.
		if (this.m_newPassword.value != this.m_newPasswordConfirm.value)
		{
			OkDialog.Open(
				this.gameObject,
				"機種変更",
				"パスワードが違います。\n同じパスワードを入力して下さい",
				() =>
				{
					this.m_lock = false;
				});
			return;
		}

		Regex reg = new Regex(@"[0-9]{5}");
		if (!reg.IsMatch(this.m_newPassword.value))
		{
			OkDialog.Open(
				this.gameObject,
				"機種変更",
				"数字5文字で入力して下さい",
				() =>
				{
					this.m_lock = false;
				}
			);
			return;
		}

		Server.Instance.TransfersIssue(
			this.m_newPassword.value,
			res =>
			{
				OkDialog.Open(
					gameObject,
					"機種変更の準備ができました。",
					string.Format("あなたの機種変更コード:{0}\n\n引き継ぎ先の機種にて\n機種変更コードとパスワードを\n入力して下さい。\n（※有効期限は7日間です）", res.Data.TransferCode),
					() =>
					{
						this.m_lock = false;
						// Going back and re-entering State_ShowTransferCode reloads the label so
						// it shows the newly issued code.
						CommonUI.ExecuteBack();
						this.m_currentState = this.State_ShowTransferCode;
					}
				);
			},
			() =>
			{
				this.m_lock = false;
			}
		);
	}

	private void State_RequestTransfer()
	{
		this.m_currentState = null;
		this.m_lock = true;

		var reg = new Regex(@"[0-9]{5}");
		// Only the password is checked here; the transfer code is sent as typed.
		if (reg.IsMatch(this.m_passwordInput.value) == false)
		{
			OkDialog.Open(
				this.gameObject,
				"機種変更",
				"パスワードが違います。\nパスワードは半角数字5文字で入力して下さい。",
				() =>
				{
					m_lock = false;
				}
			);
			return;
		}

		Server.Instance.TransfersTransfer(
			this.m_transferCodeInput.value,
			this.m_passwordInput.value,
			res =>
			{
				OkDialog.Open(
					gameObject,
					"機種変更",
					"機種変更による\nデータの引き継ぎが完了しました。\nタイトル画面へ戻ります。",
					() =>
					{
						this.m_lock = false;
						// A finished transfer marks the device registered, the tutorial finished
						// and the three title intro flags done before going back.
						ClientInfo.IsRegisteredUser.Value = true;
						TutorialProgress.Finish();
						TitleMain.IsOpeningMovieFinished.Value = true;
						TitleMain.IsPrincessIntroFinished.Value = true;
						TitleMain.IsRuruIntroFinished.Value = true;
						CommonUI.ExecuteBack();
					}
				);
			},
			() =>
			{
				this.m_lock = false;
			}
		);		
	}

	private void State_CheckSubmitEnable()
	{
		// Enabled only for an unregistered user with both fields filled; a registered user with
		// both fields filled still gets a disabled button.
		if (ClientInfo.IsRegisteredUser)
		{
			this.m_submitTransferButton.isEnabled = false;
			return;
		}
		if (string.IsNullOrEmpty(this.m_passwordInput.value) || string.IsNullOrEmpty(this.m_transferCodeInput.value))
		{
			this.m_submitTransferButton.isEnabled = false;
			return;
		}

		this.m_submitTransferButton.isEnabled = true;
		return;
	}

	public void OnOpenIssuePanel()
	{
		if (this.m_lock) { return; }

		this.m_currentState = this.State_OpenIssuePanel;
	}

	public void OnSubmitTransfer()
	{
		if (this.m_lock) { return; }

		this.m_currentState = this.State_RequestTransfer;
	}

	public void OnPasswordChanged()
	{
		// These handlers skip the lock check and only schedule one re-evaluation of the submit
		// button.
		this.m_currentState = this.State_CheckSubmitEnable;
	}

	public void OnTransferCodeChanged()
	{
		this.m_currentState = this.State_CheckSubmitEnable;
	}

	public void OnTranserCodeClicked()
	{
		if (string.IsNullOrEmpty(this.m_transferCode.text))
		{
			return;
		}

		ClipboradHelper.clipBoard = this.m_transferCode.text;
		OkDialog.Open(
			this.gameObject,
			"機種変更",
			"機種変更コードをコピーしました。",
			null
		);
	}

	public void IssuePanel_OnSubmit()
	{
		if (this.m_lock) { return; }

		this.m_currentState = this.State_RequestIssueTransferCode;
	}
	
	public void IssuePanel_OnClose()
	{
		CommonUI.ExecuteBack();
	}
}
