/*
 * Shows every unit the user owns as a sorted icon grid, 54 per page, with a count against the
 * user's unit limit. Start loads the units once, sets the page count and draws the first page.
 * Paging and the sort dialog redraw by rebuilding the grid icons from m_UnitList, and a loading
 * failure returns to the Home scene.
 */
using UnityEngine;

public class MemberList : BelradorUIMain {
	private const int UNIT_DISP_MAX = 54;

	[SerializeField] private UIGrid m_Grid;
	[SerializeField] private UILabel m_UnitListMax;

	[SerializeField] private UILabel m_PageLabel;
	[SerializeField] private UILabel m_SortLabel;

	[SerializeField] private UIScrollView m_View;
	[SerializeField] private GameObject m_LeftArrow;
	[SerializeField] private GameObject m_RightArrow;

	/// <summary>
	/// Kept as an array that sorting replaces as a whole.
	/// </summary>
	private Unit[] m_UnitList;
	private int m_Page;
	private int m_PageMax;

	private System.Collections.Generic.List<Unit> m_DispUnit = new System.Collections.Generic.List<Unit>();

	protected override void Awake() {
		base.Awake();
	}

	protected override System.Collections.IEnumerator Start() {
		yield return StartCoroutine(base.Start());

		DataManager.Instance.GetUnitsWithWeaponList(unitList => {
			m_UnitList = unitList;
			m_UnitListMax.text = string.Format("{0}/{1}", m_UnitList.Length, DataManager.Instance.User.MaxUnits);

			m_Page = 0;
			// Last page index: 108 units give 107/54 = 1, so the label starts at 1/2 and the
			// arrows are shown.
			m_PageMax = (m_UnitList.Length - 1) / UNIT_DISP_MAX;
			m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
			if(0 < m_PageMax) {
				m_LeftArrow.SetActive(true);
				m_RightArrow.SetActive(true);
			}

			DispDispUnitIcon();
			CommonUI.ShowCommonUI();
		},
		() => CommonUIMain.GotoNextScene("Home"));
	}

	/// <summary>
	/// Disp Unit Icon
	/// </summary>
	private void DispDispUnitIcon() {
		string sortField, sortDir;
		// The list is re-sorted by the current setting on every redraw, including each page turn.
		m_UnitList = CommonUIMain.SortUnitsByCurrentSetting(m_UnitList, out sortField, out sortDir);
		m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

		DispUnitIcon(m_Page);
	}

	/// <summary>
	/// Unit Icon
	/// </summary>
	/// <param name="page">Page.</param>
	private void DispUnitIcon(int page) {
		DestoryIcon();

		// With 100 units, page 1 gives a start of 54 and an end of 100, so 46 icons. A start past
		// the end leaves the grid empty.
		int start_idx = page * UNIT_DISP_MAX;
		if(start_idx >= m_UnitList.Length) return;
		int end_idx = start_idx + UNIT_DISP_MAX;
		if(end_idx >= m_UnitList.Length) end_idx = m_UnitList.Length;
		int max_cnt = end_idx - start_idx;

		m_DispUnit.Clear();
		for(int i = start_idx; i < end_idx; i++) {
			if(i >= m_UnitList.Length) break;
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
		// The callback swaps in the sorted array, goes back to the first page and draws it without
		// sorting again; the page count stays the same because the unit count does.
		CommonUIMain.OpenUnitSortWindow(this.gameObject, m_UnitList, (sortField, sortDir, sorted) => {
			m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
			m_UnitList = sorted;
			m_Page = 0;
			DispUnitIcon(m_Page);
			m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
		});
	}

	/// <summary>
	/// Unit Icon Press Release
	/// </summary>
	private void OnIconPressRelease() {
	}
}
