/*
 * Shows the current friend list in pages of 25, along with the friend count against the user's
 * friend limit. Start installs State_GetFriendList as the per-frame state, so the list loads on
 * the first Update after base start-up. That method reads the friend array from
 * CommonUIMain.CurrentParameter and shows page one. DispFirend copies a page slice and rebuilds
 * the grid rows, and the arrow handlers wrap around between pages. Rows are display only and have
 * no tap handler.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Belrador.System.API;
using UnityEngine;

public class Friendlist : BelradorUIMain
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
	private UILabel m_ListMax;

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

	Belrador.System.API.FriendsFriendsResponse.ResponseData[]	m_DispFriendList;		//!< 表示フレンドデータ配列
	Belrador.System.API.FriendsFriendsResponse.ResponseData[]	m_FiendList;			//!< フレンドデータ配列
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
		// Waits for the base start-up coroutine. Assigning the state afterwards means the list is
		// built in Update, not inside Start.
		yield return StartCoroutine (base.Start() );

		// ユーザーリストを取る
		m_currentState = State_GetFriendList;
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		// 状況判断
		if(null != m_currentState){
			m_currentState();
		}
	}

	// 状態メソッド
	//////////////////////////////////////////////////////////////////////

	/// <summary>ユーザーリストを取る</summary>
	void State_GetFriendList(){
		// The caller must leave a FriendsFriendsResponse.ResponseData array in CurrentParameter
		// before this screen starts.
		m_FiendList = (Belrador.System.API.FriendsFriendsResponse.ResponseData[])CommonUIMain.CurrentParameter;

		DispWindow();
		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
		// Cleared so the list is loaded only once, not on every frame.
		m_currentState = null;
	}

	/// <summary>ウィンドウ表示</summary>
	void DispWindow()
	{
		// Shows the friend count over the user's maximum number of friends.
		m_ListMax.text = string.Format("{0}/{1}", m_FiendList.Length, DataManager.Instance.User.MaxFriends);
		m_Page    = 0;
		m_PageMax = 0;
		if(0 < m_FiendList.Length){
			// Last zero-based page index. For example, 26 friends give (26-1)/25 = 1, which is two
			// pages and the label "1/2".
			m_PageMax =	(m_FiendList.Length - 1) / FRIEND_DISP_MAX;
		}
		m_PageLabel.text	= string.Format("{0}/{1}", (m_Page + 1), (m_PageMax + 1));
		if(0 < m_PageMax){
			m_LeftArrow.SetActive(true);
			m_RightArrow.SetActive(true);
		}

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
		// The slice is [page*25, page*25+25), clipped to the length. For example, page 1 of 26
		// friends gives 25..26, which is one row.
		int iStartNo = page * FRIEND_DISP_MAX;
		int iEndNo   = iStartNo + FRIEND_DISP_MAX;
		int count    = 0;

		if( iStartNo >= m_FiendList.Length ) { return; }
		if( iEndNo >= m_FiendList.Length ) { iEndNo = m_FiendList.Length; }

		count = iEndNo - iStartNo;

		m_DispFriendList = null;
		m_DispFriendList = new Belrador.System.API.FriendsFriendsResponse.ResponseData[count];
		int i = 0;
		for( int iPos=iStartNo ; iPos<iEndNo ; ++iPos )
		{
			if( iPos >= m_FiendList.Length ) break;
			Belrador.System.API.FriendsFriendsResponse.ResponseData oData = m_FiendList[ iPos ];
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
		// Wraps to page 0 after the last page. With only one page, it simply redraws page 0.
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
	void SetFriendList(Belrador.System.API.FriendsFriendsResponse.ResponseData[] frienddata)
	{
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
		// Rows are detached before their deferred destroy, so the grid's child list is correct
		// within the same frame.
		foreach(var unit in m_grid.GetChildList())
		{
			unit.parent = null;
			Destroy(unit.gameObject);
		}
	}

	/// <summary>フレンドリストを表示</summary>
	public void AddFriend(Belrador.System.API.FriendsFriendsResponse.ResponseData frienddata)
	{
		GameObject inst = (GameObject)Instantiate(m_listItemPrefab);
		m_grid.AddChild(inst.transform);
		inst.transform.localScale = Vector3.one;

		FriendRow fr = inst.GetComponent<FriendRow>();
		// Each row gets the friend's parameters, the fresh flag, true, and the protect flag.
		fr.SetData(frienddata.FriendUserParameters, frienddata.Fresh, true, frienddata.Protect);

		m_grid.Reposition();
	}
}
