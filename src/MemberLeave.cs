/*
 * Builds a paged screen for retiring units that belong to no party. It gathers the eligible units,
 * sorts them, shows them 54 per page and lets the player toggle up to 30 of them while keeping a
 * running retire-gold total. After a yes/no confirmation it sends the chosen IDs to the server.
 * Start arms a one-shot state that Update runs. Selected IDs live in slots that survive page
 * changes, while icons and their markers are rebuilt on each redraw. A successful retire reloads
 * the user and runs initialization again.
 */
using System;
using System.Linq;
using Belrador.System.API;
using UnityEngine;

public class MemberLeave : BelradorUIMain {
	private const int UNIT_DISP_MAX = 54;
	private const int SELECT_MAX = 30;

	[SerializeField] private UIGrid m_Grid;
	[SerializeField] private UILabel m_UnitListMax;

	[SerializeField] private UILabel m_SelectNumber;
	[SerializeField] private GameObject m_SelectionObj;
	[SerializeField] private UILabel m_PageLabel;
	[SerializeField] private UILabel m_SortLabel;

	[SerializeField] private UIScrollView m_View;
	[SerializeField] private GameObject m_LeftArrow;
	[SerializeField] private GameObject m_RightArrow;

	[SerializeField] private UILabel m_SaleNumber;

	/// <summary>
	/// One-shot state hook that Update runs each frame; StateInitialize clears it so the data
	/// requests are issued only once.
	/// </summary>
	private Action m_state;

	private System.Collections.Generic.List<Unit> m_DispUnit = new System.Collections.Generic.List<Unit>();
	private System.Collections.Generic.List<Unit> m_UnitList = new System.Collections.Generic.List<Unit>();
	private int m_Page;
	private int m_PageMax;

	private int m_Select;
	/// <summary>
	/// Selected unit IDs by slot, with 0 marking a free slot; m_InstnceObj holds the marker object
	/// for the same slot index.
	/// </summary>
	private int[] m_SelectID = new int[SELECT_MAX];

	GameObject[] m_InstnceObj = new GameObject[SELECT_MAX];

	protected override void Awake() {
		base.Awake();
	}

	private void Update() {
		if (m_state != null) {
			m_state();
		}
	}

	/// <summary>
	/// コルーチン
	/// </summary>
	/// <returns></returns>
	protected override System.Collections.IEnumerator Start() {
		yield return StartCoroutine(base.Start());

		m_state = StateInitialize;
	}

	private void StateInitialize() {
		// The requests are nested, units first and then parties, so each unit can be checked
		// against party membership; a failure in either returns to the Home scene.
		DataManager.Instance.GetUnitsWithWeaponList(unitList => {
			m_UnitList.Clear();

			/// 隊に入っていない団員のみ取得する
			DataManager.Instance.GetPartyList(parties => {
				// A unit is kept only if its ID matches no member of any party (null members are
				// skipped), it is not protected, and it is not the user's reinforcement unit.
				for(int i = 0; i < unitList.Length; i++) {
					bool loop_flag = false;
					for(int j = 0; j < parties.Length; j++) {
						var members = parties[j].GetMember();
						foreach(var data in members) {
							if(data == null)continue;
							if(unitList[i].ID == data.ID) {
								loop_flag = true;
								break;
							}
						}
						if(loop_flag)break;
					}
					if(!loop_flag) {
						if(!unitList[i].IsProtected && unitList[i].ID != DataManager.Instance.User.ReinforcementUnitId) {
							m_UnitList.Add(unitList[i]);
						}
					}
				}

				m_UnitListMax.text = string.Format("{0}", m_UnitList.Count);

				m_Page = 0;
				// Last page index by integer division: 54 units give 0 (one page) and 55 give 1;
				// an empty list gives (-1)/54 = 0 because C# truncates toward zero, so the label
				// reads 1/1.
				m_PageMax = (m_UnitList.Count - 1) / UNIT_DISP_MAX;
				m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
				// The arrows are only switched on here, when there is more than one page.
				if(0 < m_PageMax) {
					m_LeftArrow.SetActive(true);
					m_RightArrow.SetActive(true);
				}

				m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);
				m_SaleNumber.text = "0";

				DispDispUnitIcon();
				CommonUIMain.Instance.ShowCommonUI();
			},
			() => CommonUIMain.GotoNextScene("Home"));
		},
		() => CommonUIMain.GotoNextScene("Home"));

