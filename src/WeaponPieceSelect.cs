/*
 * Lets the player spend fire, water and thunder pieces to give experience to the base weapon held
 * by m_WeaponPiece. StateInitialize draws that weapon and loads the owned piece counts from the
 * server into m_PieceType and the three bars. Each Set*Piece call then stores a chosen count, and
 * SetExpToGold recalculates the experience and gold cost and switches the confirm button on or
 * off. OnFixPress asks for confirmation, and OnDialogYesButton sends the three chosen counts to
 * the server, plays the power-up effect, then reloads and resets the panel to zero chosen pieces.
 */
using UnityEngine;

public class WeaponPieceSelect : MonoBehaviour {

	[SerializeField] private WeaponPiece m_WeaponPiece;
	[SerializeField] private GameObject m_WeaponFlame;
	[SerializeField] private UILabel m_BaseLv;				//現在レベル
	[SerializeField] private UILabel m_BaseAttack;			//攻撃力のステータス
	[SerializeField] private UILabel m_BaseNextLv;			//次レベルまでの経験値
	[SerializeField] private UILabel m_BaseRebirthLv;       //限界突破の＋
	[SerializeField] private UISprite m_ExpBar;				//経験値バー
	[SerializeField] private UILabel m_ExpLabel;			//使用する経験値
	[SerializeField] private UILabel m_GoldLabel;			//使用するゴールド
	[SerializeField] private UILabel m_PieceFire;			//火属性
	[SerializeField] private UILabel m_PieceWater;			//水属性
	[SerializeField] private UILabel m_PieceThunder;		//雷属性
	[SerializeField] private PieceBarMove m_PieceFireBar;       //火属性バー
	[SerializeField] private PieceBarMove m_PieceWaterBar;      //水属性バー
	[SerializeField] private PieceBarMove m_PieceThunderBar;   //雷属性バー
	[SerializeField] private GameObject m_Button;			//決定ボタン
	[SerializeField] private GameObject m_GrayButton;		//グレーアウト

	/// <summary>
	/// Indexed by piece type: only slots 1 (fire), 2 (water) and 3 (thunder) are written, and
	/// GetPieceNumber with an index of 6 or more throws.
	/// </summary>
	private int[] m_PieceType = new int[6];	//現在の個数
	/// <summary>
	/// These three fields hold the counts the player has chosen to spend, not the owned counts; all
	/// three return to 0 after a successful enhancement.
	/// </summary>
	private int m_FirePiece;									//火属性
	private int m_WaterPiece;									//水属性
	private int m_ThunderPiece;									//雷属性
	private System.Action m_state;
	private GameObject m_BaseIconObj;

	//データセット
	public void SetFirePiece(int num)
	{
		m_FirePiece = num;
		SetExpToGold();
	}
	public void SetWaterPiece(int num)
	{
		m_WaterPiece = num;
		SetExpToGold();
	}
	public void SetThunderPiece(int num)
	{
		m_ThunderPiece = num;
		SetExpToGold();
	}

	//属性個数取得
	public int GetPieceNumber(int type)
	{
		return m_PieceType[type];
	}

	//DataSetで使用
	private void SetExpToGold()
	{
		// The cost is recomputed from scratch on every change, using the current base weapon and
		// all three chosen counts, so the order of the Set calls does not matter.
		EnhanceWithElementCalc calc = new EnhanceWithElementCalc(m_WeaponPiece.BaseWeapon, new Belrador.System.API.Common.ElementPieces() { fire = this.m_FirePiece, water = this.m_WaterPiece, thunder = this.m_ThunderPiece });
		m_ExpLabel.text = calc.GivenExp.ToString();
		m_GoldLabel.text = calc.SpendGold.ToString();
		
		// The confirm button stays grayed out when the weapon is already at or above its max
		// level, or when all three chosen counts are 0; any other case enables it.
		if (m_WeaponPiece.BaseWeapon.Level >= m_WeaponPiece.BaseWeapon.MaxLevel)
		{
			m_GrayButton.SetActive(true);
			m_Button.SetActive(false);
		}
		else if (m_FirePiece == 0 && m_WaterPiece == 0 && m_ThunderPiece == 0)
		{
			m_GrayButton.SetActive(true);
			m_Button.SetActive(false);
		}
		else
		{
			m_GrayButton.SetActive(false);
			m_Button.SetActive(true);
		}
	}

	public void StateInitialize()
	{
		DispSelectWeaponIcon();
		// Confirm starts disabled and is enabled only through SetExpToGold once a piece count is
		// chosen.
		m_GrayButton.SetActive(true);
		m_Button.SetActive(false);

		// On success the owned counts are stored, shown and passed to each bar; on failure the
		// player is sent back to the Home scene.
		Server.Instance.ItemsElementPieces(
			res =>
			{
				m_PieceType[1] = res.Data.FireNum;
				m_PieceType[2] = res.Data.WaterNum;
				m_PieceType[3] = res.Data.ThunderNum;
				m_PieceFire.text = m_PieceType[1].ToString();
				m_PieceWater.text = m_PieceType[2].ToString();
				m_PieceThunder.text = m_PieceType[3].ToString();
				m_PieceFireBar.SetPieceType(m_PieceType[1]);
				m_PieceWaterBar.SetPieceType(m_PieceType[2]);
				m_PieceThunderBar.SetPieceType(m_PieceType[3]);
			},
			() =>
			{
				CommonUIMain.GotoNextScene("Home");
			});
	}

