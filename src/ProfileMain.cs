/*
 * Profile screen that shows the user's name, comment, currencies, level and experience, plus the
 * reinforcement unit's rarity badge, level, HP and attack. Start waits for user data, starts the
 * font data load, then fetches units and draws the profile when they arrive, or goes to Home on
 * failure. The input handlers strip spaces and newlines from the fields and pass the text through
 * the font check. BeforeExitScene refuses to close while either field is empty; otherwise it sends
 * both fields to the server and allows closing once the user status reloads.
 */
using System;
using System.Collections;

using UnityEngine;

public class ProfileMain : BelradorUIMain
{
	[SerializeField] private UIInput	m_userName		= null;
	[SerializeField] private UIInput	m_userComment	= null;
	[SerializeField] private UILabel	m_crystal		= null;
	[SerializeField] private UILabel	m_level			= null;
	[SerializeField] private UILabel	m_maxLevel		= null;
	[SerializeField] private UILabel	m_gold			= null;
	[SerializeField] private UILabel	m_exp			= null;
	[SerializeField] private UILabel	m_nextExp		= null;
	[SerializeField] private UILabel	m_knightsId		= null;
	[SerializeField] private UISprite	m_ExpBar		= null;

	[SerializeField] private UISprite[]	m_badgeFire		= null;
	[SerializeField] private UISprite[]	m_badgeWater	= null;
	[SerializeField] private UISprite[]	m_badgeThunder	= null;

	[SerializeField] private UILabel	m_unitLv		= null;
	[SerializeField] private UILabel	m_unitHp		= null;
	[SerializeField] private UILabel	m_unitAttack	= null;
	[SerializeField] private SDUnit		m_sdUnit		= null;

	[SerializeField] private Camera		m_SDCamera		= null;

	private User		m_user;
	private Unit		m_unit;
	private FontKind	m_FontKind = new FontKind();

	protected override void Awake()
	{
		base.Awake();
	}

	protected override IEnumerator Start()
	{
		// 基底クラスのStartの終了を待つ
		yield return StartCoroutine(base.Start());

		//	--	ユーザーデータまちうけ	--	//
		while (CommonUI.UserData == null)
		{
			yield return null;
		}

		m_user = CommonUI.UserData;

		m_FontKind.StartFontKindDataLoad();

		//	--	ユニットデータ取得	--	//
		DataManager.Instance.GetUnitsWithWeaponList(
			delegate(Unit[] units)
			{
				// Array.Find returns null when no unit has the reinforcement ID, and DrawProfile
				// then skips the whole unit section.
				m_unit = Array.Find(units, delegate(Unit u)
				                    { return u.ID == m_user.ReinforcementUnitId; });

				DrawProfile();
				CommonUIMain.Instance.ShowCommonUI();
			},
			delegate { CommonUIMain.GotoNextScene("Home"); });
	}

	/// <summary>
	/// プロフィールの表示
	/// </summary>
	private void DrawProfile()
	{
		User user = CommonUI.UserData;

		m_userName.value = user.Name;
		m_userComment.value = user.Comment;
		m_crystal.text = user.Crystal.ToString();
		m_gold.text = user.Gold.ToString();
		m_level.text = user.Lv.ToString();
		m_maxLevel.text = user.LvMax.ToString();
		// Shows the experience still needed, not the total. For example, NextTotalExp 500 and
		// CurrentExp 320 give "180".
		m_exp.text = string.Format("{0}", user.GetLevelCalc().NextTotalExp - user.GetLevelCalc().CurrentExp);
		m_knightsId.text = user.KnightsId;

		m_ExpBar.fillAmount = user.GetLevelCalc().ExpRatio;

		if (m_unit != null)
		{
			// Element codes 1, 2 and 3 go to the fire, water and thunder sets. Only the set that
			// matches the unit's element shows a badge.
			SetBadge(m_badgeFire, 1, m_unit.Attribute.Element, m_unit.Attribute.RareRank);
			SetBadge(m_badgeWater, 2, m_unit.Attribute.Element, m_unit.Attribute.RareRank);
			SetBadge(m_badgeThunder, 3, m_unit.Attribute.Element, m_unit.Attribute.RareRank);

			m_unitLv.text = m_unit.Level.ToString();
			m_unitHp.text = m_unit.Parameter.MaxHitPoint.ToString();
			m_unitAttack.text = m_unit.Parameter.Attack.ToString();
			m_sdUnit.UnitData = m_unit;
		}
	}