		// Cleared at once, before the callbacks run, so Update does not reissue the requests on
		// the next frame.
		this.m_state = null;
	}

	/// <summary>
	/// Disp Unit Icon
	/// </summary>
	private void DispDispUnitIcon() {
		string sortField;
		string sortDir;
		// The sorted result is copied back into the same list, so page slicing and GetSaleGold
		// both work on the sorted order.
		var sortedData = CommonUIMain.SortUnitsByCurrentSetting(this.m_UnitList.ToArray(), out sortField, out sortDir);
		this.m_UnitList.Clear();
		foreach (var item in sortedData) {
			this.m_UnitList.Add(item);
		}
		m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

		DispUnitIcon(m_Page);
	}

	/// <summary>
	/// Unit Icon
	/// </summary>
	/// <param name="page">Page.</param>
	private void DispUnitIcon(int page) {
		// The old icons go first, and any selection markers parented to them are destroyed with
		// them; the IDs in m_SelectID stay.
		DestoryIcon();

		int start_idx = page * UNIT_DISP_MAX;
		// With 60 units, page 1 gives a start of 54 and an end clamped from 108 to 60, so 6 icons.
		// A start past the end leaves the grid empty and skips the total and the scroll reset.
		if(start_idx >= m_UnitList.Count) return;
		int end_idx = start_idx + UNIT_DISP_MAX;
		if(end_idx >= m_UnitList.Count) end_idx = m_UnitList.Count;
		int max_cnt = end_idx - start_idx;

		m_DispUnit.Clear();
		for(int i = start_idx; i < end_idx; i++) {
			if(i >= m_UnitList.Count) break;
			m_DispUnit.Add(m_UnitList[i]);
		}

		GameObject[] icon = UnitIcon.CreateInstance(m_DispUnit.ToArray(), null, gameObject);
		for(int i = 0; i < icon.Length; i++) {
			m_Grid.AddChild(icon[i].transform);
			icon[i].transform.localScale = Vector3.one;
			// The collider is sized to a full grid cell, so the whole cell takes touches.
			icon[i].GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0f);
			m_Grid.Reposition();
		}

		/// 保持リストの表示
		for(int i = 0; i < SELECT_MAX; i++) {
			if(m_SelectID[i] == 0) continue;
			for(int j = 0; j < icon.Length; j++) {
				if(m_SelectID[i] == icon[j].GetComponent<UnitIcon>().UnitData.ID) {
					m_InstnceObj[i] = Instantiate(m_SelectionObj) as GameObject;
					m_InstnceObj[i].SetActive(true);
					m_InstnceObj[i].transform.parent = icon[j].transform;
					m_InstnceObj[i].transform.localPosition = new Vector3(0, 0, 0);
					m_InstnceObj[i].transform.localScale = Vector3.one;
					break;
				}
			}
		}

		GetSaleGold();

		/// リストを一番上に持っていく
		m_View.UpdateScrollbars();
		m_View.SetDragAmount(0f, 0f, false);
	}

	private void DestoryIcon() {
		var icons = this.m_Grid.GetChildList();
		foreach (var icon in icons) {
			icon.parent = null;
			Destroy(icon.gameObject);
		}
	}

	/// <summary>
	/// 次のページへ
	/// </summary>
	public void OnUnitListNextPage() {
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		m_Page++;
		if(m_Page > m_PageMax) m_Page = 0;
		DispDispUnitIcon();
		m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
	}

	/// <summary>
	/// 前のページへ
	/// </summary>
	public void OnUnitListPrevPage() {
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		m_Page--;
		if(0 > m_Page) m_Page = m_PageMax;
		DispDispUnitIcon();
		m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
	}

	/// <summary>
	/// Unit Sort
	/// </summary>
	public void OpenSortDialog() {
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		CommonUIMain.OpenUnitSortWindow(gameObject, m_UnitList.ToArray(), (sortField, sortDir, sorted) => {
			m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
			m_UnitList.Clear();
			foreach (var item in sorted) {
				m_UnitList.Add(item);
			}
			m_Page = 0;
			DispUnitIcon(m_Page);
			m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
		});
	}

	/// <summary>
	/// Unit Icon Press Release
	/// </summary>
	/// <param name="obj">Object.</param>
	private void OnIconPressRelease(GameObject obj) {
		// Protected units are refused with a dialog; any other press toggles the unit's selection
		// and refreshes the count and the sale total.
		UnitIcon icon = obj.GetComponent<UnitIcon>();

		/// 保護されているキャラの売却は出来ない
		if(icon.UnitData.IsProtected) {
			CommonUIMain.Instance.HideCommonUI(true, true, true, true);
			OkDialog.Open(this.gameObject
			, "エラー", "保護されている団員は売却出来ません。", () => CommonUIMain.Instance.ShowCommonUI());
				return;
		}

		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		for(int i = 0; i < SELECT_MAX; i++) {
			// Pressing a unit that is already selected frees its slot, removes its marker, and
			// turns the lock display back on.
			if(m_SelectID[i] == icon.UnitData.ID) {
				m_SelectID[i] = 0;
				Destroy(m_InstnceObj[i]);

				m_Select--;
				m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);

				/// 売却予定額
				GetSaleGold();

				/// 排他OFF
				icon.LockButtonDisp = true;
				return;
			}
		}

		// The count is raised first and undone past the cap, so a 31st press leaves the count at
		// 30 and adds no marker.
		m_Select++;
		if(m_Select > SELECT_MAX) {
			m_Select = SELECT_MAX;
			return;
		}

		m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);
		for(int i = 0; i < SELECT_MAX; i++) {
			// The unit takes the first free slot, so after deselections the slot order no longer
			// matches the press order.
			if(m_SelectID[i] != 0) continue;

			icon.LockButtonDisp = false;
			m_SelectID[i] = icon.UnitData.ID;
			m_InstnceObj[i] = Instantiate(m_SelectionObj) as GameObject;
			m_InstnceObj[i].SetActive(true);
			m_InstnceObj[i].transform.parent = obj.transform;
			m_InstnceObj[i].transform.localPosition = new Vector3(0, 0, 0);
			m_InstnceObj[i].transform.localScale = Vector3.one;
			break;
		}

		GetSaleGold();
	}

	/// <summary>
	/// Select Clear
	/// </summary>
	public void OnSelectClear() {
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		SelectClear();
	}

	/// <summary>
	/// Select Clear
	/// </summary>
	private void SelectClear() {
		/// マスクオブジェクトが見えるよう排他を修正する
		for(int i = 0; i < SELECT_MAX; i++) {
			// Lock displays are restored through each marker's parent icon before the markers are
			// destroyed below, since GetComponentInParent needs them still attached.
			if(null == m_InstnceObj[i])continue;
			m_InstnceObj[i].GetComponentInParent<UnitIcon>().LockButtonDisp = true;
		}

		m_Select = 0;
		for(int i = 0; i < SELECT_MAX; i++) {
			m_SelectID[i] = 0;
			Destroy(m_InstnceObj[i]);
		}
		m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);

		GetSaleGold();
	}

	/// <summary>
	/// 決定
	/// </summary>
	public void OnFixPress() {
		// With nothing selected, a different sound plays and no dialog opens.
		if(m_Select == 0) {
			SoundManager.Instance.PlaySE(SoundManager.SE_16);
			return;
		}

		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		YesNoDialog.Open(this.gameObject
			, "確認", "選択した団員を退団させます。", () => OnDialogYesButton(), () => OnDialogNoButton());
	}

	/// <summary>
	/// DialogのYesボタンを押した際の通信処理
	/// </summary>
	private void OnDialogYesButton() {
		if(m_Select == 0) {
			return;
		}

		// The non-zero slots are packed into a compact array of m_Select entries; for example,
		// slots [5, 0, 9, 0, …] with m_Select 2 give [5, 9].
		int[] sendID = new int[m_Select];
		int count = 0;
		for(int i = 0; i < SELECT_MAX && count < sendID.Length; i++) {
			if(m_SelectID[i] == 0) continue;
			sendID[count++] = m_SelectID[i];
		}
		// The sale total sent is read back from its label. On success, the dialog shows the
		// server's Total_gold and then runs DialogSellEnd; a failure only restores the common UI.
		Server.Instance.UnitRetire(sendID, m_SaleNumber.text.ToInteger()
			, (res) => {
				Debug.Log(res);
				OkDialog.Open(gameObject, "退団完了", string.Format("選択した団員が退団しました。\n\nR.A.C財団から{0}ゴールドを\n支給されました。", res.Data.Total_gold),
					() => DialogSellEnd());
			}, () => {
				CommonUIMain.Instance.ShowCommonUI();
			});
	}

	/// <summary>
	/// 売却後の処理
	/// </summary>
	private void DialogSellEnd() {
		// Icons and the selection are cleared, then the user status is reloaded and
		// StateInitialize fetches the units again, so the retired units drop out of the list.
		DestoryIcon();
		SelectClear();
		/// ユーザー情報を最新の状態にする
		CommonUIMain.Instance.ReloadUserStatus(callback: (user) => {
			StateInitialize();
		}, false);
	}

	/// <summary>
	/// DialogのNoボタンを押した際の終了処理
	/// </summary>
	private void OnDialogNoButton() {
		CommonUIMain.Instance.ShowCommonUI();
	}

	/// <summary>
	/// 売却予定額計算処理
	/// </summary>
	private void GetSaleGold() {
		// Sums RetireGold over the listed units whose ID is in any slot; for example, selected
		// units worth 100 and 250 give 350.
		System.Collections.Generic.List<Unit> unitList = m_UnitList.FindAll(unit => m_SelectID.Contains(unit.ID));
		int gold = 0;
		foreach(Unit unit in unitList) {
			gold += unit.RetireGold;
		}
		m_SaleNumber.text = gold.ToString();
	}
}