	public void ReturnBaseSelect()
	{
		// Clears the panel back to zero values and removes the weapon icon.
		m_BaseLv.text = string.Format("0/0");
		m_BaseAttack.text = "0";
		m_BaseNextLv.text = "0";
		m_BaseRebirthLv.text = "0";
		m_ExpBar.fillAmount = 0;

		GameObject.Destroy(m_BaseIconObj);
	}

	private void DispSelectWeaponIcon()
	{
		// Removes the previous icon first, so repeated calls, such as the redraw after an
		// enhancement, leave only one icon under the frame.
		GameObject.Destroy(m_BaseIconObj);

		var icon = ItemIcon.CreateInstance(m_WeaponPiece.BaseWeapon, gameObject);
		icon.transform.parent = m_WeaponFlame.transform;
		icon.transform.localPosition = new Vector3(-172 + 28, 15, 0);
		icon.transform.localScale = Vector3.one;
		m_BaseIconObj = icon;

		m_BaseLv.text = string.Format("{0}/{1}", m_WeaponPiece.BaseWeapon.Level, m_WeaponPiece.BaseWeapon.MaxLevel);
		m_BaseAttack.text = m_WeaponPiece.BaseWeapon.Attack.ToString();
		m_BaseRebirthLv.text = m_WeaponPiece.BaseWeapon.RebirthLevel.ToString();
		if (m_WeaponPiece.BaseWeapon.Level >= m_WeaponPiece.BaseWeapon.MaxLevel)
		{
			m_BaseNextLv.text = "0";
		}
		else
		{
			// Remaining experience is the next-level total minus the current amount, e.g. 500 -
			// 320 gives 180; at max level 0 is shown instead.
			int nextLv = (int)m_WeaponPiece.BaseWeapon.GetLevelCalc().NextTotalExp - (int)m_WeaponPiece.BaseWeapon.GetLevelCalc().CurrentExp;
			m_BaseNextLv.text = nextLv.ToString();
		}
		m_ExpBar.fillAmount = m_WeaponPiece.BaseWeapon.GetLevelCalc().ExpRatio;
	}

	public void OnFixPress()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		// The common UI is hidden while the dialog is open; each answer path ends with
		// ShowCommonUI to bring it back.
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		YesNoDialog.Open(gameObject, "確認", string.Format("かけらを使って\n{0}を\n強化します。", m_WeaponPiece.BaseWeapon.Name),
			() => OnDialogYesButton(),
			() => OnDialogNoButton());
	}

	private void OnDialogYesButton()
	{
		// 選んだかけらの情報を集める
		var ep = new Belrador.System.API.Common.ElementPieces()
		{
			fire = this.m_FirePiece,
			water = this.m_WaterPiece,
			thunder = this.m_ThunderPiece,
		};
		Server.Instance.WeaponsEnhanceWithElements(m_WeaponPiece.BaseWeapon.ID, ep,
			res =>
			{
				Debug.Log(res);

				// 不思議な研究所強化演出を表示して
				var prefab = Resources.Load("UI/Party/WeaponStrangePowerUp");
				var obj = Instantiate(prefab) as GameObject;
				// The piece panel is hidden while the effect plays and shown again only after the
				// user status reload finishes.
				m_WeaponPiece.gameObject.SetActive(false);
				obj.GetComponent<WeaponStrangePowerUp>().SetData(m_WeaponPiece.BaseWeapon, res, () =>
					{
						CommonUIMain.Instance.ReloadUserStatus(user =>
							{
								m_WeaponPiece.gameObject.SetActive(true);
								// Replaces the base weapon with the enhanced one from the response
								// before redrawing, so level, attack and the experience bar show
								// the new values.
								m_WeaponPiece.BaseWeapon = res.Data.Weapon.ToWeapon();
								DispSelectWeaponIcon();
								m_PieceFireBar.ResetBar();
								m_PieceWaterBar.ResetBar();
								m_PieceThunderBar.ResetBar();
								// Owned counts are rebuilt by parsing the current text of the
								// three count labels, so those labels must hold plain integers
								// here or int.Parse throws.
								m_PieceType[1] = int.Parse(m_PieceFire.text);
								m_PieceType[2] = int.Parse(m_PieceWater.text);
								m_PieceType[3] = int.Parse(m_PieceThunder.text);
								m_PieceFireBar.SetPieceType(m_PieceType[1]);
								m_PieceWaterBar.SetPieceType(m_PieceType[2]);
								m_PieceThunderBar.SetPieceType(m_PieceType[3]);
								m_ExpLabel.text = "0";
								m_GoldLabel.text = "0";
								// Chosen counts and cost labels go back to zero, matching the
								// disabled confirm button below.
								m_FirePiece = 0;
								m_WaterPiece = 0;
								m_ThunderPiece = 0;
								m_GrayButton.SetActive(true);
								m_Button.SetActive(false);
								CommonUIMain.Instance.ShowCommonUI(); // 強化の前に出ていたUIに戻す。
							});
					});
			},
			() => 
			{
				CommonUIMain.Instance.ShowCommonUI(); // 強化の前に出ていたUIに戻す。
			});
	}
	private void OnDialogNoButton()
	{
		CommonUIMain.Instance.ShowCommonUI(); // 強化の前に出ていたUIに戻す。
	}

	//押したときの武器情報
	void OnIconPressRelease()
	{
		return;
	}
}
