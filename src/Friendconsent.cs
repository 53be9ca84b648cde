/*
 * Lists received friend requests in pages of 25 and lets the user approve or reject each one.
 * Start reads the request array from CommonUIMain.CurrentParameter and shows page one. DispWindow
 * works out the page count, and DispFirend copies one page into m_DispFriendList before rebuilding
 * the grid rows. Tapping a row hides the shared UI and opens a yes/no dialog. Approving or
 * rejecting calls the server and then reloads the list from the server through
 * State_GetFriendList, which resets to page one. Cancelling a step restores the shared UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belrador.System.API.Common;
using Belrador.System.API;
using UnityEngine;

public class Friendconsent : BelradorUIMain
{
	//  データ
	//////////////////////////////////////////////////////////////////////

	const int FRIEND_DISP_MAX = 25;

	//! リストアイテムプレハブ
	[SerializeField]
	GameObject m_listItemPrefab;

	//! グリッド
	[SerializeField]
	UIGrid m_grid;

	/// <summary>現在登録数</summary>
	[SerializeField]
	private UILabel	m_ListMax;

	//! ページラベル
	[SerializeField]
	UILabel m_PageLabel;

	//! 左矢印
	[SerializeField]
	GameObject m_LeftArrow;

	//! 右矢印
	[SerializeField]
	GameObject m_RightArrow;

    //! スクロールバー
    [SerializeField]
    private UIScrollView	m_View;

	//! 現在のソート状態表示ラベル
	[SerializeField]
	UILabel m_SortLabel;

	//! 現在の状況を表すアクションを保持
	Action m_currentState;

	/// <summary>
	/// m_FiendList holds every request. m_DispFriendList is a fresh copy of only the current page's
	/// slice.
	/// </summary>
	Belrador.System.API.FriendsOfferedsResponse.ResponseData[]	m_DispFriendList;		//!< 表示フレンドデータ配列
	Belrador.System.API.FriendsOfferedsResponse.ResponseData[]	m_FiendList;			//!< フレンドデータ配列
	/// <summary>
	/// m_Page is zero-based and runs from 0 to m_PageMax. The page label adds one to both values.
	/// </summary>
	int				m_Page;				//!< 現在のページ
	int				m_PageMax;			//!< 最大ページ数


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
		// The previous scene must leave a FriendsOfferedsResponse.ResponseData array in
		// CurrentParameter. Any other type fails this cast.
		m_FiendList = (Belrador.System.API.FriendsOfferedsResponse.ResponseData[])CommonUIMain.CurrentParameter;

		DispWindow ();

		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		// 状況判断
		if(null != m_currentState){
			// Runs the stored state action once per frame while one is set.
			m_currentState();
		}
	}

	// 状態メソッド
	//////////////////////////////////////////////////////////////////////

	/// <summary>ユーザーリストを取る</summary>
	void State_GetFriendList(){
		// Fetches the request list again. On success the window is redrawn from page one and the
		// shared UI comes back; on error the app goes to the Home scene.
		Server.Instance.FriendsOffereds (
			(Belrador.System.API.FriendsOfferedsResponse res) => {
				Debug.Log("res: " + res);

				m_FiendList  = res.Data;

				DispWindow();
				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			}
			, ()=>{		// エラー時イベント
				CommonUIMain.GotoNextScene("Home");
			}
		);
		// Cleared right after the request is issued, so Update will not send it again on the next
		// frame.
		m_currentState = null;
	}

	/// <summary>ウィンドウ表示</summary>
	void DispWindow()
	{
		// Shows only the request count, with no upper limit.
		m_ListMax.text = string.Format("{0}", m_FiendList.Length);

		m_Page    = 0;
		m_PageMax = 0;
		if(0 < m_FiendList.Length){
			// Integer division gives the last zero-based page. For example, 51 requests give
			// (51-1)/25 = 2, so the label reads "1/3", while exactly 25 give 0 and one page.
			m_PageMax =	(m_FiendList.Length - 1) / FRIEND_DISP_MAX;
		}
		m_PageLabel.text	= string.Format("{0}/{1}", (m_Page + 1), (m_PageMax + 1));
		// The arrows are switched on only when there is more than one page; nothing here switches
		// them off.
		if(0 < m_PageMax){
			m_LeftArrow.SetActive(true);
			m_RightArrow.SetActive(true);
		}

		// With no requests, only the old rows are cleared, and the label still reads "1/1".
		if(0 == m_FiendList.Length){
			ClearFriendList();
		}
		else{
			DispFirend(m_Page);
		}
	}

	/// <summary>フレンドリスト</summary>
	void DispFirend(int page)
	{
		// The page is the slice [page*25, page*25+25), clipped to the list length. For example,
		// page 2 of 51 gives 50..51, which is one row.
		int iStartNo = page * FRIEND_DISP_MAX;
		int iEndNo   = iStartNo + FRIEND_DISP_MAX;
		int count    = 0;

		if( iStartNo >= m_FiendList.Length ) { return; }
		if( iEndNo >= m_FiendList.Length ) { iEndNo = m_FiendList.Length; }

		count = iEndNo - iStartNo;

		m_DispFriendList = null;
		m_DispFriendList = new Belrador.System.API.FriendsOfferedsResponse.ResponseData[count];
		int i = 0;
		for( int iPos=iStartNo ; iPos<iEndNo ; ++iPos )
		{
			if( iPos >= m_FiendList.Length ) break;
			Belrador.System.API.FriendsOfferedsResponse.ResponseData oData = m_FiendList[ iPos ];
			m_DispFriendList[ i ] = oData;
			++i;
		}

        SetFriendList(m_DispFriendList);

		m_View.UpdateScrollbars();
		m_View.SetDragAmount(0, 0, false);
	}

	//! ＞ボタンイベント
	public void OnUnitListNextPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
		++m_Page;
		// Paging wraps around: going next from the last page shows page 0, and going back from
		// page 0 shows the last page.
		if(m_Page > m_PageMax){ m_Page = 0; }
		DispFirend(m_Page);
		m_PageLabel.text	= string.Format("{0}/{1}", (m_Page + 1), (m_PageMax + 1));
	}

	//! ＜ボタンイベント
	public void OnUnitListPrevPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
		--m_Page;
		if(0 > m_Page){ m_Page = m_PageMax; }
		DispFirend(m_Page);
		m_PageLabel.text	= string.Format("{0}/{1}", (m_Page + 1), (m_PageMax + 1));
	}

	//! ソートボタンイベント
	public void OpenSortDialog()
	{
	}

	//! 表示
	void SetFriendList(Belrador.System.API.FriendsOfferedsResponse.ResponseData[] frienddata)
	{
		// The old rows are removed before the rows for this page are added.
		ClearFriendList();
		foreach (var friend in frienddata)
		{
			AddFriend(friend);
		}
	}

	/// <summary>
	/// 破棄
	/// </summary>
	void ClearFriendList()
	{
		// Each row is detached before it is destroyed, so the grid stops counting it in the same
		// frame.
		foreach(var unit in m_grid.GetChildList())
		{
			unit.parent = null;
			Destroy(unit.gameObject);
		}
	}

	/// <summary>フレンドリストを表示</summary>
	public void AddFriend(Belrador.System.API.FriendsOfferedsResponse.ResponseData frienddata)
	{
		GameObject inst = (GameObject)Instantiate(m_listItemPrefab);
		m_grid.AddChild(inst.transform);
		inst.transform.localScale = Vector3.one;

		// Each row gets its own tap handler. The handler hides the shared UI before the confirm
		// dialog, and every outcome path must show it again.
		FriendRow fr = inst.GetComponent<FriendRow>();
		fr.SetData(frienddata.OffererParameters, frienddata.Fresh);
		// リストタッチ時イベント
		fr.OnSelectFunc = (FriendInfo targetfriend) => {
			// 決定音
			SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

			// 全てのボタンを操作できなくする
			CommonUIMain.Instance.HideCommonUI(true, true, true, true);

			// 確認ダイアログを開く
			YesNoDialog.Open(gameObject, "承認確認", "フレンドの承認します。",
				//	選択肢　はい
				() => { OnYes(targetfriend.UserId, targetfriend.Name); },
				//	選択肢　いいえ
				() => { OnNo(targetfriend.UserId); }
			);
		};

		m_grid.Reposition();
	}

	void OnYes(int id, string name)
	{
		// On success the OK dialog names the new friend and then reloads the list. On failure only
		// the shared UI is restored.
		Server.Instance.FriendsApproveOffer (id,
		 	(Belrador.System.API.FriendsApproveOfferResponse res) => {
				OkDialog.Open(gameObject, "フレンド", string.Format("{0}とフレンドになりました。", name), ()=>{
					State_GetFriendList();
				});
			},
			() => {
				CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
			}
		);
	}

	void OnNo(int id)
	{
		// Rejecting asks a second time. Both the "no" branch and a failed reject restore the
		// shared UI.
		YesNoDialog.Open(gameObject, "承認キャンセル", "フレンド承認を拒否しますか？",
			//	選択肢　はい
			() => {
				Server.Instance.FriendsRejectOffer (id,
					(Belrador.System.API.FriendsRejectOfferResponse res) => {
						NotFriend();
					},
					() => {
						CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
					}
				);
			}
			//	選択肢　いいえ
			, () => { CommonUIMain.Instance.ShowCommonUI(true, true, true, false); }
		);
	}

	void NotFriend()
	{
		// After the rejection notice is closed, the list is fetched again, which also restores the
		// shared UI.
		OkDialog.Open(gameObject, "承認拒否", "フレンド承認を拒否しました。", ()=>{
			State_GetFriendList();
		});
	}

}
