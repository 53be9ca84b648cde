using System;
using UnityEngine;
using Belrador.System.API.Common;

/// <summary>
/// One row of the friend, offer, search and helper-history lists; tapping it hands its user to
/// OnSelectFunc.
/// </summary>
public class FriendRow : MonoBehaviour
{
	[SerializeField]
	UILabel m_name;

	[SerializeField]
	UILabel m_knightLevel;

	[SerializeField]
	UILabel m_logindate;		//最終ログイン

	[SerializeField]
	UnitIcon m_UnitIcon;

	[SerializeField]
	GameObject m_New;

	[SerializeField]
	GameObject m_Friend;

	[SerializeField]
	GameObject m_Guest;

	[SerializeField]
	GameObject m_Protect;

	public Action<FriendInfo> OnSelectFunc;

	FriendInfo m_friendInfo;

	public void SetData(FriendInfo friend, bool fresh)
	{
		SetData(friend, fresh, false, false);
	}

	public void SetData(FriendInfo friend, bool fresh, bool isFriend, bool protect)
	{
		m_friendInfo = friend;

		m_name.text = friend.Name;
		m_knightLevel.text = string.Format("騎士団 Lv.{0}", friend.ReinforcementUnit.UserLv);
		m_logindate.text = friend.ReinforcementUnit.RelativeLoginDateString;
		m_UnitIcon.IconSource = friend.ReinforcementUnit.ToUnit();
		m_UnitIcon.LockButtonDisp = false;

		m_New.SetActive(fresh);
		m_Friend.SetActive(isFriend);
		m_Protect.SetActive(protect);
	}

	/// <summary>
	/// Helper history rows also mark a helper who is not a friend as a guest.
	/// </summary>
	public void HistorySetData(FriendInfo friend, bool fresh, bool isFriend, bool isProtected)
	{
		SetData(friend, fresh, isFriend, isProtected);
		m_Guest.SetActive(!isFriend);
	}

	//行を選択したときのメソッド
	public void RowSelected()
	{
		if (OnSelectFunc != null)
		{
			OnSelectFunc(m_friendInfo);
		}
	}
}
