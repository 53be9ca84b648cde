/*
 * Lists the weapons whose UnitId is 0 and that are not protected, 56 per page, and lets the player
 * pick up to 30 of them to sell. Selections live in three parallel 30-slot arrays (ID, code, frame
 * object), where an ID of 0 marks a free slot, so they survive page changes and sorting.
 * GetSaleGold totals RetireGold over the selected weapons after each change, and OnFixPress leads
 * through a confirmation dialog to the server sale call, after which DialogSellEnd clears
 * everything and reloads the list. Update runs m_state once after the base Start finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class WeaponSell : BelradorUIMain
{
	private const int WEAPON_DISP_MAX = 56;
	private const int SELECT_MAX = 30;

	[SerializeField] private UIGrid		m_Grid;
	[SerializeField] private UILabel	m_WeaponListMax;
	[SerializeField] private UILabel	m_SelectNumber;
	[SerializeField] private GameObject m_SelectionObj;
	[SerializeField] private UILabel	m_PageLabel;
	[SerializeField] private UILabel	m_SortLabel;
    [SerializeField] private UIScrollView m_View;
    [SerializeField] private GameObject m_LeftArrow;
    [SerializeField] private GameObject m_RightArrow;
	[SerializeField] private UILabel	m_SaleNumber;

	private System.Action m_state;
	private int			m_Page;
	private int			m_PageMax;
	/// <summary>
	/// Number of filled slots, kept in step with the non-zero entries of m_SelectID.
	/// </summary>
	private int			m_Select;
	private	List<Weapon>	m_DispWeaponList = new List<Weapon>();
	private List<Weapon>	m_WeaponList = new List<Weapon>();
	private int[]			m_SelectID = new int[SELECT_MAX];
	private GameObject[]	m_InstnceObj = new GameObject[SELECT_MAX];
	private string[]		m_SelectCodeName = new string[SELECT_MAX];

	protected override void Awake()
	{
		base.Awake();
	}

	private void Update()
	{
		if (m_state != null)
		{
			m_state();
		}
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());
		// StateInitialize runs on the next Update rather than inside Start.
		m_state = StateInitialize;
	}

	private void StateInitialize()
	{
		DataManager.Instance.GetWeaponList(
			(items)=>
			{
				m_WeaponList.Clear();
				foreach( Weapon list in items )
				{
					// Only weapons with UnitId 0 that are not protected are offered for sale.
					if( list.UnitId == 0 && !list.IsProtected)
					m_WeaponList.Add(list);
				}
				//武器の所有数MAX
				m_WeaponListMax.text = string.Format("{0}/{1}",m_WeaponList.Count,DataManager.Instance.User.MaxWeapons);

				m_Page = 0;
				// Integer division gives the last page index, e.g. 120 weapons: (120 - 1) / 56 =
				// 2, shown as 1/3; with no weapons (0 - 1) / 56 truncates to 0, so the label still
				// reads 1/1.
				m_PageMax = (m_WeaponList.Count - 1) / WEAPON_DISP_MAX;
				m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
				if (0 < m_PageMax)
				{
					m_LeftArrow.SetActive(true);
					m_RightArrow.SetActive(true);
				}

				//選択数
				m_SelectNumber.text = string.Format("{0}/{1}",m_Select,SELECT_MAX);
				m_SaleNumber.text = "0";

				//武器アイコン表示
				DispWeaponIconSort();

				CommonUIMain.Instance.ShowCommonUI();
			}
		);
		// Cleared right after the request is issued, so the fetch happens once even though the
		// callback arrives later.
		m_state = null;
	}

	void DispWeaponIconSort()
	{
		//武器の並び替えを行ってから表示
		string sortField, sortDir;
		// The list is re-sorted by the current sort setting on every redraw, including page
		// changes.
		Weapon[] tempWeaponList = CommonUIMain.SortWeaponsByCurrentSetting(m_WeaponList.ToArray(), out sortField, out sortDir);
		m_WeaponList.Clear();
		foreach (Weapon weapon in tempWeaponList)
			m_WeaponList.Add(weapon);
		m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
		DispWeaponIcon(m_Page);
	}
	//武器アイコンを表示
	void DispWeaponIcon(int page)
	{
		DestoryIcon();

		// Page p shows indices p*56 up to but not including (p+1)*56, clamped to the list length;
		// a page past the end leaves the grid empty.
		int index = page * WEAPON_DISP_MAX;
		if (index >= m_WeaponList.Count)
			return;

		int end = index + WEAPON_DISP_MAX;
		if (end >= m_WeaponList.Count)
			end = m_WeaponList.Count;

		m_DispWeaponList.Clear();
		for (int i = index; i < end; ++i)
		{
			if (i >= m_WeaponList.Count)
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

		//選んだ武器に枠をつける
		for (int k = 0; k < SELECT_MAX; k++)
		{
			if (m_SelectID[k] != 0)
			{
				for (int i = 0; i < wi.Length; i++)
				{
					if (m_SelectID[k] == wi[i].GetComponent<ItemIcon>().WeaponData.ID)
					{
						m_InstnceObj[k] = Instantiate(m_SelectionObj) as GameObject;
						m_InstnceObj[k].SetActive(true);
						m_InstnceObj[k].transform.parent = wi[i].transform;
						m_InstnceObj[k].transform.localPosition = new Vector3(0, 0, 0);
						m_InstnceObj[k].transform.localScale = Vector3.one;
						break;
					}
				}
			}
		}
		//コモンセールゴールド取得
		GetSaleGold();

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
	//アイコンが押された時の処理
	void OnIconPressRelease( GameObject obj )
	{
        for (int i = 0; i < SELECT_MAX; i++)
		{
			// A second press on a selected weapon frees its slot, removes its frame and recomputes
			// the gold.
			if (m_SelectID[i] == obj.GetComponent<ItemIcon>().WeaponData.ID)
			{
				m_SelectID[i] = 0;
				m_SelectCodeName[i] = null;
				Destroy(m_InstnceObj[i]);
				m_Select--;
				m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);
				GetSaleGold();
				SoundManager.Instance.PlaySE( SoundManager.SE_02 );
                return;
			}
		}
		
		// The count is raised before the limit check, so at 30 selections a further press sets it
		// back to 30 and returns without adding anything.
		m_Select++;

		if(m_Select > SELECT_MAX)
		{
			m_Select = SELECT_MAX;
			return;
		}
		else
		{
			// The new weapon takes the first free slot, the first one holding ID 0.
			for (int j = 0; j < SELECT_MAX; j++)
			{
				if (0 == m_SelectID[j])
				{
					m_SelectID[j] = obj.GetComponent<ItemIcon>().WeaponData.ID;
					m_SelectCodeName[j] = obj.GetComponent<ItemIcon>().WeaponData.Code;
					m_InstnceObj[j] = Instantiate(m_SelectionObj) as GameObject;

					m_InstnceObj[j].SetActive(true);
					m_InstnceObj[j].transform.parent = obj.transform;
					m_InstnceObj[j].transform.localPosition = new Vector3(0, 0, 0);
					m_InstnceObj[j].transform.localScale = Vector3.one;
					break;
				}
			}
		}
		m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);
		SoundManager.Instance.PlaySE( SoundManager.SE_02 );
		GetSaleGold();
	}
	//選択クリア
	public void OnSelectClear()
	{
		SoundManager.Instance.PlaySE( SoundManager.SE_02 );
		SelectClear();
	}

	void SelectClear()
	{
		m_Select = 0;
        for (int i = 0; i < SELECT_MAX; i++)
		{
			m_SelectID[i] = 0;
			m_SelectCodeName[i] = null;
			Destroy(m_InstnceObj[i]);
		}
		m_SelectNumber.text = string.Format("{0}/{1}", m_Select, SELECT_MAX);
		GetSaleGold();
	}
	//決定ボタン
	public void OnFixPress()
	{
		if (m_Select == 0)
		{
			SoundManager.Instance.PlaySE( SoundManager.SE_16 );
			return;
		}

		SoundManager.Instance.PlaySE( SoundManager.SE_02 );
		CommonUIMain.Instance.HideCommonUI(true, true, true, true);
		YesNoDialog.Open(gameObject, "確認", "選択した武器を売却します。",
			() => OnDialogYesButton(),
			() => OnDialogNoButton());
	}
	void OnDialogYesButton()
	{
		if (m_Select == 0) return;

		// Collects the non-zero IDs in slot order into an array sized by the selection count, e.g.
		// slots {12, 0, 7} with m_Select 2 give {12, 7}.
		int[] saleIDs = new int[m_Select];
		int count = 0;
		for (int i = 0; i < SELECT_MAX && count < saleIDs.Length; i++)
		{
			if (m_SelectID[i] != 0)
				saleIDs[count++] = m_SelectID[i];
		}

		// The displayed sale total is sent with the IDs, and the completion dialog shows the gold
		// reported back by the server.
		Server.Instance.WeaponsSell( saleIDs, m_SaleNumber.text.ToInteger(),
			res =>
			{
				Debug.Log(res.Data);

				OkDialog.Open(gameObject, "売却完了", string.Format("選択した武器を\n{0}ゴールドで売却しました。", res.Data.TotalGold), ()=>DialogSellEnd());
			},
			() => CommonUIMain.Instance.ShowCommonUI());
	}

	void DialogSellEnd()
	{
		CommonUIMain.Instance.ShowCommonUI();

		// Selections are cleared before the list is reloaded, so no sold ID stays in a slot.
		DestoryIcon();
		SelectClear();

		CommonUIMain.Instance.ReloadUserStatus( user => StateInitialize());
	}

	void OnDialogNoButton()
	{
		CommonUIMain.Instance.ShowCommonUI();
	}
	// ソートダイアログの表示
	public void OpenSortDialog()
	{
		SoundManager.Instance.PlaySE(SoundManager.SE_02);

		// Sorting resets to the first page; m_PageMax is left as is, since sorting does not change
		// the weapon count.
		CommonUIMain.OpenWeaponSortWindow(this.gameObject, m_WeaponList.ToArray(),
			(sortField, sortDir, sorted) =>
			{
				m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
				m_WeaponList.Clear();
				foreach( var w in sorted )
					m_WeaponList.Add(w);
				
				// リストを表示
				m_Page = 0;
				DispWeaponIcon(m_Page);
				
				// ページ更新
				m_PageLabel.text = string.Format( "{0}/{1}", m_Page + 1, m_PageMax + 1 );
			});
	}
	void GetSaleGold()
	{
		// Scans the whole list, not just the shown page, so selected weapons on other pages are
		// counted too.
		var l = m_WeaponList.FindAll((unit) =>
				{
					return m_SelectID.Contains(unit.ID);
				});

		int gold = 0;

		foreach(Weapon d in l)
		{
			//選択した武器の売却ゴールド合計
			gold += d.RetireGold;
		}

		m_SaleNumber.text = gold.ToString();
	}
}
