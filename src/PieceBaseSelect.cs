/*
 * Lists the player's units in pages of 54 icons and lets one be picked as the base for piece
 * enhancement. Start schedules StateInitialize, which fetches the units and, in the reply, sets up
 * paging, draws the first page and calls the callback stored by StartActive. Paging and sorting
 * both rebuild the grid from m_UnitList through DispUnitIcon. Picking an icon stores the unit on
 * the shared PieceStrange and switches to the piece selection panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PieceBaseSelect : MonoBehaviour {

    private const int UNIT_DISP_MAX = 54;
    [SerializeField] PieceStrange m_PieceStrange;
	[SerializeField] UIGrid m_Grid;
	[SerializeField] UILabel m_UnitListMax;
	[SerializeField] GameObject m_PieceSelect;
	[SerializeField] UILabel m_PageLabel;
	[SerializeField] UILabel m_SortLabel;
	[SerializeField] GameObject m_LeftArrow;
	[SerializeField] GameObject m_RightArrow;
	[SerializeField] UIScrollView m_View;
	Unit[] m_UnitList;
	List<Unit> m_DispUnit = new List<Unit>();
	int m_currentSortField;
	int m_currentSortDir;
	int m_Page = 0;
	int m_PageMax = 0;
	/// <summary>
	/// Called every frame from Update while non-null; StateInitialize sets it to null right after
	/// issuing its request, so the fetch is sent once rather than every frame.
	/// </summary>
	System.Action m_state;
	System.Action m_InitState;

	private TutorialPhaseController m_tutorialPhaseCtl;
	private bool m_init = false;

	public void StartActive(System.Action callback) {
		gameObject.SetActive(true);
		m_InitState = callback;
	}
	// Use this for initialization
	void Start () {
		m_state = StateInitialize;
		TutorialPhaseController.GetInstanceAsync(this, (ctl) => {
			m_tutorialPhaseCtl = ctl;
			m_init = true;
		});
	}
	
	// Update is called once per frame
	void Update () {
		// 状態遷移
		if (m_state != null) {
			m_state();
		}
	}

	private void StateInitialize()
	{
        DataManager.Instance.GetUnitsWithWeaponList(
        (unitList) => {
            m_UnitList = unitList;

            m_UnitListMax.text = string.Format("{0}/{1}", m_UnitList.Length, DataManager.Instance.User.MaxUnits);
            // キャラ表示
            m_Page = 0;
            // Last zero-based page index: 54 units give 0 (one page) and 55 give 1 (two pages); an
            // empty list gives (-1)/54, which truncates to 0.
            m_PageMax = (m_UnitList.Length-1) / UNIT_DISP_MAX;
            m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
            
            // The arrows are only switched on here, for lists longer than one page.
            if (0 < m_PageMax) {
                m_LeftArrow.SetActive(true);
                m_RightArrow.SetActive(true);
            }
        
            DispDispUnitIcon();
            if (m_InitState != null) {
                m_InitState();
            }
        },
        () => {
            CommonUIMain.GotoNextScene("Home");
        });

        // Cleared right after the request is issued, not inside its callback, so later frames do
        // not send it again.
        m_state = null;
	}

    private void DispDispUnitIcon() {
        String sortField;
        String sortDir;
        this.m_UnitList = CommonUIMain.SortUnitsByCurrentSetting(m_UnitList, out sortField, out sortDir);
        m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
        // キャラ表示
        DispUnitIcon(m_Page);
    }
	private void DispUnitIcon(int page)
	{
		DestoryIcon();
		
		// Index of the page's first unit, e.g. page 2 starts at 108; a start past the end leaves
		// the grid empty because the old icons are already destroyed.
		int index = page*UNIT_DISP_MAX;
        if( index >= m_UnitList.Length )
            return;
        int last = index + UNIT_DISP_MAX;
        if( last >= m_UnitList.Length )
            last = m_UnitList.Length;
        
        m_DispUnit.Clear();
        for(int i = index; i < last; ++i)
        {
            if( i >= this.m_UnitList.Length)
                break;
            m_DispUnit.Add(this.m_UnitList[i]);
        }
        GameObject[] icon = UnitIcon.CreateInstance( m_DispUnit.ToArray(), null, this.gameObject);
        
        foreach(var ico in icon)
        {
            m_Grid.AddChild(ico.transform);
            ico.transform.localScale = Vector3.one;
            // Sizing the collider to one grid cell makes each icon's touch area fill its cell.
            ico.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth,m_Grid.cellHeight,0);

            m_Grid.Reposition();
        }

        m_View.UpdateScrollbars();
        m_View.SetDragAmount(0,0,false);
	}

	private void DestoryIcon()
	{
		foreach(var trans in m_Grid.GetChildList()) {
            // Destroy only takes effect at the end of the frame, so detaching first keeps the old
            // icons out of the grid's child list when the new ones are added and repositioned.
            trans.parent = null;
            UnityEngine.Object.Destroy( trans.gameObject );
		}
	}

	public void OnUnitListNextPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
		++m_Page;
		// Paging wraps: next from the last page goes to the first, and previous from the first
		// goes to the last.
		if (m_Page > m_PageMax) {
			m_Page = 0;
		}
		DispDispUnitIcon();
		m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
	}
	public void OnUnitListPrevPage()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
		--m_Page;
		if (0 > m_Page) {
			m_Page = m_PageMax;
		}
		DispDispUnitIcon();
		m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
	}

	private void OnIconPressRelease(GameObject obj)
	{
		if (!m_init) {
			// 準備が済んでいなかったら何も出来ないようにしちゃう
			return;
		}

		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
		// 押したキャラクターのユニットIDを取得
		UnitIcon icon = obj.GetComponent<UnitIcon>();

		// Units already at maximum level are refused with a dialog, and the common UI hidden for
		// it is shown again when the dialog closes.
		if (icon.UnitData.Level >= icon.UnitData.LevelMax)
		{
			CommonUIMain.Instance.HideCommonUI( true, true, true, true );
			OkDialog.Open(this.gameObject, "かけら強化", "レベルが上限のキャラクターには\nかけら強化は出来ません。",
				() =>{
					CommonUIMain.Instance.ShowCommonUI( true, true, true, false );
				}
				);
			return;
		}

		m_PieceStrange.BaseUnit = icon.UnitData;
		// The first callback clears this grid and initializes the piece panel, the second resets
		// that panel, and the third fetches the unit list again.
		CommonUIMain.GotoNextPanel(
			this.gameObject,
			m_PieceSelect,
			() =>
			{
				DestoryIcon();
				m_PieceSelect.GetComponent<PieceSelect>().StateInitialize();
			},
			() =>
			{
				m_PieceSelect.GetComponent<PieceSelect>().ReturnBaseSelect();
			},
			()=>
			{
				// リロード
				StateInitialize();
			}
		);

		if (m_tutorialPhaseCtl.IsShown) {
			// ここでのタッチはカウントしない
			m_tutorialPhaseCtl.ShowNextStep(false);
		}

	}

	public void OpenSortDialog()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
		CommonUIMain.OpenUnitSortWindow(this.gameObject, m_UnitList, delegate(string sortField, string sortDir, Unit[] sorted) {
			m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
			this.m_UnitList = sorted;

			// Sorting keeps the unit count, so m_PageMax stays valid and only the page resets to
			// the first.
			m_Page = 0;
			DispUnitIcon(m_Page);
			m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
		});
	}
}
