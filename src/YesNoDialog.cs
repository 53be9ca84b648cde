using System;
using UnityEngine;

/// <summary>
/// "はい"と"いいえ"のボタンが表示されるダイアログ
/// </summary>
public class YesNoDialog : CommonDialogBase
{
	[SerializeField]
	private UIButton m_yesButton = null;
	[SerializeField]
	private UIButton m_noButton = null;
	[SerializeField]
	private UILabel m_yesLabel = null;
	[SerializeField]
	private UILabel m_noLabel = null;

	public static YesNoDialog Open(GameObject go, string title, string description, Action yesHandler, Action noHandler = null)
	{
		var prefab = Resources.Load<GameObject>("UI/Common/Dialog/YesNoDialog");

		// インスタンス生成
		var gObj = Instantiate(prefab) as GameObject;
		var instance = gObj.GetComponent<YesNoDialog>();

		// ウィンドウの文言を設定
		instance.Title = title;
		instance.Description = description;

		// Either button hides the dialog, runs its handler, then destroys the dialog.
		instance.SetYesClicked(yesHandler, true);
		instance.SetNoClicked(noHandler, true);

		NGUIUtility.MoveToTop(instance.gameObject);

		return instance;
	}

	public static YesNoDialog Open(GameObject go, string title, string description, string yesLabel, string noLabel, Action yesHandler, Action noHandler)
	{
		var instance = Open(go, title, description, yesHandler, noHandler);
		instance.m_yesLabel.text = yesLabel;
		instance.m_noLabel.text = noLabel;
		return instance;
	}

	/// <summary>
	/// The callback runs after Hide completes; isOneShot destroys the dialog, so a dialog kept in
	/// the scene passes false to be shown again.
	/// </summary>
	public void SetYesClicked(Action callback, bool isOneShot = false)
	{
		SetClicked(m_yesButton, callback, isOneShot);
	}

	public void SetNoClicked(Action callback, bool isOneShot = false)
	{
		SetClicked(m_noButton, callback, isOneShot);
	}

	private void SetClicked(UIButton button, Action callback, bool isOneShot)
	{
		EventDelegate.Set(button.onClick, () => {
			// A button with its own SoundEffect already makes a sound.
			if (button.gameObject.GetComponent<SoundEffect>() == null)
			{
				SoundManager.Instance.PlaySE( SoundManager.SE_02 );
			}
			Hide(callback, isOneShot);
		});
	}
}
