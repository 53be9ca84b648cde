/*
 * Drives the shop screen, where crystals buy higher unit, weapon and friend limits and a stamina
 * refill. Awake wires each YesNoDialog's handlers once. Start waits for user data, then Update
 * runs a chain of states that loads the shop items, unit count and weapon count, and finally runs
 * any callback left in CommonUIMain.CurrentParameter. The public On* methods fill a dialog's text
 * from its saved format and show it. Confirming either buys through the server and refreshes the
 * user, or, when crystals are short, offers the crystal shop with a callback that reopens the same
 * dialog.
 */
using System;
using System.Collections;
using UnityEngine;
using Belrador.System.API;

public class ShopMain : BelradorUIMain
{
	[SerializeField]
	UIButton m_itemsButton;
	[SerializeField]
	UIButton m_unitExpansionButton;
	[SerializeField]
	UIButton m_weaponExpansionButton;
	[SerializeField]
	UIButton m_friendExpansionButton;
	[SerializeField]
	UIButton m_staminaRecoverButton;
	[SerializeField]
	YesNoDialog m_unitExpansionDialog;
	[SerializeField]
	YesNoDialog m_weaponExpansionDialog;
	[SerializeField]
	YesNoDialog m_staminaRecoverDialog;
	[SerializeField]
	YesNoDialog m_friendExpansionDialog;
	[SerializeField]
	YesNoDialog m_buyCrystalDialog;
	[SerializeField]
	UILabel m_unitCount;
	[SerializeField]
	UILabel m_unitCountMax;
	[SerializeField]
	UILabel m_weaponCount;
	[SerializeField]
	UILabel m_weaponCountMax;
	[SerializeField]
	UILabel m_friendCount;
	[SerializeField]
	UILabel m_friendCountMax;

	/// <summary>
	/// Latest user snapshot, used for the crystal checks and the dialog text; OnUpdateUserInfo
	/// replaces it after each purchase.
	/// </summary>
	User m_user;
	/// <summary>
	/// The original dialog descriptions are kept as format strings, because Description is
	/// overwritten with formatted text each time a dialog opens.
	/// </summary>
	string m_unitExpansionFormat;
	string m_weaponExpansionFormat;
	string m_staminaRecoverFormat;
	string m_friendExpansionFormat;

	Action m_currentState;
	/// <summary>
	/// Filled by State_LoadShopItems; an item is null when the list lacks it, and then its button
	/// is disabled.
	/// </summary>
	ShopItem m_unitExpansion;
	ShopItem m_weaponExpansion;
	ShopItem m_friendExpansion;
	ShopItem m_staminaRecover;

