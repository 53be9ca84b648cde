/*
 * Asks whether to send a friend request and shows the target unit's icon inside a yes/no dialog.
 * Yes sends the request to the server; when a response arrives, a confirmation dialog opens and
 * its OK runs yesFunc. The server call's other callback runs noFunc, and so does No. Every button
 * plays the same sound effect after its action.
 */
using System;
using UnityEngine;
using Belrador.System.API;

/// <summary>
/// フレンド申請ダイヤログを表示
/// </summary>
public class FriendDialog : CommonDialogBase
{
	public static void Open(GameObject go, Unit FriendUnit, int id, Action yesFunc, Action noFunc)
	{
		YesNoDialog instance = YesNoDialog.Open(go, "フレンド申請", "\nフレンド申請をしますか？",
												() => {
													OnFriendYes(go, id, yesFunc, noFunc);
													SoundManager.Instance.PlaySE( SoundManager.SE_02 );
												}
												, () =>{
													noFunc();
													SoundManager.Instance.PlaySE( SoundManager.SE_02 );
											});
		// Giving the window depth 0 and the cover depth -1 draws the cover behind the window
		// within the dialog.
		Transform window = instance.transform.FindChild("Container/DialogWindow");
		UISprite window_sprite = window.GetComponent <UISprite>();
		window_sprite.depth = 0;
		Transform cover = instance.transform.FindChild("Container/Cover");
		UISprite cover_sprite = cover.GetComponent <UISprite>();
		cover_sprite.depth = -1;
		GameObject instanceUnitIcon = UnitIcon.CreateInstance( FriendUnit, null, go );
		// The icon is placed under the dialog's Tweener child, 80 units above that child's origin
		// and at unit scale.
		instanceUnitIcon.transform.parent = instance.GetComponentInChildren<Tweener>().transform;
		instanceUnitIcon.transform.localScale = Vector3.one;
		instanceUnitIcon.transform.localPosition = new Vector3(0,80,0);
		instanceUnitIcon.GetComponent<UnitIcon>().DisableTouch = true;
	}
	static void OnFriendYes(GameObject go, int id, Action yesFunc, Action noFunc)
	{
		Server.Instance.FriendsSendFriendOffer( id
		                                       , delegate(FriendsSendFriendOfferResponse res) {
												OkDialog.Open(go, "フレンド申請", "フレンドの申請をしました。", () => {
													yesFunc();
													SoundManager.Instance.PlaySE( SoundManager.SE_02 );
												});
			                                    }
		                                       , () => {
												noFunc();
			                                    });
	}
}
