/*
 * Lists every weapon returned by GetWeaponList, 54 per page, so the player can pick the base
 * weapon for enhancement. StartActive activates the panel and stores a callback; on the first
 * Update, StateInitialize fetches the list, sets up paging, sorts and draws the icons, then runs
 * that callback. Pressing an icon stores the weapon in WeaponStrange.BaseWeapon and switches to
 * the m_WeaponSelect panel through callbacks that initialise it, reset it, and reload this list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class WeaponStrangeBaseSelect : MonoBehaviour
{
	private const int WEAPON_DISP_MAX = 54;

	[SerializeField] private WeaponStrange	m_WaeaponStrange;
	[SerializeField] private UIGrid			m_Grid;
	[SerializeField] private UILabel		m_WeaponListMax;
	[SerializeField] private GameObject		m_WeaponSelect;
	[SerializeField] private UILabel        m_PageLabel;
	[SerializeField] private UILabel        m_SortLabel;
	[SerializeField] private GameObject     m_LeftArrow;
	[SerializeField] private GameObject     m_RightArrow;
	[SerializeField] private UIScrollView	m_View;
    private Weapon[]             m_WeaponList;
	private int                 m_Page;
	private int                 m_PageMax;

	private System.Action m_state;
	private System.Action m_InitState;
	private List<Weapon> m_DispWeaponList = new List<Weapon>();

	public void StartActive(System.Action callback)
	{
		gameObject.SetActive( true );
		// The callback runs after each list load, including the reload done through
		// StateInitialize from the panel switch.
		m_InitState = callback;
	}

	private void Start()
	{
		m_state = StateInitialize;
	}

	private void Update()
	{
		if (m_state != null)
		{
			m_state();
		}
	}

	//Initinalize
	private void StateInitialize()
	{
		DataManager.Instance.GetWeaponList(
			(items)=>
			{
				m_WeaponList = items;
				//所持数MAX
				m_WeaponListMax.text = string.Format("{0}/{1}",m_WeaponList.Length, DataManager.Instance.User.MaxWeapons);

				m_Page = 0;
				// Same paging as the sale screen with 54 per page, e.g. 110 weapons: 109 / 54 = 2,
				// giving three pages.
				m_PageMax = (m_WeaponList.Length - 1) / WEAPON_DISP_MAX;
				m_PageLabel.text = string.Format("{0}/{1}",m_Page + 1, m_PageMax + 1);
				if (0 < m_PageMax)
				{
					m_LeftArrow.SetActive(true);
					m_RightArrow.SetActive(true);
				}

				DispWeaponIconSort();

				if (m_InitState != null)
				{
					m_InitState();
				}
			}
		);
		m_state = null;
	}

    private void DispWeaponIconSort()
    {
		//武器の並び替えを行ってから表示
		string sortField, sortDir;
		// The sorted array replaces m_WeaponList, so later pages and the sort dialog work on the
		// sorted order.
		m_WeaponList = CommonUIMain.SortWeaponsByCurrentSetting(m_WeaponList, out sortField, out sortDir);
    	m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

		DispWeaponIcon(m_Page);
    }

	//武器アイコンを表示
	private void DispWeaponIcon(int page)
	{
		DestoryIcon();

		int index = page * WEAPON_DISP_MAX;
		if (index >= m_WeaponList.Length)
			return;

		int end = index + WEAPON_DISP_MAX;
		if (end >= m_WeaponList.Length)
			end = m_WeaponList.Length;

		m_DispWeaponList.Clear();
		for (int i = index; i < end; ++i)
		{
			if (i >= m_WeaponList.Length)
				break;
			m_DispWeaponList.Add(m_WeaponList[i]);
		}

		// 一度に複数のアイコンを生成
		var wi = ItemIcon.CreateInstance(m_DispWeaponList.ToArray(), this.gameObject);

		// 生成したアイコンの親を子に移動させる
		foreach (var obj in wi)
		{
			m_Grid.AddChild(obj.transform);
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0);
			m_Grid.Reposition();
		}

        m_View.UpdateScrollbars();
        m_View.SetDragAmount(0, 0, false);
	}

	//武器アイコン削除
	void DestoryIcon()
	{
		foreach (Transform child in m_Grid.GetChildList())
		{
			child.parent = null;
			Destroy(child.gameObject);
		}
	}
	//次のページを表示
	public void OnUnitListNextPage()
	{
		SoundManager.Instance.PlaySE( SoundManager.SE_02 );
		// Moving past the last page wraps to the first, and moving before the first wraps to the
		// last.
		m_Page++;
		if (m_Page > m_PageMax)
			m_Page = 0;
		DispWeaponIconSort();
		m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
	}
	//前のページを表示
	public void OnUnitListPrevPage()
	{
		SoundManager.Instance.PlaySE( SoundManager.SE_02 );
		m_Page--;
		if (0 > m_Page)
			m_Page = m_PageMax;
		DispWeaponIconSort();
		m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
	}

	//押したときの武器情報
	void OnIconPressRelease( GameObject obj )
	{
		SoundManager.Instance.PlaySE( SoundManager.SE_02 );

		// Stored on the shared WeaponStrange component before the panel switch.
		m_WaeaponStrange.BaseWeapon = obj.GetComponent<ItemIcon>().WeaponData;
		// The first callback clears this grid and initialises the WeaponStrangeSelect on
		// m_WeaponSelect, the second calls its ReturnBaseSelect, and the third reloads this list
		// through StateInitialize.
		CommonUIMain.GotoNextPanel( gameObject, m_WeaponSelect,
			() => 
			{
				DestoryIcon();
				m_WeaponSelect.GetComponent<WeaponStrangeSelect>().StateInitialize();
			},
			() =>
			{
				m_WeaponSelect.GetComponent<WeaponStrangeSelect>().ReturnBaseSelect();
			},

			() =>
			{
				StateInitialize();
			});
	}

	public void OpenSortDialog()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		CommonUIMain.OpenWeaponSortWindow(this.gameObject, m_WeaponList,
			(sortField, sortDir, sorted) =>
			{
				m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
				// Sorting resets to the first page; m_PageMax is kept, since the weapon count is
				// unchanged.
				m_WeaponList = sorted;

				// リストを表示
				m_Page = 0;
				DispWeaponIcon(m_Page);

				// ページ更新
				m_PageLabel.text = string.Format( "{0}/{1}", m_Page + 1, m_PageMax + 1 );
			});
	}
}