	protected override void Awake()
	{
		base.Awake();
		
		// The No handler of the crystal-shortage dialog is fixed here, while its Yes handler is
		// replaced for each purchase type below.
		m_buyCrystalDialog.SetNoClicked(() => CommonUIMain.Instance.ShowCommonUI(true, true, true), isOneShot:false);

		// 団員数拡張ダイアログ
		m_unitExpansionFormat = m_unitExpansionDialog.Description;
		m_unitExpansionDialog.SetYesClicked(() => {

			// The price is checked against the cached m_user: with 50 crystals and a price of 100,
			// the buy-crystal dialog opens instead of a purchase.
			if(m_user.Crystal < m_unitExpansion.Price) {
				// クリスタル不足
				m_buyCrystalDialog.SetYesClicked(() => CommonUIMain.GotoNextScene("Crystalshop", param: (Action<BelradorUIMain>)((self) => {
					var main = self as ShopMain;
					if(main == null) {
						return;
					}
					main.OnExpandMemberLimit();
				})), isOneShot:false);
				m_buyCrystalDialog.Show();
				return;
			}
			
			// 団員数拡張
			Server.Instance.ShopsPurchase(m_unitExpansion.Code,
				(ShopsPurchaseResponse res) => CommonUI.ReloadUserStatus((user) => {
					OnUpdateUserInfo(user);
					// Plays the number-update tween on the max label that just changed.
					TweenManager.PlayTween(m_unitCountMax.gameObject, TweenManager.TWEEN_UPDATE_NUMBER, true, false, null);
					CommonUIMain.Instance.ShowCommonUI(true, true, true);
				}, false),
				() => CommonUIMain.GotoNextScene("Home")
			);
		}, isOneShot:false);
		m_unitExpansionDialog.SetNoClicked(() => CommonUIMain.Instance.ShowCommonUI(true, true, true), isOneShot:false);
		
		// 武器拡張ダイアログ
		m_weaponExpansionFormat = m_weaponExpansionDialog.Description;
		m_weaponExpansionDialog.SetYesClicked(() => {

			if(m_user.Crystal < m_weaponExpansion.Price) {
				// クリスタル不足
				m_buyCrystalDialog.SetYesClicked(() => CommonUIMain.GotoNextScene("Crystalshop", param: (Action<BelradorUIMain>)((self) => {
					var main = self as ShopMain;
					if(main == null) {
						return;
					}
					main.OnExpandWeapnLimit();
				})), isOneShot:false);
				m_buyCrystalDialog.Show();
				return;
			}

			// 武器拡張
			Server.Instance.ShopsPurchase(m_weaponExpansion.Code,
				(ShopsPurchaseResponse res) => {
					Debug.Log("購入完了 res: " + res);
					CommonUI.ReloadUserStatus((user) => {
						OnUpdateUserInfo(user);
						TweenManager.PlayTween(m_weaponCountMax.gameObject, TweenManager.TWEEN_UPDATE_NUMBER, true, false, null);
						CommonUIMain.Instance.ShowCommonUI(true, true, true);
					}, false);
				},
				() => CommonUIMain.GotoNextScene("Home")
			);
		}, isOneShot:false);
		m_weaponExpansionDialog.SetNoClicked(() => CommonUIMain.Instance.ShowCommonUI(true, true, true), isOneShot:false);

		// フレンド数拡張
		m_friendExpansionFormat = m_friendExpansionDialog.Description;
		m_friendExpansionDialog.SetYesClicked(() => {
			
			if(m_user.Crystal < m_friendExpansion.Price) {
				// クリスタル不足
				m_buyCrystalDialog.SetYesClicked(() => CommonUIMain.GotoNextScene("Crystalshop", param: (Action<BelradorUIMain>)((self) => {
					var main = self as ShopMain;
					if(main == null) {
						return;
					}
					main.OnExpandFriendLimit();
				})), isOneShot:false);
				m_buyCrystalDialog.Show();
				return;
			}
			
			Server.Instance.ShopsPurchase(m_friendExpansion.Code,
				(ShopsPurchaseResponse res) => CommonUI.ReloadUserStatus((user) => {
					OnUpdateUserInfo(user);
					TweenManager.PlayTween(m_friendCountMax.gameObject, TweenManager.TWEEN_UPDATE_NUMBER, true, false, null);
					CommonUIMain.Instance.ShowCommonUI(true, true, true);
				}, false),
				() => CommonUIMain.GotoNextScene("Home")
			);
		}, isOneShot:false);
		m_friendExpansionDialog.SetNoClicked(() => CommonUIMain.Instance.ShowCommonUI(true, true, true), isOneShot:false);

		// スタミナ回復ダイアログ
		m_staminaRecoverFormat = m_staminaRecoverDialog.Description;
		// The stamina refill refreshes the user like the expansions do, but plays no label tween,
		// since no count label shows stamina.
		m_staminaRecoverDialog.SetYesClicked(() => {
			
			if(m_user.Crystal < m_staminaRecover.Price) {
				// クリスタル不足
				m_buyCrystalDialog.SetYesClicked(() => CommonUIMain.GotoNextScene("Crystalshop", param: (Action<BelradorUIMain>)((self) => {
					var main = self as ShopMain;
					if(main == null) {
						return;
					}
					main.OnRecoverStamina();
				})), isOneShot:false);
				m_buyCrystalDialog.Show();
				return;
			}
			
			Server.Instance.ShopsPurchase(m_staminaRecover.Code,
				(ShopsPurchaseResponse res) => CommonUI.ReloadUserStatus((user) => {
					OnUpdateUserInfo(user);
					CommonUIMain.Instance.ShowCommonUI(true, true, true);
				}, false),
				() => CommonUIMain.GotoNextScene("Home")
			);
		}, isOneShot:false);
		m_staminaRecoverDialog.SetNoClicked(() => CommonUIMain.Instance.ShowCommonUI(true, true, true), isOneShot:false);
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		// Polls every frame until CommonUI has user data, because OnUpdateUserInfo and the price
		// checks read from it.
		while(CommonUI.UserData == null) {
			yield return null;
		}

		OnUpdateUserInfo(CommonUI.UserData);
		m_currentState = State_LoadShopItems;
	}

	void Update()
	{
		if(m_currentState != null) {
			m_currentState();
		}
	}

	/// <summary>
	/// Only the maximum labels come from the user; the current counts are filled in by
	/// State_LoadUnits and State_LoadWeapons.
	/// </summary>
	void OnUpdateUserInfo(User user)
	{
		m_user = user;
		m_unitCountMax.text = user.MaxUnits.ToString();
		m_weaponCountMax.text = user.MaxWeapons.ToString();
		m_friendCountMax.text = user.MaxFriends.ToString();
	}

