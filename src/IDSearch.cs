/*
 * Searches for a user by ID and lets the player send that user a friend request. OnFixInputID
 * sends the typed ID to the server. When it is found, it fills the result row, opens the result
 * panel and remembers the user ID. If not, it shows a not-found dialog. OnFriendYes sends the
 * request for the remembered ID, and OnFriendNo closes the result panel.
 */
using System.Collections.Generic;
using System.Collections;

using Belrador;
using Belrador.System.API;
using UnityEngine;

public class IDSearch : BelradorUIMain
{
	//! インプットフィールド
	[SerializeField]
	private UILabel m_InputSeachID;

	//! 検索結果画面
	[SerializeField]
	private GameObject m_SeachResult;

	//! フレンドリスト行
	[SerializeField]
	private FriendRow m_FriendRow;

	/// <summary>
	/// Set only by a successful search. OnFriendYes sends whatever value it holds.
	/// </summary>
	private int m_SarchUserID;

	// コンストラクタ
	//////////////////////////////////////////////////////////////////////

	/// <summary>
	/// コンストラクタ
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	}


	// イベント関数
	//////////////////////////////////////////////////////////////////////

	/// <summary>
	/// スタート
	/// </summary>
	protected override IEnumerator Start()
	{
		yield return StartCoroutine (base.Start() );

		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
	}

	/// <summary>ＯＫ</summary>
	public void OnFixInputID()
	{
		// 決定音
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

		// The search takes the label text as it stands. Cancelling leaves the screen unchanged.
		Server.Instance.FriendsSearch(m_InputSeachID.text,
			(Belrador.System.API.FriendsSearchResponse res) => {
				Debug.Log("res: " + res);
				CommonUI.HideCommonUI(true, true, true, true);
				m_SeachResult.SetActive(true);
				m_FriendRow.SetData(res.Data, false);

				// Kept so that a later "yes" can send the request to this user.
				m_SarchUserID = res.Data.UserId;
			}
			, ()=>{		// エラー時イベント
				// おそらく、該当する騎士団IDが見つからなかった場合
				Debug.Log("*** 騎士団IDが見つかりませんでした");
				// The shared UI is hidden while the not-found dialog is up, and OnNotHit brings it
				// back.
				CommonUI.HideCommonUI(true, true, true, true);
				OkDialog.Open(gameObject, "ID検索結果", "該当する\n騎士団IDが見つかりませんでした。",
					()=>{ OnNotHit(); }
				);
			}, ()=>{	// キャンセル時イベント
				// そのままにしておく
			}
		);
	}

	/// <summary>ＯＫ</summary>
	private void OnNotHit()
	{
		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
	}


	/// <summary>はい</summary>
	public void OnFriendYes()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
		// If the send fails, the shared UI comes back but the result panel stays open.
		Server.Instance.FriendsSendFriendOffer (m_SarchUserID,
			(Belrador.System.API.FriendsSendFriendOfferResponse res) => {
				OkDialog.Open(gameObject, "フレンド申請", "フレンドの申請をしました。",
					()=>{
						CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
						m_SeachResult.SetActive(false);
					}
				);
				// The input is cleared as soon as the request succeeds, before the dialog is
				// closed.
				m_InputSeachID.text = null;
			}
			, ()=>{		// エラー時イベント
				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			}
		);
	}

	/// <summary>いいえ</summary>
	public void OnFriendNo()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_16, false);
		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
		// Closing the result panel also restores the shared UI.
		m_SeachResult.SetActive(false);
	}
}
