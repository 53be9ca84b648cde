/*
 * Shows the player's units as a paged grid of icons so one can be picked as the unit to enhance.
 * On the first Update the state fetches the unit list, computes the page count, sorts by the
 * current setting, builds page one, and then runs the callback given to StartActive. The page
 * buttons wrap between the first and last page, and the sort dialog replaces the list and redraws
 * page one. Pressing an icon stores its unit as the scene's BaseUnit and switches to the
 * member-selection panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Belrador.System.API;

/// <summary>
/// 団員強化ベース選択パネルクラス
/// </summary>
public class MemberStrangeBaseSelect : MonoBehaviour
{
    /* --- Inspector ------------------------------ */
    [SerializeField] MemberStrange m_MemberStrange;                 // 団員強化シーン
    [SerializeField] UIGrid m_Grid;                                 // ユニット表示グリッド
    [SerializeField] private UILabel m_UnitListMax;                 // ユニット最大数
    [SerializeField] GameObject m_MemberSelect;                     // 団員強化選択パネル
    [SerializeField] private UILabel m_PageLabel;                   // ページラベル
    [SerializeField] private UILabel m_SortLabel;                   // ソート種別ラベル
    [SerializeField] private GameObject m_LeftArrow;                // ユニット一覧左矢印
    [SerializeField] private GameObject m_RightArrow;               // ユニット一覧右矢印
    /* --- /Inspector ----------------------------- */

    private Unit[] m_UnitList;                              // 所持しているユニット一覧
    private int m_currentSortField;
    private int m_currentSortDir;
    private List<Unit> m_DispUnit = new List<Unit>();       // 表示しているユニット一覧
    
    [SerializeField] private UIScrollView m_View;           // ScrollView用

    private const int UNIT_DISP_MAX = 54;                   // 1ページに表示するユニット数

    private int m_Page;                                     // 現在のユニット一覧ページ
    private int m_PageMax;                                  // ユニット一覧の最大ページ

    private System.Action m_state;

    private System.Action m_InitState;

    TutorialPhaseController m_tutorialPhaseCtl;

    /// <summary>
    /// Set only once the tutorial controller has arrived; icon presses are ignored until then
    /// because the handler uses that controller.
    /// </summary>
    private bool m_init;

    // パネル有効化
    public void StartActive( System.Action callback )
    {
        gameObject.SetActive(true);
        // Stored rather than run, and invoked only after the unit list has loaded and the first
        // page is built.
        m_InitState = callback;
    }

    void Awake()
    {
        TutorialPhaseController.GetInstanceAsync (this, new System.Action<TutorialPhaseController> ((ctl) => {
            m_tutorialPhaseCtl = ctl;
            m_init = true;
        }));
    }

    // Use this for initialization
    void Start()
    {
        m_state = StateInitialize;
    }
    
    // Update is called once per frame
    void Update()
    {
        if (null != m_state)
        {
            m_state();
        }
    }

    /// <summary>
    /// 処理：初期化
    /// </summary>
    void StateInitialize()
    {
        //ユニット一覧取得
        DataManager.Instance.GetUnitsWithWeaponList(
            (unitList) =>
            {
                // チュートリアル
                if (m_tutorialPhaseCtl.IsShown && 
                    (int)TutorialProgress.CurrentPhaseNo == 14 && 
                    unitList.Length < 6) 
                {
                    m_tutorialPhaseCtl.ShowNextPhase( null, false, true );
                    m_tutorialPhaseCtl.OverrideEvent<MemberStrangeBaseSelect> (this, null);
                }

                m_UnitList = unitList;			//ユニット一覧
                m_UnitListMax.text = string.Format("{0}/{1}", m_UnitList.Length, DataManager.Instance.User.MaxUnits); // ユニット数表示

                //ページングの計算
                m_Page = 0;
                // Integer division gives the last zero-based page: 108 units gives (107)/54 = 1,
                // so two pages; 109 units gives 2; an empty list gives (-1)/54 = 0, so the label
                // reads 1/1.
                m_PageMax = (m_UnitList.Length-1) / UNIT_DISP_MAX;
                m_PageLabel.text = string.Format("{0}/{1}", m_Page+1, m_PageMax+1);
                // The arrows are only switched on here, when there is more than one page.
                if (0 < m_PageMax)
                {
                    m_LeftArrow.SetActive(true);
                    m_RightArrow.SetActive(true);
                }

                DispUnitIcon();

                // Runs after the grid is filled, so the common UI appears with the list already
                // shown.
                if (null != m_InitState) m_InitState();
            },
            () =>
            {
                //リダイレクト トップ
                CommonUIMain.GotoNextScene("Home", false);
            });

        // Cleared right after the request is issued, so Update does not send it again while it is
        // pending.
        m_state = null;
    }

    /// <summary>
    /// ユニットアイコンの表示ページ作成
    /// <summary>
    private void DispUnitIcon()
    {
        // ソート
        string sortField, sortDir;
        // The sorted array replaces m_UnitList, so later page changes slice the sorted order.
        m_UnitList = CommonUIMain.SortUnitsByCurrentSetting(m_UnitList, out sortField, out sortDir);
        m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);

        // ユニット一覧アイコン表示
        DispUnitIcon(m_Page);
    }

    /// <summary>
    /// ユニットアイコンの表示
    /// <summary>
    private void DispUnitIcon(int page)
    {
        DestoryIcon();

        // Page 1 starts at index 54 and ends before 108, with the end clamped to the list length;
        // a start past the end leaves the grid empty.
        int target = page * UNIT_DISP_MAX;  //表示開始ユニットの決定

        if (target >= m_UnitList.Length)
        {
            return;
        }

        int end = target + UNIT_DISP_MAX;    //表示終了ユニットの決定
        if (end >= m_UnitList.Length)
        {
            end = m_UnitList.Length;
        }
        int num = end - target;             //表示数

        m_DispUnit.Clear();

        //ページングユニット格納
        for (int i = target; i < end; i++)
        {
            if (i>=m_UnitList.Length)
            {
                break;
            }

            m_DispUnit.Add(m_UnitList[i]);
        }

        GameObject[] ins = UnitIcon.CreateInstance(m_DispUnit.ToArray(), null, gameObject);

        // ボタンイベント、親設定
        foreach (var go in ins)
        {
            m_Grid.AddChild(go.transform);
            go.transform.localScale = Vector3.one;
            // Sizes each icon's collider to a full grid cell so the whole cell responds to
            // presses.
            go.GetComponent<BoxCollider> ().size = new Vector3 (m_Grid.cellWidth, m_Grid.cellHeight, 0);

            m_Grid.Reposition ();
        }

        m_View.UpdateScrollbars ();
        // Scrolls the view back to its start after the page is rebuilt.
        m_View.SetDragAmount (0, 0, false);
    }

    /// <summary>
    /// ユニットアイコン破棄
    /// 指定オブジェクトの子オブジェクトを自動破棄を行う
    /// <summary>
    private void DestoryIcon()
    {
        foreach (Transform child in m_Grid.GetChildList())
        {
            // Detached first because Destroy takes effect only at the end of the frame, and the
            // grid must not keep listing the old icons while new ones are added.
            child.parent = null;
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 処理：ユニット一覧のページ切替 (次へ)
    /// </summary>
    public void OnUnitListNextPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        
        m_Page++;
        // Past the last page wraps to the first; the previous-page handler wraps the other way.
        if (m_Page > m_PageMax)
        {
            m_Page = 0;
        }

        DispUnitIcon();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page+1, m_PageMax+1);
    }

    /// <summary>
    /// 処理：ユニット一覧のページ切替 (前へ)
    /// </summary>
    public void OnUnitListPrevPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        
        m_Page--;
        if (0 > m_Page)
        {
            m_Page = m_PageMax;
        }

        DispUnitIcon();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page+1, m_PageMax+1);
    }

    /// <summary>
    /// callback: ユニットアイコン解放
    /// </summary>
    private void OnIconPressRelease(GameObject obj)
    {
        if (!m_init) {
            return;
        }

        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        m_MemberStrange.BaseUnit = obj.GetComponent<UnitIcon>().UnitData;
        // The first callback clears this grid and initializes the selection panel, the second has
        // that panel drop its selections, and the third reruns this panel's initialization to
        // reload the list.
        CommonUIMain.GotoNextPanel(gameObject, m_MemberSelect, 
            ()=>{
                DestoryIcon();
                m_MemberSelect.GetComponent<MemberStrangeSelect>().StateInitialize();
            }, 
            ()=>{
                m_MemberSelect.GetComponent<MemberStrangeSelect>().ReturnBaseSelect();
            },
            ()=>{
                StateInitialize();
            }
        );

        if (m_tutorialPhaseCtl.IsShown) {
            m_tutorialPhaseCtl.ShowNextStep (false);
        }
    }

    /// <summary>
    /// ユニット一覧ソート
    /// <summary>
    public void OpenSortDialog()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        
        CommonUIMain.OpenUnitSortWindow (gameObject, m_UnitList, (sortField, sortDir, sorted) => {
            m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir); // 表示ソート名
            // The page count is left as it is because sorting does not change how many units there
            // are.
            m_UnitList = sorted;			// 表示ユニット一覧

            // 現在のソート設定にあわせて表示ユニットを設定し直す
            m_Page = 0;
            DispUnitIcon(m_Page);
            m_PageLabel.text = string.Format("{0}/{1}", m_Page+1, m_PageMax+1);
        });
    }
}
