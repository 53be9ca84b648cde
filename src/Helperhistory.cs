/*
 * Lists the support history in pages of 25 and shows the entry count out of 100. Start installs
 * GetList as the per-frame state. GetList reads the history array from
 * CommonUIMain.CurrentParameter, builds page one, then clears the state so it runs only once. Rows
 * are filled through FriendRow.HistorySetData. Tapping a row whose supporter is not yet a friend
 * hides the shared UI and opens a FriendDialog for that supporter's reinforcement unit. Either way
 * the dialog is closed, OnEnd restores the shared UI.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Belrador.System.API.Common;
using Belrador.System.API;
using UnityEngine;

public class Helperhistory : BelradorUIMain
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

	int				m_Page;				//!< 現在のページ
	int				m_PageMax;			//!< 最大ページ数
	/// <summary>
	/// m_FiendList is the full history; m_DispFriendList holds only the current page.
	/// </summary>
	Belrador.System.API.ReinforcementsHistoriesResponse.ResponseData[]	m_FiendList;			//!< フレンドデータ配列
	Belrador.System.API.ReinforcementsHistoriesResponse.ResponseData[]	m_DispFriendList;		//!< 表示フレンドデータ配列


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
		// The list is built on the first Update after base start-up, not inside Start.
		yield return StartCoroutine (base.Start() );

		// ユーザーリストを取る
		m_currentState = GetList;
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

	void GetList(){
		// The caller must put a ReinforcementsHistoriesResponse.ResponseData array in
		// CurrentParameter.
		m_FiendList = (Belrador.System.API.ReinforcementsHistoriesResponse.ResponseData[])CommonUIMain.CurrentParameter;

		DispWindow();
		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
		m_currentState = null;
	}

	/// <summary>ウィンドウ表示</summary>
	void DispWindow()
	{
		// The count is shown against a fixed total of 100.
		m_ListMax.text = string.Format("{0}/100", m_FiendList.Length);
		m_Page    = 0;
		if(0 < m_FiendList.Length){
			// m_PageMax is assigned only when there is at least one entry. For example, 100
			// entries give (100-1)/25 = 3, which is four pages.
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
		// Shows entries [page*25, page*25+25), clipped to the list length. For example, page 3 of
		// 100 entries is 75..100.
		int iStartNo = page * FRIEND_DISP_MAX;
		int iEndNo   = iStartNo + FRIEND_DISP_MAX;
		int count    = 0;

		if( iStartNo >= m_FiendList.Length ) { return; }
		if( iEndNo >= m_FiendList.Length ) { iEndNo = m_FiendList.Length; }

		count = iEndNo - iStartNo;

		m_DispFriendList = null;
		m_DispFriendList = new Belrador.System.API.ReinforcementsHistoriesResponse.ResponseData[count];
		int i = 0;
		for( int iPos=iStartNo ; iPos<iEndNo ; ++iPos )
		{
			if( iPos >= m_FiendList.Length ) break;
			Belrador.System.API.ReinforcementsHistoriesResponse.ResponseData oData = m_FiendList[ iPos ];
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
		// Paging wraps from the last page to the first and from the first to the last.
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
	void SetFriendList(Belrador.System.API.ReinforcementsHistoriesResponse.ResponseData[] frienddata)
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
		// Rows are unparented first, so the grid no longer sees them while Destroy is still
		// pending.
		foreach(var unit in m_grid.GetChildList())
		{
			unit.parent = null;
			Destroy(unit.gameObject);
		}
	}

	/// <summary>フレンドリストを表示</summary>
	public void AddFriend(Belrador.System.API.ReinforcementsHistoriesResponse.ResponseData frienddata)
	{
		GameObject inst = (GameObject)Instantiate(m_listItemPrefab);
		m_grid.AddChild(inst.transform);
		inst.transform.localScale = Vector3.one;

		FriendRow fr = inst.GetComponent<FriendRow>();
		// Each row shows the supporter's parameters plus its fresh, friend and protected flags.
		fr.HistorySetData(frienddata.SupportUserParameters, frienddata.Fresh, frienddata.Friend, frienddata.IsProtected);

		// リストタッチ時イベント
		fr.OnSelectFunc = (FriendInfo targetfriend) => {

			// フレンドでないなら
			if(!frienddata.Friend){
				// 全てのボタンを操作できなくする
				CommonUIMain.Instance.HideCommonUI(true, true, true, true);

				// 決定音
				SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

				// A Unit is built from the supporter's reinforcement unit id, master code,
				// element, rarity and level, so the dialog can show it. Taps on entries that are
				// already friends do nothing.
				MstUnit mstUnit = frienddata.SupportUserParameters.ReinforcementUnit.MstUnit;
				Unit unit = new Unit(frienddata.SupportUserParameters.ReinforcementUnit.UnitId, mstUnit.Code, mstUnit.ElementType, mstUnit.Rarity, frienddata.SupportUserParameters.ReinforcementUnit.UnitLv);

				// フレンドダイアログを表示
				FriendDialog.Open(transform.gameObject, unit,
					frienddata.SupportUserParameters.UserId,
					()=> { OnEnd(); },
					()=> { OnEnd(); }
				);
			}
		};

		m_grid.Reposition();
	}

	/// <summary>終了</summary>
	void OnEnd()
	{
		// Shared by both dialog callbacks, to undo the hide done when the row was tapped.
		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
	}
}