	/// <summary>
	/// ユニットレアバッジセット
	/// </summary>
	/// <param name="sprites">バッジのスプライト</param>
	/// <param name="targetElementType">対象属性</param>
	/// <param name="elementType">ユニット属性</param>
	/// <param name="rareRank">ユニットのレアランク</param>
	private void SetBadge(UISprite[] sprites, int targetElementType, int elementType, int rareRank)
	{
		// Badge sets for the other elements are hidden completely.
		if (targetElementType != elementType)
		{
			for (int i = 0; i < sprites.Length; i++)
			{
				NGUITools.SetActive(sprites[i].gameObject, false);
			}
			return;
		}

		for (int i = 0; i < sprites.Length; i++)
		{
			// Sprite i is shown only when rareRank equals i + 1, so rank 3 shows sprites[2]. A
			// rank of 0, or one above the array length, shows no sprite.
			NGUITools.SetActive(sprites[i].gameObject, rareRank == (i + 1));
		}
	}

	/// <summary>
	/// 終了シーンをキックオフ
	/// </summary>
	public override void BeforeExitScene(Action<bool> canClose, bool isBack)
	{
		// The common UI is hidden first. The validation dialogs show it again when they are
		// dismissed, and on success the scene closes.
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		if (string.IsNullOrEmpty(m_userName.value))
		{
			// The SD unit camera is turned off while a dialog is up and turned back on when the
			// dialog is dismissed.
			m_SDCamera.enabled = false;
			OkDialog.Open(gameObject, "プロフィール", "騎士団長名を入力してください。",
				delegate { m_SDCamera.enabled = true; CommonUIMain.Instance.ShowCommonUI(); });
			canClose(false);
		}
		else if (string.IsNullOrEmpty(m_userComment.value))
		{
			m_SDCamera.enabled = false;
			OkDialog.Open(gameObject, "プロフィール", "紹介文を入力してください。",
				delegate { m_SDCamera.enabled = true; CommonUIMain.Instance.ShowCommonUI(); });
			canClose(false);
		}
		else
		{
			// On success, the user status is reloaded before closing is allowed. On failure, the
			// app goes to the Home scene.
			Server.Instance.UserUpdate(m_userName.value, m_userComment.value,
				res =>
				{
					CommonUIMain.Instance.ReloadUserStatus(user => canClose(true));
				},
				() => CommonUIMain.GotoNextScene("Home"));
		}
	}

	public void OnChangeName()
	{
		m_userName.isSelected = true;
	}

	public void OnChangeComment()
	{
		m_userComment.isSelected = true;
	}

	public void OnCopyKnighgtsID()
	{
		ClipboradHelper.clipBoard = m_knightsId.text;

		m_SDCamera.enabled = false;
		OkDialog.Open(gameObject, "プロフィール", "騎士団IDをコピーしました。", delegate { m_SDCamera.enabled = true; });
	}

	#region NotDisplay

	// ユーザー名の”非表示文字”を取り除く
	public void OnUserName()
	{
		string name = m_userName.value;

		//改行文字を取り除く
		name = name.Replace("\n", null);
		//半角スペースを取り除く
		name = name.Replace(" ", null);
		//全角スペースを取り除く
		name = name.Replace("　", null);

		// Replacing with null removes each match, so "A B\n" becomes "AB". The result of the font
		// check is then written back to the field.
		m_userName.value = m_FontKind.FontKindCheck(name);
	}

	// 紹介文の”非表示文字”を取り除く
	public void OnUserCommentName()
	{
		string name = m_userComment.value;

		//改行文字を取り除く
		name = name.Replace("\n", null);
		//半角スペースを取り除く
		name = name.Replace(" ", null);
		//全角スペースを取り除く
		name = name.Replace("　", null);

		// Same stripping and font check as OnUserName, applied to the comment field.
		m_userComment.value = m_FontKind.FontKindCheck(name);
	}
	#endregion
}
