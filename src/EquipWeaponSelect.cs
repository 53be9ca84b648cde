/*
 * Shows the weapons of one chosen type as a paged grid, 30 to a page, and marks each weapon
 * equipped by the current unit or by another listed unit. A tapped weapon becomes
 * EquipMain.WeaponData. SetWeaponList stores every weapon; SetWeaponType filters them by Job, sets
 * the page count, then sorts and draws. Each redraw clears the weapon selection, so after a page
 * turn, a sort or ChangeWeaponList, EquipMain.WeaponData is null. Drawing reads
 * EquipMemberSelect.UnitList, so that list must already be set.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipWeaponSelect : MonoBehaviour
{

    [SerializeField]
    EquipMain m_EquipMain;
	[SerializeField]
	EquipMemberSelect m_EquipMemberSelect;
	[SerializeField]
	UIGrid m_Grid;
	[SerializeField]
	UILabel m_WeaponListMax;
    [SerializeField]
    UILabel m_PageLabel;
	[SerializeField]
	UILabel m_SortLabel;
    [SerializeField]
    UIScrollView m_View;
    [SerializeField]
    GameObject m_SelectObj;
	[SerializeField]
	GameObject m_EquipObj;
	[SerializeField]
	GameObject m_EquipOtherObj;
	[SerializeField]
	GameObject m_LeftArrow;
	[SerializeField]
	GameObject m_RightArrow;

    /// <summary>
    /// Page size for slicing m_WeaponList and deriving m_PageMax.
    /// </summary>
    private const int WEAPON_DISP_MAX = 30;

    /// <summary>
    /// Weapons on the current page only, rebuilt on each draw.
    /// </summary>
    private List<Weapon> m_DispWeaponList = new List<Weapon>();
    /// <summary>
    /// Weapons of the selected type in their current sort order.
    /// </summary>
    private List<Weapon> m_WeaponList = new List<Weapon>();

    private GameObject m_InsSelectObj = null;
	private GameObject m_InsEquipObj = null;

    /// <summary>
    /// Every weapon, unfiltered; the source for CreateWeaponList.
    /// </summary>
    private Weapon[] m_WeaponListAll;

    /// <summary>
    /// 0 means no type chosen; CreateWeaponList ignores that value.
    /// </summary>
    private int m_SelectWeaponType;
    private int m_Page = 0;
    private int m_PageMax = 0;

    System.Action m_state = null;

    // Use this for initialization
    void Start()
    {
        m_InsSelectObj = null;
		m_InsEquipObj = null;
        m_state = null;
    }

    // Update is called once per frame
    void Update()
    {
        if ( null != m_state ) m_state();
    }

    public void SetWeaponList( Weapon[] weaponlist )
    {
        m_WeaponListAll = weaponlist;
        // Resets the type, but nothing is filtered or drawn until SetWeaponType is called.
        m_SelectWeaponType = 0;
    }

    public void ChangeWeaponList( Weapon weapon )
    {
		// A null weapon is ignored, leaving both lists and the display unchanged.
		if ( null== weapon )
		{
			return;
		}

        // Updates both the full and the filtered list so they keep the same object for this ID;
        // only the first match is replaced.
        for ( int cnt = 0; cnt < m_WeaponListAll.Length; cnt++ )
        {
			if ( m_WeaponListAll[cnt].ID == weapon.ID )
            {
                m_WeaponListAll[cnt] = weapon;
                break;
            }
        }

        for ( int cnt = 0; cnt < m_WeaponList.Count; cnt++ )
        {
			if ( m_WeaponList[cnt].ID == weapon.ID )
            {
				m_WeaponList[cnt] = weapon;
                break;
            }
        }

		DispWeaponIconSort();
		// Runs after the redraw, so the weapon selection ends up cleared.
		DelectSelectObj();
    }

    private void CreateWeaponList( int weapon_type )
    {
        // Type 0 returns early and leaves the previous filtered list in place.
        if ( 0 == weapon_type ) return;

        m_WeaponList.Clear();
        foreach ( Weapon w in m_WeaponListAll )
        {
            // Matches the weapon's Job, cast to int, against the requested type.
            if ( weapon_type == ( int )w.Job )
            {
                m_WeaponList.Add( w );
            }
        }
    }

	private void DispWeaponIconSort() {
		string sortField, sortDir;
		// The sorter returns a new array, which is copied back into the list in that order.
		var sortedArray = CommonUIMain.SortWeaponsByCurrentSetting(m_WeaponList.ToArray(), out sortField, out sortDir);
		m_WeaponList.Clear();
		foreach(var w in sortedArray) m_WeaponList.Add(w);

		m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

		DispWeaponIcon( m_Page );
	}


    /// <summary>指定したpageの武器を再描画する</summary>
    private void DispWeaponIcon( int page )
    {
        // The selection is dropped before every redraw, which also clears EquipMain.WeaponData.
        DelectSelectObj();
        DestoryIcon();

        int begin_no = page * WEAPON_DISP_MAX;
        // Shows the filtered count, even when the page is out of range.
        m_WeaponListMax.text = string.Format( "{0}", m_WeaponList.Count );
        // A page past the end leaves the grid empty.
        if ( begin_no >= m_WeaponList.Count ) return;

		// Clamped to the list length: 45 weapons on page 1 give begin 30 and end min(60, 45) = 45.
		int end_no = begin_no + WEAPON_DISP_MAX;
        // ページで表示する数がリストの数より大きかったら
		if ( end_no >= m_WeaponList.Count ) end_no = m_WeaponList.Count;

        m_DispWeaponList.Clear();

        for ( int cnt = begin_no; cnt < end_no; ++cnt )
        {
            if ( cnt >= m_WeaponList.Count )
            {
                break;
            }

            m_DispWeaponList.Add( m_WeaponList[cnt] );
        }

		GameObject[] obj = ItemIcon.CreateInstance( m_DispWeaponList.ToArray(), this.gameObject );

		// Destroy1フレーム遅れるので、遅れるとEquipObjが新規に作成したWeaponIconに追加される。
		Destroy(m_InsEquipObj);

        // 表示オブジェクトをここで作る
        foreach ( GameObject o in obj )
        {
            // 始点をuigridに合わせるために
            m_Grid.AddChild( o.transform );
            o.transform.localScale = Vector3.one;
            o.GetComponent<BoxCollider>().size = new Vector3( m_Grid.cellWidth, m_Grid.cellHeight, 0 );
            m_Grid.Reposition();

			// A weapon equipped by the current unit gets the m_EquipObj marker at offset (28, 39);
			// the field keeps only the last such marker.
			if ( null != m_EquipMain.UnitData && m_EquipMain.UnitData.ID == o.GetComponent<ItemIcon>().WeaponData.UnitId)
			{
				m_InsEquipObj = GameObject.Instantiate( m_EquipObj ) as GameObject;
				m_InsEquipObj.SetActive(true);
				m_InsEquipObj.transform.parent = o.transform;
				m_InsEquipObj.transform.localPosition = new Vector3( 28f,39f, 0f );
				m_InsEquipObj.transform.localScale = Vector3.one;
			}
			else
			{
                // Otherwise, a weapon held by any unit in the member list gets the other-unit
                // marker. These markers are not tracked and are removed along with their icon.
                foreach (Unit unit in this.m_EquipMemberSelect.UnitList)
                {
                    if (unit.ID == o.GetComponent<ItemIcon>().WeaponData.UnitId)
                    {
                        GameObject weaponEquipObj = GameObject.Instantiate(m_EquipOtherObj) as GameObject;
                        weaponEquipObj.SetActive(true);
                        weaponEquipObj.transform.parent = o.transform;
                        weaponEquipObj.transform.localPosition = new Vector3(28f, 39f, 0f);
                        weaponEquipObj.transform.localScale = Vector3.one;
                    }
                }
			}



        }

        m_View.UpdateScrollbars();
        // Scrolls back to the start after the grid is rebuilt.
        m_View.SetDragAmount( 0, 0, false );

        m_WeaponListMax.text = string.Format( "{0}", m_WeaponList.Count );
    }

    /// <summary>生成したアイコンを全部消去する</summary>
    private void DestoryIcon()
    {
        BetterList<Transform> list = m_Grid.GetChildList();

        foreach ( Transform trans in list )
        {
            // Detaches at once because Destroy takes effect later, so the next layout does not
            // include the old icon.
            trans.parent = null;
            Destroy( trans.gameObject );
        }
    }


    /// <summary>ページをめくる(次へ)</summary>
    public void OnWeaponListNextPage()
	{
		SoundManager.Instance.PlaySE( SoundManager.SE_02 );
		// Wraps forward to page 0 after the last page.
		m_Page++;

        if ( m_Page > m_PageMax )
        {
            m_Page = 0;
        }

		// Re-sorts and redraws, which also clears any selection.
		DispWeaponIconSort();

        m_PageLabel.text = string.Format( "{0}/{1}", m_Page + 1, m_PageMax + 1 );
    }

    /// <summary>ページをめくる(戻る)</summary>
    public void OnWeaponListPrevPage()
	{
		SoundManager.Instance.PlaySE( SoundManager.SE_02 );
		// Wraps backward from page 0 to the last page.
		m_Page--;

        if ( 0 > m_Page )
        {
            m_Page = m_PageMax;
        }

		DispWeaponIconSort();

        m_PageLabel.text = string.Format( "{0}/{1}", m_Page + 1, m_PageMax + 1 );
    }

    private void OnIconPressRelease( GameObject obj )
    {
		SoundManager.Instance.PlaySE( SoundManager.SE_02 );
        // One highlight is created on demand and then moved to each tapped icon.
        if ( null == m_InsSelectObj )
        {
            m_InsSelectObj = GameObject.Instantiate( m_SelectObj ) as GameObject;
        }

        m_InsSelectObj.SetActive( true );
		m_InsSelectObj.transform.parent = obj.transform;
        m_InsSelectObj.transform.localPosition = new Vector3( 0f, 0f, 0f );
        m_InsSelectObj.transform.localScale = Vector3.one;

		// The tapped icon's weapon becomes the selection in EquipMain.
		m_EquipMain.WeaponData = obj.GetComponent<ItemIcon>().WeaponData;
    }

    private void DelectSelectObj()
    {
		// Removes the highlight and clears the selected weapon together.
		Destroy( m_InsSelectObj );
		m_EquipMain.WeaponData = null;
    }

	/// <summary>ソートウィンドウを表示</summary>
	public void OpenSortDialog()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);
		// Sorts only the filtered list; the callback copies the result back, goes to page 0 and
		// draws without sorting again.
		CommonUIMain.OpenWeaponSortWindow(this.gameObject, m_WeaponList.ToArray(),
			(sortField, sortDir, sorted) =>
			{
				m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
				m_WeaponList.Clear();
				foreach(var p in sorted) m_WeaponList.Add(p);
				m_Page = 0;
				DispWeaponIcon(m_Page);
				m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
			}
		);
	}

    public void SetWeaponType( int type )
    {
        m_SelectWeaponType = type;
        CreateWeaponList( m_SelectWeaponType );

        m_Page = 0;
        // Sets the last page index: 61 weapons give 60/30 = 2; an empty list gives -1/30 = 0,
        // shown as "1/1".
        m_PageMax = ( m_WeaponList.Count - 1 ) / WEAPON_DISP_MAX;
        m_PageLabel.text = string.Format( "{0}/{1}", m_Page + 1, m_PageMax + 1 );

		// Arrows are only turned on, and only when there is more than one page.
		if ( 0 < m_PageMax )
		{
			m_LeftArrow.SetActive(true);
			m_RightArrow.SetActive(true);
		}

		DispWeaponIconSort();
    }
}
