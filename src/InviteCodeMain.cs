/*
 * Submits an invite code. The submit button stays disabled until the input holds text.
 * Button_OnSubmit hides the shared UI and sends the code inside an exclusive action that blocks
 * repeated sends. On success it reloads the user status and goes back. On error it shows the
 * message and re-enables input, and on cancel it returns to the Title scene.
 */
using System.Collections.Generic;
using System.Collections;

using Belrador;
using Belrador.System.API;
using UnityEngine;

public class InviteCodeMain : BelradorUIMain
{
	/// <summary>入力エリア</summary>
	[SerializeField]
	private UIInput m_inviteCode;

	/// <summary>送信ボタン</summary>
	[SerializeField]
	private UIButton m_submit;

	// 排他アクション
	private ExclusiveAction m_exclusive = new ExclusiveAction();

	// コンストラクタ
	//////////////////////////////////////////////////////////////////////

	/// <summary>
	/// コンストラクタ
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// The button starts disabled, because the input starts empty.
		m_submit.isEnabled = false;
	}


	// イベント関数
	//////////////////////////////////////////////////////////////////////

	/// <summary>
	/// スタート
	/// </summary>
	protected override IEnumerator Start()
	{
		yield return StartCoroutine (base.Start() );

		ShowCommonUI();
	}

	/// <summary>通信中のヘッダ変更</summary>
	void HideCommonUI()
	{
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
	}

	/// <summary>通信中のヘッダ変更</summary>
	void ShowCommonUI()
	{
		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
	}


	/// <summary>招待コードが変更されたら</summary>
	public void InviteCode_OnChange()
	{
		// Enables submit only for a non-empty code; a null value also keeps it disabled.
		m_submit.isEnabled = !string.IsNullOrEmpty (m_inviteCode.value);
	}


	/// <summary>送信ボタンが押された時に呼ばれるメソッド</summary>
	public void Button_OnSubmit()
	{
		// 二重送信禁止用に、ラップさせる
		m_exclusive.WrapAction (() => {
			// The code is sent inside the wrapped action, which is invoked right away. The lock is
			// released only through Unlock in the error path.
			HideCommonUI();

			Server.Instance.FriendsInviteCode (m_inviteCode.value,
				// 成功イベント
				(Belrador.System.API.Common.EmptyResponse res) => {
					OkDialog.Open (gameObject, "招待コード入力", "招待報酬がメッセージボックスに\n送られました。",
						() => {
							CommonUIMain.Instance.ReloadUserStatus((User user)=>{
								// Going back waits until the user status has been reloaded, so the
								// previous screen sees the rewards state after this send.
								CommonUIMain.Instance.ExecuteBack();
							}, false);
						}
					);
				}
				// エラー時
				, (string msg, int code) => {
						ErrorDialog.OpenErrorDialog(gameObject, "招待コード入力", msg, () => {
							m_inviteCode.isSelected = true;
							ShowCommonUI();
							// Unlocking last lets the user edit the code and submit again once the
							// error dialog has closed.
							m_exclusive.Unlock();
						});
					}
					// キャンセル時
				, () => {
					// On cancel the app returns to the Title scene, and the lock is not released.
					CommonUIMain.GotoNextScene("Title", true);
				}
			);
		})();
	}
}
