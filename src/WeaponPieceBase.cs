/*
 * Lets the player pick the base weapon for piece enhancement from a paged, sorted icon grid.
 * WeaponPiece calls StartActive, which activates the object and stores a callback; Start then sets
 * StateInitialize, which Update runs once to request the weapon list. The list callback fills the
 * counts and pages, sorts and draws the icons, then invokes the stored callback. Pressing an icon
 * either refuses a max-level weapon with a dialog, or stores the weapon on m_WeaponPiece and moves
 * to the selection panel, which can call StateInitialize again to reload.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 武器ピース化のベースとなる武器を選択させる
/// </summary>
public class WeaponPieceBase : MonoBehaviour
{
    private const int WEAPON_DISP_MAX = 54;
    // 合成武器選択用UI
    [SerializeField] private WeaponPiece m_WeaponPiece;
    // 表示アイテムアイコン表示グリッド
    [SerializeField] private UIGrid m_Grid;
    // 所持武器数
    [SerializeField] private UILabel m_WeaponListMax;
    // 合成武器選択画面
    [SerializeField] private GameObject m_WeaponPieceSelect;
    // ページ表示用
    [SerializeField] private UILabel m_PageLabel;
    // ソート表示用
    [SerializeField] private UILabel m_SortLabel;
    [SerializeField] private GameObject m_LeftArrow;
    [SerializeField] private GameObject m_RightArrow;
    // アイテム一覧表示用パネル
    [SerializeField] private UIScrollView m_View;

    // 武器リスト
    private Weapon[] m_WeaponList;
    // ページ数
    private int m_Page = 0;
    // 最大ページ数
    private int m_PageMax = 0;

    // ステート
    private System.Action m_state;
    // 初期化用
    private System.Action m_InitState;
    // 表示する武器リスト
    private List<Weapon> m_DispWeaponList = new List<Weapon>();

    /// <summary>
    /// 状態、初期化
    /// </summary>
    /// <param name="callback"> 初期化完了時の処理 </param>
    public void StartActive( System.Action callback )
    {
        // Activation lets Unity run Start before the next Update. The callback is stored first, so
        // StateInitialize can read it.
        gameObject.SetActive( true );

        m_InitState = callback;
    }

    // Use this for initialization
    void Start()
    {
        m_state = StateInitialize;
    }

    // Update
    private void Update()
    {
        if (m_state != null)
        {
            m_state();
        }
    }

    /// <summary>
    /// 状態、初期化
    /// </summary>
    private void StateInitialize()
    {
        // m_state is cleared after the request is made, so Update does not issue it again on the
        // next frame.
        DataManager.Instance.GetWeaponList(items =>
        {
            // 武器リストを保存
            m_WeaponList = items;

            m_WeaponListMax.text = string.Format("{0}/{1}", m_WeaponList.Length, DataManager.Instance.User.MaxWeapons);
            m_Page = 0;
            // Zero-based index of the last page, e.g. 108 weapons give 1 and 109 give 2.
            m_PageMax = (m_WeaponList.Length - 1) / WEAPON_DISP_MAX;
            m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);

            if (0 < m_PageMax)
            {
                m_LeftArrow.SetActive(true);
                m_RightArrow.SetActive(true);
            }
            DispWeaponIconSort();

            // Notifies the caller only after the icons are drawn; a null callback is skipped.
            if (m_InitState != null)
            {
                m_InitState();
            }
        });

        m_state = null;
    }
    /// <summary>
    ///  ソートをかける
    /// </summary>
    private void DispWeaponIconSort()
    {
        string name, dirName;
        m_WeaponList = CommonUIMain.SortWeaponsByCurrentSetting(m_WeaponList, out name, out dirName);
        m_SortLabel.text = string.Format("{0} / {1}", name, dirName);

        DispWeaponIcon(m_Page);
    }

    /// <summary>
    /// アイコン表示
    /// </summary>
    /// <param name="page"> 表示ページ </param>
    private void DispWeaponIcon(int page)
    {
        DestoryIcon();

        //時短の為、参照アイテム数を絞る
        int stop = page * WEAPON_DISP_MAX;
        // stop holds the first index of the page, and start the end bound, clamped to the list
        // length. A page past the end returns here after clearing, leaving the grid empty.
        if (stop >= m_WeaponList.Length) return;

        int start = stop + WEAPON_DISP_MAX;
        if (start >= m_WeaponList.Length)
        {
            start = m_WeaponList.Length;
        }

        m_DispWeaponList.Clear();
        for (int count = stop; count < start; ++count)
        {
            if (count >= m_WeaponList.Length) break;
            m_DispWeaponList.Add(m_WeaponList[count]);
        }

        GameObject[] obj = ItemIcon.CreateInstance(m_DispWeaponList.ToArray(), gameObject);
        foreach (GameObject o in obj)
        {
            // Uigridの子要素に登録してローカル座標を設定
            m_Grid.AddChild(o.transform);
            o.transform.localScale = Vector3.one;
            o.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0);

            m_Grid.Reposition();
        }

        m_View.UpdateScrollbars();
        m_View.SetDragAmount(0, 0, false);
    }

    /// <summary>
    /// アイコン削除
    /// </summary>
    private void DestoryIcon()
    {
        // Detaching first keeps the grid from counting children that Destroy only removes at the
        // end of the frame.
        foreach (Transform child in m_Grid.GetChildList())
        {
            child.parent = null;
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 次アイテム一覧へ
    /// </summary>
    public void OnUnitListNextPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        m_Page++;
        // Wraps from the last page back to page 0; the previous-page handler wraps from 0 to
        // m_PageMax.
        if (m_Page > m_PageMax) m_Page = 0;
        DispWeaponIconSort();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
    }

    /// <summary>
    /// 前アイテム一覧へ
    /// </summary>
    public void OnUnitListPrevPage()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        m_Page--;
        if (m_Page < 0) m_Page = m_PageMax;
        DispWeaponIconSort();
        m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
    }

    /// <summary>
    /// アイコン押下
    /// </summary>
    /// <param name="obj"></param>
    private void OnIconPressRelease(GameObject obj)
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        Weapon weapon = obj.GetComponent<ItemIcon>().WeaponData;
        // Weapons whose Level has reached MaxLevel are refused with a dialog. The common UI is
        // hidden while the dialog is open and shown again when it closes.
        if (weapon.Level >= weapon.MaxLevel)
        {
            // 上限値なのでダメ
            CommonUIMain.Instance.HideCommonUI(true, true, true, true);
            OkDialog.Open(this.gameObject, "かけら強化", "レベルが上限の武器には\nかけら強化は出来ません。", () =>
            {
                // コモンUIへ戻る
                CommonUIMain.Instance.ShowCommonUI(true, true, true);
            });
            return;

        }
        else
        {

            // 合成武器選択を開く
            m_WeaponPiece.BaseWeapon = weapon;
            // The three callbacks, in order, clear these icons and initialize WeaponPieceSelect,
            // return that panel to base selection, and reload this list through StateInitialize.
            CommonUIMain.GotoNextPanel( this.gameObject, m_WeaponPieceSelect, () =>
            {
                // 表示している武器一覧を非表示にする
                DestoryIcon();
                m_WeaponPieceSelect.GetComponent<WeaponPieceSelect>().StateInitialize();
            }, () =>
            {
                // 前状態へ戻る
                m_WeaponPieceSelect.GetComponent<WeaponPieceSelect>().ReturnBaseSelect();
            }, () =>
            {
                // 再表示
                StateInitialize();    
            });
        }
    }

    /// <summary>
    /// ソートウィンドウを開く
    /// </summary>
    public void OpenSortDialog()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        CommonUIMain.OpenWeaponSortWindow(gameObject, m_WeaponList, (sortField, sortDir, sorted) =>
        {
            m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
            m_WeaponList = sorted;

            // Goes back to page 0; m_PageMax is left as computed at load.
            m_Page = 0;
            DispWeaponIcon(m_Page);
            m_PageLabel.text = string.Format("{0}/{1}", m_Page + 1, m_PageMax + 1);
        });
    }
}
