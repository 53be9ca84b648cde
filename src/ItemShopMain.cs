/*
 * Shows a paged list of shop items for the current princess and handles buying them. Update runs
 * whichever method m_currentState holds, once per frame. Start sets the user-info step, which
 * polls until user and princess data exist and then fetches the storehouse; that callback switches
 * to the shop-list step. The shop-list step fetches the list, marks items the user already owns as
 * sold out, and hands the rest to the list controller with ShowItemList as the page renderer.
 * OnPurchase is attached to each row; it checks the sale and discount deadlines against the time
 * the list was fetched, then the user's crystals, before opening the purchase dialog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belrador.System.API;

public class ItemShopMain : BelradorUIMain
{
	[SerializeField]
	private UIRect m_window = null;
	[SerializeField]
	private GameObject m_itemPrefab = null;

	[SerializeField]
	private UILabel m_pageLabel = null;

	[SerializeField]
	private UIButton m_prevButton = null;

	[SerializeField]
	private UIButton m_nextButton = null;

	[SerializeField]
	private UIScrollView m_scrollView = null;

	[SerializeField]
	private UIGrid m_grid = null;

	[SerializeField]
	private YesNoDialog m_purchaseDialog = null;

	[SerializeField]
	private int m_itemsPerPage = 6;

	private CommonListController<ShopItem> m_listController;
	private string m_purchaseDialogFormat;
	/// <summary>
	/// The step that Update runs each frame. Null means nothing runs, which is how a step waits for
	/// an async callback without sending its request again on later frames.
	/// </summary>
	private Action m_currentState;
	/// <summary>
	/// Server time when the shop list arrived. OnPurchase treats a deadline that fell between this
	/// time and now as a sign the list is stale.
	/// </summary>
	private DateTime m_listDateTime;
	private User m_user;
	private PrincessesStorehouseResponse.PrincessItemInfo[] m_ownedItems;

	protected override void Awake()
	{
		base.Awake();
		// The dialog's original Description is kept as a format template, so each purchase formats
		// from it rather than from the previous item's text.
		m_purchaseDialogFormat = m_purchaseDialog.Description;
		m_listController = new CommonListController<ShopItem>(m_prevButton, m_nextButton, m_grid, m_itemsPerPage);
		m_listController.SwipeAreaRect = m_window;
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());
		m_currentState = State_LoadUserInfo;
	}

	private void Update()
	{
		if (m_currentState != null)
		{
			m_currentState();
		}
	}

	private void OnDisable()
	{
		m_listController.DetachEventHandler();
	}

	private void State_LoadUserInfo()
	{
		if (CommonUI.UserData == null)
		{
			return;
		}
		if (CommonUI.UserData.Princess == null)
		{
			return;
		}
		m_user = CommonUI.UserData;
		// Cleared before the async storehouse request so that Update does not send it again on
		// later frames; the callback then sets the next step.
		m_currentState = null;
		DataManager.Instance.GetPrincessStorehouse(delegate (PrincessesStorehouseResponse.PrincessItemInfo[] items)
		{
			m_ownedItems = items;
			m_currentState = State_LoadShopItems;
		});
	}

	private void State_LoadShopItems()
	{
		string princessCode = CommonUI.UserData.Princess.MstPrincessCode;
		Server.Instance.ShopsList(delegate (ShopsListResponse res)
		{
			m_listDateTime = ServerDate.Now;
			var items = res.Data.FilterItems().FilterByPrincess(princessCode).OrderBySortOrder();
			// Any item whose item code matches an owned storehouse item is flagged sold out. An
			// empty storehouse flags none.
			foreach (var shopItem in items.Where(shopItem => m_ownedItems.Any(owned => owned.MstItemCode == shopItem.MstItemCode)))
			{
				shopItem.SoldOut = true;
			}
			m_listController.Initialize(items, ShowItemList);
			CommonUIMain.Instance.ShowCommonUI();
		},
		delegate
		{
			CommonUIMain.GotoNextScene("Home");
		});
		// Cleared right after sending, so the list request goes out once. The success callback
		// sets no new step; the deadline dialogs in OnPurchase set this step again to reload the
		// list.
		m_currentState = null;
	}

	IEnumerator ShowItemList(int page, ShopItem[] pageItems)
	{
		GameObjectUtil.ClearGrid(m_grid);
		// One frame passes after the grid is cleared before new rows are added, and each row below
		// also yields a frame, so a page builds over several frames.
		yield return null;
		foreach (var item in pageItems)
		{
			GameObject instance = Instantiate(m_itemPrefab) as GameObject;
			m_grid.AddChild(instance.transform);
			instance.transform.localScale = Vector3.one;

			ItemFrameController row = instance.GetComponent<ItemFrameController>();
			row.Item = item;
			row.FrameType = ItemFrameController.FrameTypeEnum.ItemShop;
			row.OnSubmit = OnPurchase;
			yield return null;
		}
		m_grid.Reposition();
		m_scrollView.ResetPosition();
		// For example, page 2 of a five-page list shows "2/5".
		m_pageLabel.text = string.Format("{0}/{1}", page, m_listController.LastPage);
	}

	private void OnPurchase(ItemFrameController itemFrame)
	{
		ShopItem shopItem = itemFrame.Item as ShopItem;
		DateTime now = ServerDate.Now;
		// A deadline counts as passed only if it was still ahead when the list was fetched and is
		// now at or behind server time. With a list fetched at 10:00, a sale end of 10:05 and a
		// tap at 10:06 trigger the reload, but a sale end of 09:00 does not.
		if (m_listDateTime < shopItem.SaleEndDate && shopItem.SaleEndDate <= now)
		{
			CommonUIMain.Instance.HideCommonUI(true, true, true, true);
			OkDialog.Open(gameObject, "アイテム購入", "選択したアイテムの販売期限が過ぎています。\n一覧を再度読み込みます。",
				delegate
				{
					CommonUIMain.Instance.ShowCommonUI();
					m_currentState = State_LoadShopItems;
				});
			return;
		}
		if (m_listDateTime < shopItem.DiscountSaleEndDate && shopItem.DiscountSaleEndDate <= now)
		{
			CommonUIMain.Instance.HideCommonUI(true, true, true, true);
			OkDialog.Open(gameObject, "アイテム購入", "選択したアイテムの割引期限が過ぎています。\n一覧を再度読み込みます。",
				delegate
				{
					CommonUIMain.Instance.ShowCommonUI();
					m_currentState = State_LoadShopItems;
				});
			return;
		}

		// Compares against the user captured at load. Choosing Yes goes to the crystal shop with a
		// callback that, if it receives an ItemShopMain, runs OnPurchase again for the same row.
		if (m_user.Crystal < shopItem.Price)
		{
			CommonUIMain.Instance.HideCommonUI(true, true, true, true);
			YesNoDialog.Open(gameObject, "クリスタル不足", "クリスタルが足りません。\nクリスタルを購入しますか？",
				delegate
				{
					CommonUIMain.Instance.ShowCommonUI();
					CommonUIMain.GotoNextScene("Crystalshop",
					false,
					null,
					delegate (BelradorUIMain self)
					{
						ItemShopMain itemShopMain = self as ItemShopMain;
						if (itemShopMain == null)
						{
							return;
						}
						itemShopMain.OnPurchase(itemFrame);
					});
				},
				delegate
				{
					CommonUIMain.Instance.ShowCommonUI();
				});
			return;
		}

		m_purchaseDialog.Description = string.Format(m_purchaseDialogFormat, shopItem.Name);
		// The Yes and No handlers are set again on every call so that they capture this row's item
		// and frame.
		m_purchaseDialog.SetYesClicked(
			delegate
			{
				Server.Instance.ShopsPurchase(shopItem.Code,
				delegate (ShopsPurchaseResponse res)
				{
					Debug.Log("*** 購入完了: " + shopItem.Code);
					CommonUI.ReloadUserStatus(delegate (User user)
					{
						// After the purchase and the user status reload, the row's item is flagged
						// sold out and written back through the frame's Item property.
						var item = itemFrame.Item as ShopItem;
						item.SoldOut = true;
						itemFrame.Item = item;
						CommonUIMain.Instance.ShowCommonUI();
					});
				});
			}
		);
		m_purchaseDialog.SetNoClicked(
			delegate
			{
				CommonUIMain.Instance.ShowCommonUI();
			}
		);
		m_purchaseDialog.Show();
	}
}