	/// <summary>
	/// Each loading state clears m_currentState right after sending its request so Update won't
	/// send it again; the callback sets the next state, and any failure goes Home.
	/// </summary>
	void State_LoadShopItems()
	{
		// ショップアイテムリスト
		Server.Instance.ShopsList((ShopsListResponse res) => {
			// 団員拡張アイテム
			m_unitExpansion = res.Data.GetUnitExpansion();
			m_unitExpansionButton.isEnabled = (m_unitExpansion != null);

			// 武器拡張アイテム
			m_weaponExpansion = res.Data.GetWeaponExpansion();
			m_weaponExpansionButton.isEnabled = (m_weaponExpansion != null);

			// フレンド拡張アイテム
			m_friendExpansion = res.Data.GetFriendExpansion();
			m_friendExpansionButton.isEnabled = (m_friendExpansion != null);

			// スタミナ回復アイテム
			m_staminaRecover = res.Data.GetStaminaRecover();
			m_staminaRecoverButton.isEnabled = (m_staminaRecover != null);

			m_currentState = State_LoadUnits;
			
		}, () => CommonUIMain.GotoNextScene("Home"));
		m_currentState = null;
	}

	void State_LoadUnits()
	{
		Server.Instance.UnitList((UnitListResponse res) => {
			m_unitCount.text = res.Data.UnitList.Length.ToString();
			m_currentState = State_LoadWeapons;
		}, () => CommonUIMain.GotoNextScene("Home"));
		m_currentState = null;
	}

	void State_LoadWeapons()
	{
		DataManager.Instance.GetWeaponList(items => {
			m_weaponCount.text = items.Length.ToString();
			m_currentState = State_InvokeBackProcess;
			
			// The common UI appears only once the item, unit and weapon data have all loaded.
			CommonUIMain.Instance.ShowCommonUI(true, true, true);
		}, () => CommonUIMain.GotoNextScene("Home"));
		m_currentState = null;
	}

	void State_InvokeBackProcess()
	{
		// Runs a callback handed over through CommonUIMain.CurrentParameter after loading, so
		// m_user and the shop items are already set; clearing the parameter keeps it from running
		// a second time.
		if(CommonUIMain.CurrentParameter != null && CommonUIMain.CurrentParameter is Action<BelradorUIMain>) {
			((Action<BelradorUIMain>)CommonUIMain.CurrentParameter)(this);
			CommonUIMain.CurrentParameter = null;
		}
		m_currentState = null;
	}

	public void OnPurchaseItem()
	{
		CommonUIMain.GotoNextScene("Itemshop");
	}

	public void OnExpandMemberLimit()
	{
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		
		// 最大拡張済みならOKダイアログだけ出して終了
		if(DataManager.Instance.User.MaxUnits >= 200) {
			// 拡張できませんダイアログ
			OkDialog.Open(gameObject, "団員数上限UP", "団員数上限が最大です。\nこれ以上拡張できません。", () => {
				CommonUIMain.Instance.ShowCommonUI(true, true, true);
			});
			return;
		}
		
		// Description
		m_unitExpansionDialog.Description = string.Format(m_unitExpansionFormat, m_unitExpansion.Price, m_unitExpansion.SaleNum, m_user.Crystal);
		m_unitExpansionDialog.Show();
	}

	/// <summary>
	/// Same flow as OnExpandMemberLimit, with the cap of 200 checked on MaxWeapons.
	/// </summary>
	public void OnExpandWeapnLimit()
	{
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		
		// 最大拡張済みならOKダイアログだけ出して終了
		if(DataManager.Instance.User.MaxWeapons >= 200) {
			// 拡張できませんダイアログ
			OkDialog.Open(gameObject, "武器数上限UP", "武器数上限が最大です。\nこれ以上拡張できません。", () => {
				CommonUIMain.Instance.ShowCommonUI(true, true, true);
			});
			return;
		}
		
		// Description
		m_weaponExpansionDialog.Description = string.Format(m_weaponExpansionFormat, m_weaponExpansion.Price, m_weaponExpansion.SaleNum, m_user.Crystal);
		m_weaponExpansionDialog.Show();
	}

	/// <summary>
	/// Fills the friend-expansion dialog with price, SaleNum and crystals, then shows it.
	/// </summary>
	public void OnExpandFriendLimit()
	{
		// Description
		m_friendExpansionDialog.Description = string.Format(m_friendExpansionFormat, m_friendExpansion.Price, m_friendExpansion.SaleNum, m_user.Crystal);
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		m_friendExpansionDialog.Show();
	}

	public void OnRecoverStamina()
	{
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		
		// スタミナが満タンならOKダイアログだけ出して終了
		if(CommonUI.UserData.Stamina >= CommonUI.UserData.MaxStamina) {
			// 拡張できませんダイアログ
			OkDialog.Open(gameObject, " AP全回復", "APは減っていないため\n回復する必要がありません。", () => {
				CommonUIMain.Instance.ShowCommonUI(true, true, true);
			});
			return;
		}
		
		// Description
		m_staminaRecoverDialog.Description = string.Format(m_staminaRecoverFormat, m_staminaRecover.Price, m_user.Crystal);
		m_staminaRecoverDialog.Show();
	}

}
