/*
 * Lets the player choose which owned unit to evolve, from a paged grid of icons. Update runs the
 * m_state delegate each frame, and Start points it at StateInitialize. StateInitialize loads units
 * and then parties through DataManager callbacks, works out the page count, sorts the list and
 * draws the current page, then calls the callback given to StartActive. OnIconPressRelease
 * receives a pressed icon and rejects units that have no evolve recipe or belong to any party.
 * Otherwise it stores the unit in the shared MemberEvolution.BaseUnit and moves to the panel where
 * the evolution target is chosen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MemberEvolutionBaseSelect : MonoBehaviour
{
    /// <summary>
    /// Icons per page. The last page index is (count - 1) / 54, so 110 units give pages 0 to 2.
    /// </summary>
    private const int UNIT_DISP_MAX = 54;

    [SerializeField]
    private MemberEvolution m_MemberEvolution;

    [SerializeField]
    private GameObject m_EvolutionSelect;

    [SerializeField]
    private UIGrid m_Grid;
    /// <summary>
    /// Holds only the units of the current page. DispUnitIcon rebuilds it before creating icons.
    /// </summary>
    private List<Unit> m_DispUnit = new List<Unit>();
    [SerializeField]
    private UILabel m_UnitListMax;
    [SerializeField]
    private UILabel m_PageLabel;
    [SerializeField]
    private UILabel m_SortLabel;
    [SerializeField]
    private GameObject m_LeftArrow;
    [SerializeField]
    private GameObject m_RightArrow;
    [SerializeField]
    private UIScrollView m_View;

    /// <summary>
    /// Holds the full unit list. Each sort replaces it, and page slices index into it, so the
    /// slices follow the sorted order.
    /// </summary>
    private Unit[] m_UnitList;
    private Party[] m_Party;
    private int m_Page;
    private int m_PageMax;

    /// <summary>
    /// Holds the work Update runs each frame. A null value means idle.
    /// </summary>
    private Action m_state;
    private Action m_InitState;

    /// <summary>
    /// The callback is only invoked from StateInitialize, once the data has arrived.
    /// </summary>
    public void StartActive(Action callback)
    {
        this.gameObject.SetActive(true);
        m_InitState = callback;
    }

    void Start()
    {
        // Start runs only once per component, so this automatic load happens on first activation
        // only. Later reloads call StateInitialize directly.
        m_state = StateInitialize;
    }

    void Update()
    {
        if (m_state != null)
        {
            m_state();
        }
    }

    // UI画面の初期化と開始
    public void StateInitialize()
    {
        // Parties are requested inside the unit callback, so both fields are set before the page
        // math and drawing. If the unit fetch fails, the scene goes back to Home. The party
        // request passes null as its failure handler.
        DataManager.Instance.GetUnitsWithWeaponList((Unit[] unitList) =>
        {
            DataManager.Instance.GetPartyList((Party[] parties) =>
            {
                m_Party = parties;
                m_UnitList = unitList;

                m_UnitListMax.text = String.Format("{0}/{1}", m_UnitList.Length, DataManager.Instance.User.MaxUnits);
                m_Page = 0;
                // C# integer division truncates toward zero, so with 0 units (0 - 1) / 54 is 0 and
                // the label reads "1/1".
                m_PageMax = ((m_UnitList.Length - 1) / UNIT_DISP_MAX);
                m_PageLabel.text = String.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
                // The arrows are only turned on when there is more than one page. Nothing here
                // turns them off.
                if (m_PageMax > 0)
                {
                    m_LeftArrow.SetActive(true);
                    m_RightArrow.SetActive(true);
                }

                DispDispUnitIcon();

                if (m_InitState != null)
                {
                    m_InitState();
                }
            }, null);
        },
        () =>
        {
            CommonUIMain.GotoNextScene("Home", false);
        });

        // m_state is cleared right after the requests are issued, whether or not their callbacks
        // have run yet, so Update does not repeat the requests every frame.
        m_state = null;
    }

    // 所持してる団員班をリストに
    private void DispDispUnitIcon()
    {
        string sortField;
        string sortDir;

        // Applies the stored sort setting every time a page is shown, and shows the chosen field
        // and direction.
        m_UnitList = CommonUIMain.SortUnitsByCurrentSetting(m_UnitList, out sortField, out sortDir);
        m_SortLabel.text = String.Format("{0} / {1}", sortField, sortDir);

        DispUnitIcon(m_Page);
    }

    /// <summary>
    /// Example with 110 units on page 2: startIndex is 108 and lastIndex is 162, clamped to 110, so
    /// 2 icons are shown. If startIndex is past the end, the grid is left empty after clearing.
    /// </summary>
    private void DispUnitIcon(int page)
    {
        DestoryIcon();
        int startIndex = page * UNIT_DISP_MAX;

        if (startIndex >= m_UnitList.Length)
        {
            return;
        }
        int lastIndex = startIndex + UNIT_DISP_MAX;
        if (lastIndex >= m_UnitList.Length)
        {
            lastIndex = m_UnitList.Length;
        }
        int max = lastIndex - startIndex;
        
        m_DispUnit.Clear();
        for (int i = startIndex; i < lastIndex; ++i)
        {
            if (i >= m_UnitList.Length)
            {
                break;
            }
            m_DispUnit.Add(m_UnitList[i]);
        }
        GameObject[] units = UnitIcon.CreateInstance(m_DispUnit.ToArray(), null, this.gameObject);
        foreach (GameObject unit in units)
        {
            m_Grid.AddChild(unit.transform);
            unit.transform.localScale = Vector3.one;
            // Sizes each collider to one grid cell with zero depth, so the whole cell takes
            // presses.
            unit.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0);
            m_Grid.Reposition();
        }

        // Refreshes the scrollbars for the new content and moves the scroll back to its start.
        m_View.UpdateScrollbars();
        m_View.SetDragAmount(0, 0, false);
    }

    // 進化リストを破棄する
    private void DestoryIcon()
    {
        foreach (Transform item in m_Grid.GetChildList())
        {
            // The item is detached first because Unity's Destroy only takes effect at the end of
            // the frame. Without this, the grid would still count the old children when the new
            // page is repositioned in the same frame.
            item.parent = null;
            UnityEngine.Object.Destroy(item.gameObject);
        }
    }


    // 次ページへ進む
    public void OnUnitListNextPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        // Going past the last page wraps around to the first page.
        m_Page++;
        if (m_Page > m_PageMax)
        {
            m_Page = 0;
        }
        DispDispUnitIcon();
        m_PageLabel.text = String.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
    }

    // 前ページに戻る
    public void OnUnitListPrevPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        // Going back from the first page wraps around to the last page.
        m_Page--;
        if (m_Page < 0)
        {
            m_Page = m_PageMax;
        }
        DispDispUnitIcon();
        m_PageLabel.text = String.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
    }

    // アイコンが押されたら通知が来る
    private void OnIconPressRelease(GameObject obj)
    {
        var unit = obj.GetComponent<UnitIcon>().UnitData;

        //----[進化系統最終形態]----
        MstEvolveRecipe recipe = MstEvolveRecipe.FindByUnitCode(unit.Code);
        // A unit with no recipe cannot evolve further. The common UI is hidden while the error
        // dialog is open, and OnOkDialog brings it back.
        if (recipe == null)
        {
            CommonUIMain.Instance.HideCommonUI(true, true, true, true);
            OkDialog.Open(this.gameObject, "エラー", "進化の上限です。\nこれ以上進化出来ない団員です。", () =>
            {
                OnOkDialog();
            });
            return;
        }

        //----[メンバーにいる？]----
        for (int i = 0; i < m_Party.Length; i++)
        {
            // Checks every slot of every party and skips empty (null) slots. Units are matched by
            // ID, not by reference.
            List<Unit> members = m_Party[i].GetMember();

            foreach (Unit u in members)
            {
                if (u == null)
                {
                }
                else if (unit.ID == u.ID)
                {
                    CommonUIMain.Instance.HideCommonUI(true, true, true, true);
                    OkDialog.Open(this.gameObject, "エラー", "パーティに編成している団員は\n進化させる事ができません", () => { OnOkDialog(); });
                    return;
                }
            }
        }
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        // MemberEvolutionSelect.StateInitialize reads this field to build its screen.
        m_MemberEvolution.BaseUnit = obj.GetComponent<UnitIcon>().UnitData;
        // 進化先選択画面へ移動
        CommonUIMain.GotoNextPanel(
            this.gameObject, 
            m_EvolutionSelect,
            ()=>
            {
                // Clears this grid, then builds the target screen from the BaseUnit set just
                // above.
                DestoryIcon();
                m_EvolutionSelect.GetComponent<MemberEvolutionSelect>().StateInitialize();

            },
            ()=>
           {
                // Resets the target screen's base-unit labels and icon.
                m_EvolutionSelect.GetComponent<MemberEvolutionSelect>().ReturnBaseSelect();
           },
           ()=>
           {
               // Reloads units and parties so the list here is up to date.
               StateInitialize();
           }
            );
    }

    private void OnOkDialog()
    {
        // The last flag is false here, while the hide calls pass true for all four.
        CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
    }

    public void OpenSortDialog()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        // The sort window's callback draws with DispUnitIcon rather than DispDispUnitIcon, so the
        // list it returns is not sorted again by the stored setting. It also resets the view to
        // the first page.
        CommonUIMain.OpenUnitSortWindow(this.gameObject, m_UnitList, (sortField, sortDir, sorted) =>
        {
            m_SortLabel.text = String.Format("{0} / {1}",sortField,sortDir);
            m_UnitList = sorted;
            m_Page = 0;
            DispUnitIcon(m_Page);
            m_PageLabel.text = String.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
        });
    }
}
