/*
 * Controls the present and message box list. A small state machine, stepped by Update every frame,
 * fetches the box list, then the unit count, then the weapon count. Each step clears the state
 * before sending its request, so that request goes out once. A CommonListController pages the list
 * and calls ShowItemList to build the rows of a page. Tapping a row opens a dialog to receive or
 * delete that box, and a receive switches the state to a user reload that loops back to the list
 * fetch. Bulk receive and bulk delete act on the whole list and advance the base class's tutorial
 * controller at set points.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Belrador.System.API;

/// <summary>
/// メッセージボックスの
/// コントローラー
/// </summary>
public class MessageBoxMain : BelradorUIMain
{
	[SerializeField] UIRect m_window = null;
	[SerializeField] GameObject m_itemPrefab = null;
	[SerializeField] UILabel m_pageLabel = null;
	[SerializeField] UIButton m_prevButton = null;
	[SerializeField] UIButton m_nextButton = null;
	[SerializeField] UIScrollView m_scrollView = null;
	[SerializeField] UIGrid m_grid = null;
	[SerializeField] UIButton m_bulkhReceiveButton = null;	// チュートリアル用 一括受取ボタン
	/// <summary>
	/// Rows per page handed to the list controller in Awake.
	/// </summary>
	[SerializeField] int m_itemsPerPage = 6;

	/// <summary>
	/// シーン名
	/// </summary>
	public static readonly string SceneName = "MessageBoxList";

	/// <summary>
	/// リスト管理コントローラー
	/// </summary>
	CommonListController<MessageBoxItem> m_listController;

	/// <summary>
	/// 保持ユニット数
	/// </summary>
	private int m_unitCount;

	/// <summary>
	/// 保持武器数
	/// </summary>
	private int m_weaponCount;

	/// <summary>
	/// 処理を中断する場合はnullにする
	/// </summary>
	System.Action m_currentState = null;
	
	/// <summary>
	/// 初期化
	/// </summary>
	override protected void Awake()
	{
		base.Awake();

		// Built in Awake so it already exists when Start runs and when OnDisable detaches its
		// handlers.
		m_listController = new CommonListController<MessageBoxItem>(m_prevButton, m_nextButton, m_grid, m_itemsPerPage);
		m_listController.SwipeAreaRect = m_window;
	}

	/// <summary>
	/// BelradorUIのStartをオーバーライド
	/// </summary>
	override protected IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());

		// Registers the bulk receive button with the tutorial controller; the override is dropped
		// later by passing null once the tutorial phase advances.
		m_tutorialPhaseCtrl.OverrideEvent<MessageBoxMain>(this, m_bulkhReceiveButton);

		// Arms the state machine; the first fetch is sent on the next Update.
		m_currentState = State_GetMessageBoxItems;
	}

	/// <summary>
	/// 処理
	/// </summary>
	void Update()
	{
		if (m_currentState != null) m_currentState();
	}

	/// <summary>
	/// 無効化時
	/// </summary>
	void OnDisable()
	{
		m_listController.DetachEventHandler();
	}

	#region State
	/// <summary>
	/// 一覧取得
	/// </summary>
	void State_GetMessageBoxItems()
	{
		// Cleared before the request so later frames do not send it again while the reply is
		// pending; the error callback is null, so on failure no next state is set and the chain
		// stops here.
		m_currentState = null;

		Server.Instance.PresentBoxesList(
			(PresentBoxesListResponse res) =>
			{
				// 未取得ボックスがない
				if (res.Data.Where(box => !box.IsReceived).Count() == 0)
				{
					// チュートリアル攻略中 かつ チュートリアルフェーズが 21 ならば 次のフェーズへ
					if (m_tutorialPhaseCtrl.IsShown && (int)TutorialProgress.CurrentPhaseNo == 21)
					{
						// With no unreceived boxes left and the tutorial at phase 21, the tutorial
						// moves on and the button override is dropped.
						m_tutorialPhaseCtrl.ShowNextPhase(null, false, true);

						m_tutorialPhaseCtrl.OverrideEvent<MessageBoxMain>(this, null);
					}
				}

				// Replaces the paged source list; ShowItemList is passed as the callback that
				// draws a page.
				m_listController.Initialize(res.Data, ShowItemList);

				// 次の処理へ
				m_currentState = State_GetUnitCount;
			},
			null
		);
	}

	/// <summary>
	/// ユニット数の取得
	/// </summary>
	void State_GetUnitCount()
	{
		m_currentState = null;
		
		Server.Instance.UnitList(
			(UnitListResponse res) =>
			{
				// Stored for the unit capacity check in OnReceive.
				m_unitCount = res.Data.UnitList.Length;
				
				// 次の処理へ
				m_currentState = State_GetWeaponCount;
			},
			null
		);
	}
	
	/// <summary>
	/// 武器数の取得
	/// </summary>
	void State_GetWeaponCount()
	{
		// Last state of the chain: its callback only stores the count and sets no next state, so
		// the machine idles until a receive sets State_ReloadUserInfo.
		m_currentState = null;
		
		DataManager.Instance.GetWeaponList(
			(Weapon[] res) =>
			{
				m_weaponCount = res.Length;
			}
		);
	}

	/// <summary>
	/// プレイヤー情報の再取得
	/// </summary>
	void State_ReloadUserInfo()
	{
		// After the user status reload the list and both counts are fetched again, so a received
		// box comes back greyed out.
		m_currentState = null;

		CommonUIMain.Instance.ReloadUserStatus(
			(User user) =>
			{
				// 次の処理へ
				m_currentState = State_GetMessageBoxItems;
			},
			false
		);
	}
	#endregion

	/// <summary>
	/// リストを見せる
	/// </summary>
	/// <param name="page"></param>
	/// <param name="pageItems"></param>
	IEnumerator ShowItemList(int page, MessageBoxItem[] pageItems)
	{
		// The grid is cleared and one frame is yielded before rows are built, and another after
		// each row, so a page is built over several frames.
		GameObjectUtil.ClearGrid(m_grid);
		
		yield return null;
		
		foreach (MessageBoxItem item in pageItems)
		{
			// Row作成
			var instance = Instantiate(m_itemPrefab) as GameObject;
			
			m_grid.AddChild(instance.transform);
			
			instance.transform.localScale = Vector3.one;
			
			ItemFrameController row = instance.GetComponent<ItemFrameController>();
			
			// Row設定
			row.Item = item;
			
			// BoxType 2 gets the message frame; any other type gets the item frame.
			if (item.BoxType == 2)
			{
				row.FrameType = ItemFrameController.FrameTypeEnum.MessageBox;
			}
			else
			{
				row.FrameType = ItemFrameController.FrameTypeEnum.ItemBox;
			}
			
			// Received boxes show 開く and are greyed out; unreceived ones show 受取.
			if (item.IsReceived)
			{
				row.SubmitButtonText = "開く";
			}
			else
			{
				row.SubmitButtonText = "受取";
			}
			
			row.OnSubmit = OnReceive;
			
			row.IsGrayout = item.IsReceived;

			yield return null;
		}
		
		// Reposition
		m_grid.Reposition();
		// ページリセット
		m_scrollView.ResetPosition();
		
		// ページ表示更新
		m_pageLabel.text = string.Format("{0}/{1}", page, m_listController.LastPage);
	}
	
	/// <summary>
	/// 受け取り
	/// </summary>
	/// <param name="itemFrame"></param>
	void OnReceive(ItemFrameController itemFrame)
	{
		IListItem item = itemFrame.Item;
		
		Debug.Log("receive : " + item);
		
		// The row item is cast to MessageBoxItem and used without a null check, so only rows
		// holding a MessageBoxItem can reach this handler safely.
		MessageBoxItem boxItem = item as MessageBoxItem;
		
		// 未受取(開封でない)なら
		if (!boxItem.IsReceived)
		{
			// Capacity checks apply only to unreceived boxes. A RewardType 7 box is refused once
			// the unit count from State_GetUnitCount reaches MaxUnits, and a RewardType 4 box is
			// checked the same way against MaxWeapons. For example, MaxUnits 50 with 50 units
			// stops the receive with a notice dialog.
			if (boxItem.RewardType == 7 && CommonUIMain.Instance.UserData.MaxUnits <= m_unitCount)
			{
				CommonUIMain.Instance.HideCommonUI(true, true, true, true);
				OkDialog.Open(gameObject, "ユニット枠がいっぱいです", "ユニット枠がいっぱいです",
					() =>
					{
						CommonUIMain.Instance.ShowCommonUI();
					}
				);
				return;
			}
			
			if (boxItem.RewardType == 4 && CommonUIMain.Instance.UserData.MaxWeapons <= m_weaponCount)
			{
				CommonUIMain.Instance.HideCommonUI(true, true, true, true);
				OkDialog.Open(gameObject, "武器枠がいっぱいです", "武器枠がいっぱいです",
					() =>
					{
						CommonUIMain.Instance.ShowCommonUI();
					}
				);
				return;
			}
		}
		
		string message = null;
		
		// BoxType 1 shows the body plus the reward name, number and denomination, and BoxType 2
		// shows only the body; any other type throws NotSupportedException before a dialog opens.
		switch (boxItem.BoxType)
		{
			// プレゼントBOX(アイテム付き)
			case 1:	// 初回報酬, 日更新報酬, 累積出席報酬, プレゼント, ログインボーナス			
				message = string.Format("{0}\n\n{1} {2} {3}", boxItem.Body, boxItem.RewardName, boxItem.RewardNum, boxItem.Denomination);
				break;
			
			// 一般BOX(メッセージのみ)
			case 2:	// お知らせ
				message = boxItem.Body;
				break;
			
			// default
			default:
				throw new NotSupportedException();
		}
		
		// 開封なら
		if (boxItem.IsReceived)
		{
			CommonUIMain.Instance.HideCommonUI(true, true, true, true);
			YesNoDialog.Open(
				gameObject,
				boxItem.Title,
				message,
				"削除",
				"閉じる",
				() => // yes
				{
					// On success the deleted id is filtered out of the local source list and the
					// list is rebuilt without a new fetch.
					Server.Instance.PresentBoxesRemove(
						boxItem.Id,
						(PresentBoxesRemoveResponse res) =>
						{
							// 削除したIDを元にリストの再設定
							MessageBoxItem[] filteredList = Array.FindAll(m_listController.SourceList, m => m.Id != boxItem.Id);
							m_listController.Initialize(filteredList, ShowItemList);
							
							CommonUIMain.Instance.ShowCommonUI();
						},
						() =>
						{
							CommonUIMain.Instance.ShowCommonUI();
						}
					);
				},
				() => // no
				{
					CommonUIMain.Instance.ShowCommonUI();
				}
			);
		}
		// 未受取なら
		else
		{
			CommonUIMain.Instance.HideCommonUI(true, true, true, true);
			YesNoDialog.Open(
				gameObject,
				boxItem.Title,
				message,
				"受け取る",
				"閉じる",
				() => // yes
				{
					Server.Instance.PresentBoxesReceive(
						boxItem.Id,
						(PresentBoxesReceiveResponse res) =>
						{
							// A receive changes the user's data, so the state machine reloads the
							// user status and then the whole list.
							m_currentState = State_ReloadUserInfo;
							CommonUIMain.Instance.ShowCommonUI();
						},
						() =>
						{
							CommonUIMain.Instance.ShowCommonUI();
						}
					);
				},
				() => // no
				{
					CommonUIMain.Instance.ShowCommonUI();
				}
			);
		}
	}
	
	/// <summary>
	/// 一括受取
	/// </summary>
	public void OnBulkReceive()
	{
		Debug.Log("bulk receive");
		
		// count is capped at 10 to match the dialog text, but only its zero check is used; for
		// example, 15 unreceived boxes give 10, and 0 gives the no-messages dialog.
		int itemsCount = m_listController.SourceList.Count((item) => !item.IsReceived);
		int count = Math.Min(10, itemsCount);
		
		if (count == 0)
		{
			CommonUIMain.Instance.HideCommonUI(true, true, true, true);
			OkDialog.Open(gameObject, "プレゼントの受取", "受け取り可能なメッセージがありません。", () => { CommonUIMain.Instance.ShowCommonUI(); } );
			return;
		}
		
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		
		YesNoDialog.Open(
			gameObject, "メッセージの一括受け取り", "メッセージをまとめて受け取ります。\nよろしいですか？\n\n※一度に受け取れる件数は最大１０件です",
			() =>
			{
				// チュートリアル攻略中なら 現在のステップを非表示
				if (m_tutorialPhaseCtrl.IsShown) m_tutorialPhaseCtrl.HideCurrentStep();

				// The server picks which boxes to take, starting from the latest; the reply lists
				// the boxes received.
				Server.Instance.PresentBoxesBulkReceiveFromLatest(
					(PresentBoxesBulkReceiveFromLatestResponse res) =>
					{
						int receivedCount = res.Data.Length;
						// An empty reply after a non-empty local check is reported to the user as
						// a full unit or weapon capacity.
						if (receivedCount == 0)
						{
							OkDialog.Open(gameObject, "プレゼントの受取", "ユニット枠または武器枠がいっぱいのため受け取れませんでした。", () => { CommonUIMain.Instance.ShowCommonUI(); } );
						}
						else
						{
							// チュートリアル攻略中なら 次のフェーズへ
							if (m_tutorialPhaseCtrl.IsShown)
							{
								m_tutorialPhaseCtrl.ShowNextPhase(null, false, false);
								m_tutorialPhaseCtrl.OverrideEvent<MessageBoxMain>(this, null);
							}

							OkDialog.Open(
								gameObject, "プレゼントの受取", string.Format("プレゼントを{0}件受け取りました。", receivedCount),
								() =>
								{
									// The reload is armed only when the result dialog is closed.
									m_currentState = State_ReloadUserInfo;

									// チュートリアル攻略中なら 次のステップへ
									if (m_tutorialPhaseCtrl.IsShown) m_tutorialPhaseCtrl.ShowNextStep();

									CommonUIMain.Instance.ShowCommonUI();
								}
							);
						}
					},
					() =>
					{
						CommonUIMain.Instance.ShowCommonUI();
					}
				);
			},
			() =>
			{
				CommonUIMain.Instance.ShowCommonUI();
			}
		);
	}
	
	/// <summary>
	/// 一括削除
	/// </summary>
	public void OnBulkDelete()
	{
		Debug.Log("bulk delete");
		
		// Only received boxes count as deletable for the empty check; the server call itself is
		// sent without ids.
		MessageBoxItem[] receivedItems = Array.FindAll(m_listController.SourceList, m => m.IsReceived);
		
		if (receivedItems.Length == 0)
		{
			CommonUIMain.Instance.HideCommonUI(true, true, true, true);
			OkDialog.Open(gameObject, "メッセージの削除", "削除可能なメッセージがありません。", () => { CommonUIMain.Instance.ShowCommonUI(); } );
			return;
		}
		
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		YesNoDialog.Open(
			gameObject, "メッセージの削除", "メッセージをまとめて削除します。\nよろしいですか？",
			() =>
			{
				Server.Instance.PresentBoxesRemoveAll(
					(PresentBoxesRemoveAllResponse res) =>
					{
						int[] removedIds = res.Data.Ids;
						
						OkDialog.Open(gameObject, "メッセージの削除", string.Format("メッセージを{0}件削除しました。", removedIds.Length),
							() =>
							{
								// 削除したIDを元にリストの再設定
								var filteredList = Array.FindAll(m_listController.SourceList, m => !Array.Exists(removedIds, id => id == m.Id));
								
								// The ids the server reports as removed are filtered out of the
								// local list; for example, ids 1, 2 and 3 with 1 and 3 removed
								// leave only 2.
								m_listController.Initialize(filteredList, ShowItemList);
								
								CommonUIMain.Instance.ShowCommonUI();
							}
						);
					},
					() =>
					{
						CommonUIMain.Instance.ShowCommonUI();
					}
				);
			},
			() =>
			{
				CommonUIMain.Instance.ShowCommonUI();
			}
		);
	}
}
