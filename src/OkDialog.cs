/*
 * A dialog with a single OK button, opened from a Resources prefab and moved to the top of the UI.
 * Pressing OK plays the default sound unless the button has its own SoundEffect component, then
 * hides the dialog, and only then runs the callback.
 */
using System;
using UnityEngine;

/// <summary>
/// ”OK"ボタンが表示されるダイアログ
/// </summary>
public class OkDialog : CommonDialogBase
{
	[SerializeField]
	private UIButton m_okButton = null;

	public static OkDialog Open(GameObject go, string title, string description, Action okFunc = null )
    {
        var prefab = Resources.Load<GameObject>("UI/Common/Dialog/OkDialog");

        // インスタンス生成
        var gObj = Instantiate(prefab) as GameObject;
        var instance = gObj.GetComponent<OkDialog>();

        // ウィンドウの文言を設定
        instance.Title = title;
        instance.Description = description;

        // OKを押したときの処理を設定
        instance.SetOkClicked(() =>
		{
			if (okFunc != null)
			{
				okFunc();
			}
		}, true);

		NGUIUtility.MoveToTop(instance.gameObject);

		return instance;
	}

	protected override void Awake ()
	{
		base.Awake();
	}
	
	public void SetOkClicked(EventDelegate.Callback callback, bool isDestroy = false)
	{
		// EventDelegate.Set replaces any earlier handler, so calling SetOkClicked again swaps the
		// callback rather than adding a second one.
		EventDelegate.Set(m_okButton.onClick, () => {
			if (m_okButton.gameObject.GetComponent<SoundEffect>() == null)
			{
				SoundManager.Instance.PlaySE( SoundManager.SE_02 );
			}
			Hide(()=>{
				if (callback != null)
				{
					callback();
				}
			}, isDestroy);
		});
	}
}
