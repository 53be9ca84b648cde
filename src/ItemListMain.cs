/*
 * Shows the player's items in pages of six tiles. After Start, Update runs State_Initialize, which
 * requests the item list, merges duplicate entries into one row per item code with a count, and
 * draws the first page. On the next frame, State_WaitUserData writes the total and shows the
 * common UI. The page buttons redraw the grid from m_page, which they keep between 1 and
 * m_pageTotal.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Belrador.System.API;

/// <summary>
/// アイテム一覧
/// </summary>
public class ItemListMain : BelradorUIMain
{
    #region Field

    /// <summary>
    /// 1ページあたりのアイテム表示数
    /// 3列 × 2行 = 6
    /// </summary>
    private const int ITEMS_PER_PAGE = 6;

    /// <summary>
    /// Pairs one representative Item with how many list entries share its item code. Count starts
    /// at 0, and CreateItemListInfo increments it for every match, including the first.
    /// </summary>
    private class ItemListInfo
    {
        public Item Item;
        public int Count;

        public ItemListInfo( Item item )
        {
            Item = item;
            Count = 0;
        }
    }

    private ItemListInfo[] m_items;

    /// <summary>
    /// 総ページ数
    /// </summary>
    private int m_pageTotal;

    /// <summary>
    /// 現在のページ
    /// </summary>
    private int m_page = 1;

    /// <summary>
    /// 現在のステート
    /// </summary>
    private System.Action m_currentState;

    /// <summary>
    /// 初期化完了したかどうか
    /// </summary>
    private bool m_initialized;

    #region SerializeField

    /// <summary>
    /// アイテム画像プレハブ
    /// </summary>
    [SerializeField]
    private GameObject m_itemFramePrefab = null;

    /// <summary>
    /// アイテム数ラベル
    /// </summary>
    [SerializeField]
    private UILabel m_itemCount = null;

    /// <summary>
    /// ページ表示ラベル
    /// </summary>
    [SerializeField]
    private UILabel m_pageLabel = null;

    /// <summary>
    /// 前ページボタン
    /// </summary>
    [SerializeField]
    private UIButton m_prevButton = null;

    /// <summary>
    /// 次ページボタン
    /// </summary>
    [SerializeField]
    private UIButton m_nextButton = null;

    /// <summary>
    /// グリッド
    /// </summary>
    [SerializeField]
    private UIGrid m_grid = null;

    #endregion
    #endregion

    #region メソッド

    protected override void Awake()
    {
        base.Awake();
    }

    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());
        m_currentState = State_Initialize;
    }

    void Update()
    {
        if (m_currentState != null)
        {
            m_currentState();
        }
    }

    protected override bool IsInitialized
    {
        get { return m_initialized; }
    }

    #region State処理

    /// <summary>
    /// Serverへのリクエストと初期処理
    /// </summary>
    private void State_Initialize()
    {
        Server.Instance.ItemList( 
            (res) =>
            {
                // Data取得の為、変換している
                var items = res.Data.ToItems();

                // ItemListInfoへ変換
                m_items = CreateItemListInfo( items );
                m_page = 1;
                // Math.Max keeps at least one page, so if PageTotal gives 0 for an empty list, the
                // label reads "1/1" with both buttons disabled.
                m_pageTotal = System.Math.Max( 1, m_items.PageTotal( ITEMS_PER_PAGE ) );

                m_initialized = true;

                // アイテム画像表示
                ShowItemList();
                
                // user status待機
                m_currentState = State_WaitUserData;
            }, () =>
            {
                // The failure callback leaves for the Home scene without setting m_initialized.
                CommonUIMain.GotoNextScene( "Home", false );
            }
        );

        // Cleared right after the request is sent so Update does not repeat it each frame; the
        // success callback sets the next state.
        m_currentState = null;
    }

    private void State_WaitUserData() 
    {
        // m_items holds one entry per distinct item code, so this shows the number of kinds of
        // item, not the total pieces.
        m_itemCount.text = string.Format("{0}", m_items.Length);

        CommonUIMain.Instance.ShowCommonUI( false, true, true, false );
        m_currentState = null;
    }

    /// <summary>
    /// アイテムリストの表示
    /// </summary>
    private void ShowItemList()
    {
        // ページ送りボタンの有効状態の更新
        m_prevButton.isEnabled = m_page > 1;
        // For example, page 1 of 3 disables previous and enables next; page 3 of 3 does the
        // opposite.
        m_nextButton.isEnabled = m_page < m_pageTotal;

        // ページ表示の更新
        m_pageLabel.text = string.Format("{0}/{1}", m_page, m_pageTotal);

        GameObjectUtil.ClearGrid(m_grid);

        foreach (var i in m_items.Paginate(ITEMS_PER_PAGE, m_page))
        {
            var frame = (GameObject) Instantiate(m_itemFramePrefab);
            m_grid.AddChild(frame.transform);
            frame.transform.localScale = Vector3.one;

            var itemFrame = frame.GetComponent<ItemFrameController>();
            // Each tile gets an ItemInventory built from the grouped item and its count. FrameType
            // is set after Item so the count label reads the new item.
            itemFrame.Item = new ItemInventory(i.Item, i.Count); 
            itemFrame.FrameType = ItemFrameController.FrameTypeEnum.ItemBox;
        }

        m_grid.Reposition();

        m_currentState = null;
    }

    #endregion


    /// <summary>
    /// ItemInfo → ItemListInfoへ変換
    /// </summary>
    /// <param name="items">Server取得情報を返還した物</param>
    /// <returns> ItemListInfo</returns>
    private ItemListInfo[] CreateItemListInfo( Item[] items )
    {
        Dictionary< string, ItemListInfo > itemDictionary = new Dictionary< string, ItemListInfo >();

        foreach ( var item in items )
        {
            // For example, entries with codes A, A, B give two rows: A with Count 2 and B with
            // Count 1.
            if ( !itemDictionary.ContainsKey( item.MstItemCode ) )
            {
                itemDictionary.Add( item.MstItemCode, new ItemListInfo( item ) );
            }
            ItemListInfo i = itemDictionary[ item.MstItemCode ];
            i.Count++;
        }

        return itemDictionary.Values.ToArray();
    }
    #endregion

    #region ボタン関係

    /// <summary>
    /// 前のページを開く
    /// </summary>
    public void OnPrevPage()
    {
        // The button is already disabled on page 1; this guard also stops direct calls from going
        // below the first page.
        if (m_page <= 1) return;

        m_page--;
        ShowItemList();
    }

    /// <summary>
    /// 次のページを開く
    /// </summary>
    public void OnNextPage()
    {
        if (m_page >= m_pageTotal) return;

        m_page++;
        ShowItemList();
    }

    #endregion
}
