/*
 * Opens error dialogs from prefabs loaded out of Resources, fills in their title and description,
 * and wires their buttons, passing true for isDestroy. While a dialog is up, any
 * TutorialFlowController in the scene is deactivated. It is reactivated after the chosen button's
 * callback has run.
 */
using System;
using UnityEngine;

/// <summary>
/// エラーダイヤログを表示
/// </summary>
public class ErrorDialog : MonoBehaviour
{
	public static OkDialog OpenErrorDialog(GameObject go, string title, string description, Action callback = null)
	{
		var prefab = Resources.Load<GameObject>("UI/Common/Dialog/ErrorDialog");

		// インスタンス生成
		var gObj = Instantiate(prefab) as GameObject;
		var instance = gObj.GetComponent<OkDialog>();

		// ウィンドウの文言を設定
		instance.Title = title;
		instance.Description = description;

		// Looked up once here and captured by the handlers, so the handlers reenable this same
		// object.
		var tutorial = FindObjectOfType<TutorialFlowController>();

		if( null != tutorial )
		{
			tutorial.gameObject.SetActive(false);
		}

		// OKを押したときの処理を設定
		instance.SetOkClicked(() =>
		{
			if (callback != null)
			{
				callback();
			}

			if( null != tutorial )
			{
				tutorial.gameObject.SetActive(true);
			}
		}, true);
		return instance;
	}

	public static YesNoDialog OpenRetryOrAbortDialog(GameObject go, string title, string description, Action retryFunc, Action abortFunc)
	{
		var prefab = Resources.Load<GameObject>("UI/Common/Dialog/RetryOrAbortDialog");

		// インスタンス生成
		var gObj = Instantiate(prefab) as GameObject;
		var instance = gObj.GetComponent<YesNoDialog>();

		// ウィンドウの文言を設定
		instance.Title = title;
		instance.Description = description;

		var tutorial = FindObjectOfType<TutorialFlowController>();

		if( null != tutorial )
		{
			tutorial.gameObject.SetActive(false);
		}

		// Yesを押したときの処理を設定
		instance.SetYesClicked(() =>
		{
			if (retryFunc != null)
			{
				retryFunc();
			}

			if( null != tutorial )
			{
				tutorial.gameObject.SetActive(true);
			}
		}, true);

		// Noを押したときの処理を設定
		instance.SetNoClicked(() =>
		{
			// Until the tutorial is finished, No sends the game back to the Title scene and
			// returns early. In that case abortFunc is not called and the tutorial object stays
			// inactive.
			if (!TutorialProgress.IsFinished)
			{
				CommonUIMain.GotoNextScene("Title", true, null, null);
				return;
			}

			if (abortFunc != null)
			{
				abortFunc();
			}

			if( null != tutorial )
			{
				tutorial.gameObject.SetActive(true);
			}
		}, true);

		return instance;
	}
}
