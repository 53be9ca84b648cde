/*
 * Shows the player's units on the equip screen as a paged grid of icons, 30 to a page, and passes
 * whichever unit is chosen to EquipMain. SetUnitList stores the array and works out the page
 * count. SortDispUnitIcon then re-sorts by the shared sort setting, and DispUnitIcon rebuilds the
 * icons for m_Page. Page turns and the sort dialog clear EquipMain.UnitData first, so the redraw
 * selects the first icon on the page. ChangeUnitList keeps the current unit, so its icon is found
 * again by ID. One highlight object is moved under the chosen icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipMemberSelect : MonoBehaviour
{

    [SerializeField]
    EquipMain m_EquipMain;
    [SerializeField]
    UIGrid m_Grid;
    [SerializeField]
    UILabel m_UnitListMax;
    [SerializeField]
    UILabel m_PageLabel;
    [SerializeField]
    UILabel m_SortLabel;
    [SerializeField]
    UIScrollView m_View;
    [SerializeField]
    GameObject m_SelectObj;
    [SerializeField]
    GameObject m_LeftArrow;
    [SerializeField]
    GameObject m_RightArrow;
	[SerializeField]
	GameObject m_PartyLabel;

    /// <summary>
    /// Page size, used both to derive m_PageMax and to slice the window shown by DispUnitIcon.
    /// </summary>
    private const int UNIT_DISP_MAX = 30;

    /// <summary>
    /// Full list in its current sort order; sorting replaces the whole array, so page slices always
    /// follow the latest order. EquipWeaponSelect reads it through UnitList.
    /// </summary>
    private Unit[] m_UnitList;
    public Unit[] UnitList { get { return m_UnitList; } }

    private List<Unit> m_DispUnit = new List<Unit>();

    /// <summary>
    /// Zero-based current page; m_PageMax is the last valid index, not the page count.
    /// </summary>
    private int m_Page = 0;
    private int m_PageMax = 0;

    /// <summary>
    /// Update invokes this callback each frame only while it is non-null.
    /// </summary>
    System.Action m_state = null;

    /// <summary>
    /// Highlight instance shown on the selected icon; null makes SelectObject create a new one.
    /// </summary>
    private GameObject m_InsSelectObj = null;

	/// <summary>
	/// Filled asynchronously by GetPartyList and set to null when that request fails.
	/// </summary>
	private Party[] m_Party = null;

    // Use this for initialization
    void Start()
    {
        m_state = null;
    }

    // Update is called once per frame
    void Update()
    {
        if ( null != m_state ) m_state();
    }

    public void SetUnitList( Unit[] unitlist )
    {
        m_UnitList = unitlist;
        // Shows owned count over the user's unit capacity, e.g. "45/100".
        m_UnitListMax.text = string.Format( "{0}/{1}", m_UnitList.Length, DataManager.Instance.User.MaxUnits );

        m_Page = 0;
        // Integer division gives the last page index: 61 units give 60/30 = 2 (pages 1..3), and 30
        // units give 29/30 = 0 (one page). An empty list gives -1/30, which C# truncates to 0.
        m_PageMax = ( m_UnitList.Length - 1 ) / UNIT_DISP_MAX;
        m_PageLabel.text = string.Format( "{0}/{1}", m_Page + 1, m_PageMax + 1 );

        // Arrows are only switched on here, and only when there is more than one page.
        if ( 0 < m_PageMax )
        {
            m_LeftArrow.SetActive(true);
            m_RightArrow.SetActive(true);
        }

		// Both callbacks only store the result; nothing here waits for them, so sorting and
		// drawing go on at once.
		DataManager.Instance.GetPartyList( ( parties ) =>
		{
			m_Party = parties;
		}, () =>
		{
			m_Party = null;
		});

        SortDispUnitIcon();
    }
    /// <summary>変更したユニットを差し替え、ソートして再描画する</summary>
    public void ChangeUnitList( Unit unit )
    {

        // Replaces only the first unit whose ID matches; with no match the list is unchanged but
        // still re-sorted and redrawn.
        for ( int cnt = 0; cnt < m_UnitList.Length; cnt++ )
        {
            if ( m_UnitList[cnt].ID == unit.ID )
            {
                m_UnitList[cnt] = unit;
                break;
            }
        }

        SortDispUnitIcon();
    }

    private void SortDispUnitIcon() {
		string sortField, sortDir;
		// The sort returns a new array that replaces m_UnitList; the out values supply the text
		// for the sort label.
		m_UnitList = CommonUIMain.SortUnitsByCurrentSetting( m_UnitList, out sortField, out sortDir );
		m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

		// Redraws the current page rather than page 0, so an edit keeps the player on the same
		// page.
		DispUnitIcon( m_Page );
	}

    /// <summary>指定したpageのキャラを再描画する</summary>
    private void DispUnitIcon( int page )
    {
        // Old icons are removed first, so a page past the end of the list leaves the grid empty.
        DestoryIcon();

        int begin_no = page * UNIT_DISP_MAX;
        if ( begin_no >= m_UnitList.Length ) return;

        // The end index is clamped to the list length: with 61 units, page 2 starts at 60 and ends
        // at min(90, 61) = 61, showing one icon.
        int end_no = begin_no + UNIT_DISP_MAX;
        // ページで表示する数がリストの数より大きかったら
        if ( end_no >= m_UnitList.Length ) end_no = m_UnitList.Length;

        m_DispUnit.Clear();

        for ( int cnt = begin_no; cnt < end_no; ++cnt )
        {
            if ( cnt >= m_UnitList.Length )
            {
                break;
            }

            m_DispUnit.Add( m_UnitList[cnt] );
        }

        // Builds one icon per unit in the page slice, parented to this object before the grid
        // takes them over.
        GameObject[] obj = UnitIcon.CreateInstance(m_DispUnit.ToArray(), null, this.gameObject);

        // 表示オブジェクトをここで作る

        foreach (GameObject o in obj)
        {
            // 始点をuigridに合わせるために
            m_Grid.AddChild(o.transform);
            o.transform.localScale = Vector3.one;
            // Sizes the collider to a full grid cell so the whole cell responds to touch.
            o.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0);
            m_Grid.Reposition();
        }
        m_View.UpdateScrollbars();
        // Resets the scroll view to its start so a new page is not shown part-way scrolled.
        m_View.SetDragAmount(0, 0, false);

        // With no unit chosen, the first icon is selected and sent to EquipMain. The old highlight
        // was a child of an icon that was just destroyed, so the field is cleared to force a fresh
        // one.
        if ( null == m_EquipMain.UnitData )
        {
            m_InsSelectObj = null;
            SelectObject( m_Grid.GetChild(0).gameObject );
        }
        else
        {
            // Otherwise the icon whose unit ID matches EquipMain's unit gets the highlight.
            SetSelectObject();
        }
    }

    /// <summary>生成したアイコンを全部消去する</summary>
    private void DestoryIcon()
    {
        BetterList<Transform> list = m_Grid.GetChildList();

        foreach ( Transform trans in list )
        {
            // Destroy takes effect later, so the icon is detached at once to keep it out of the
            // grid's child list and layout.
            trans.parent = null;
            Destroy( trans.gameObject );
        }

    }


    /// <summary>ページをめくる(次へ)</summary>
    public void OnUnitListNextPage()
    {
        SoundManager.Instance.PlaySE( SoundManager.SE_02 );
        // Wraps forward: with m_PageMax 2, page 2 goes to 3 and then back to 0.
        m_Page++;

        if ( m_Page > m_PageMax )
        {
            m_Page = 0;
        }
        // Clearing the unit makes DispUnitIcon select the first icon on the new page.
        m_EquipMain.UnitData = null;

		SortDispUnitIcon();

        m_PageLabel.text = string.Format( "{0}/{1}", m_Page + 1, m_PageMax + 1 );
    }

    /// <summary>ページをめくる(戻る)</summary>
    public void OnUnitListPrevPage()
    {
        SoundManager.Instance.PlaySE( SoundManager.SE_02 );
        m_Page--;

        if ( 0 > m_Page )
        {
            // Wraps backward: from page 0 to the last page.
            m_Page = m_PageMax;
        }
        m_EquipMain.UnitData = null;

		SortDispUnitIcon();

        m_PageLabel.text = string.Format( "{0}/{1}", m_Page + 1, m_PageMax + 1 );
    }

    /// <summary>ソートウィンドウを表示</summary>
    public void OpenSortDialog()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        // The dialog returns the sort labels and a sorted array; the view jumps to page 0 and the
        // selection is cleared.
        CommonUIMain.OpenUnitSortWindow(this.gameObject, m_UnitList, (sortField, sortDir, sorted) =>
            {
                m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
				m_UnitList = sorted;
				m_Page = 0;
                m_EquipMain.UnitData = null;
                // The dialog has already sorted, so this draws directly instead of going through
                // SortDispUnitIcon.
                DispUnitIcon( m_Page );
                m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
       
            }
        );
    }

    private void OnIconPressRelease( GameObject obj )
    {
        SoundManager.Instance.PlaySE( SoundManager.SE_02 );
        // Receives the pressed icon's GameObject, plays the tap sound and makes that icon the
        // selection.
        SelectObject( obj );
    }

    private void SelectObject( GameObject obj )
    {
        // One highlight instance is reused and only moved between icons while it exists.
        if ( null == m_InsSelectObj )
        {
            m_InsSelectObj = GameObject.Instantiate( m_SelectObj ) as GameObject;
        }

		m_InsSelectObj.SetActive( true );
		m_InsSelectObj.transform.parent = obj.transform;
        m_InsSelectObj.transform.localPosition = new Vector3( 0f, 0f, 0f );
        m_InsSelectObj.transform.localScale = Vector3.one;

        UnitIcon icon = obj.GetComponent<UnitIcon>();
        // Sends the unit carried by the tapped icon to EquipMain.
        m_EquipMain.SetUnitData( icon.UnitData );
    }

    private void SetSelectObject()
    {
        BetterList<Transform> list = m_Grid.GetChildList();

        foreach ( Transform trans in list )
        {
            UnitIcon icon = trans.GetComponent<UnitIcon>();
            // If no icon on this page matches, nothing is highlighted and EquipMain keeps its
            // unit.
            if ( m_EquipMain.UnitData.ID == icon.UnitData.ID )
            {
                // A new highlight is always created here, because the previous one went with the
                // destroyed icons.
                m_InsSelectObj = GameObject.Instantiate( m_SelectObj ) as GameObject;
				m_InsSelectObj.SetActive( true );
                m_InsSelectObj.transform.parent = trans.transform;
                m_InsSelectObj.transform.localPosition = new Vector3( 0f, 0f, 0f );
                m_InsSelectObj.transform.localScale = Vector3.one;

                m_EquipMain.SetUnitData( icon.UnitData );

                break;
            }
        }
    }
}
