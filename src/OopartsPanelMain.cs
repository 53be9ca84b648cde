/*
 * Shows a paged grid of every ooparts item in the master data, marking which ones are owned and
 * which one is equipped. The owner sets Items, EquippedOoparts and CurrentEquipment before the
 * first Update. State_Init then filters the owned ooparts, and State_DrawOoparsList builds the
 * full ordered list and hands it to the list controller. The controller runs ShowOopartsList as a
 * coroutine for each page. Owned frames open a detail panel, and its equip callback moves the
 * highlight and records the equip.
 */
using UnityEngine;
using System;
using System.Collections;
using Belrador.System.API;

public class OopartsPanelMain : MonoBehaviour
{
    private const int ITEM_PER_PAGE = 40;
    /// <summary>
    /// The page size passed to the list controller in Awake; because it is serialized, the
    /// inspector value applies.
    /// </summary>
    [SerializeField()] int m_itemsPerPage = 8;

    [SerializeField()]
    private UIRect m_window;
    [SerializeField]
    private UILabel m_pageLabel;
    [SerializeField()]
    private UIButton m_prevButton;
    [SerializeField()]
    private UIButton m_nextButton;
    [SerializeField()]
    private UIScrollView m_scrollView;
    [SerializeField()]
    private UIGrid m_oopartsGrid;
    [SerializeField()]
    private GameObject m_oopartsPrefab;
    [SerializeField()]
    private UIPanel m_oopartsDetailPanel;

    private Action m_currentState;
    private Item[] m_ownedItems;
    private Item[] m_ownedOoparts;
    private CommonListController<Item> m_listController;
    private Item m_equippedOoparts;
    private PrincessEquipment m_currentEquipment;
    /// <summary>
    /// Set while the detail panel is open so that a second tap cannot open it again; only the
    /// panel's OnClose callback clears it.
    /// </summary>
    private bool m_lock;

    public Item[] Items
    {
        set { this.m_ownedItems = value; }
    }

    public Item EquippedOoparts
    {
        get { return this.m_equippedOoparts; }
        set { this.m_equippedOoparts = value; }
    }

    public PrincessEquipment CurrentEquipment
    {
        set { this.m_currentEquipment = value; }
    }

    private void Awake()
    {
        // The controller is created in Awake, before Start queues State_Init, so it exists when
        // the list is initialized; OnDisable detaches its handlers.
        this.m_listController = new CommonListController<Item>(m_prevButton, m_nextButton, m_oopartsGrid, m_itemsPerPage);
        this.m_listController.SwipeAreaRect = m_window;
    }

    private void Start()
    {
        this.m_currentState = State_Init;
    }

    private void Update()
    {
        if (this.m_currentState != null)
        {
            this.m_currentState();
        }
    }

    private void OnDisable()
    {
        this.m_listController.DetachEventHandler();
    }



    private void State_Init()
    {
        // m_ownedItems must already be set by the first Update. It holds every item, and this
        // keeps only those whose master type is ooparts.
        this.m_ownedOoparts = Array.FindAll(
            this.m_ownedItems,
            (item) => { return item.MstItem.ItemType == (int)MstItem.ItemTypeEnum.Ooparts; }
        );

        this.m_currentState = State_DrawOoparsList;
    }

    private void State_DrawOoparsList()
    {
        MstItem[] ooparts = MstItem.FindAllOoparts();
        // Placeholders with Id -1 stand for unowned ooparts and keep the master order. Owned items
        // then replace the placeholder with the same code. For example, with master codes A, B, C
        // and only B owned, the list is placeholder A, owned B, placeholder C. Owned ooparts with
        // no master entry are left out.
        Item[] orderOoparts = Array.ConvertAll(
            ooparts,
            (MstItem ooparts2) => { return new Item() { Id = -1, MstItemCode = ooparts2.Code }; }
        );
        foreach (var owned in this.m_ownedOoparts)
        {
            var item = owned;
            int index = Array.FindIndex(
                orderOoparts,
                (i) => { return i.MstItemCode == item.MstItemCode; }
            );
            if (index >= 0)
            {
                orderOoparts[index] = item;
            }
        }
        this.m_listController.Initialize(orderOoparts, ShowOopartsList);


        this.m_currentState = null;
    }

    private IEnumerator ShowOopartsList(int page, Item[] pageItems)
    {
        GameObjectUtil.ClearGrid(this.m_oopartsGrid);

        // Gives the cleared grid one frame before new frames are added. The yield inside the loop
        // then spreads creation over one frame per item.
        yield return null;

        foreach (var pageItem in pageItems)
        {
            GameObject oopartsObject = Instantiate(this.m_oopartsPrefab) as GameObject;
            this.m_oopartsGrid.AddChild(oopartsObject.transform);
            oopartsObject.transform.localPosition = Vector2.zero;
            oopartsObject.transform.localScale = Vector3.one;

            var frame = oopartsObject.GetComponent<OopartsFrameController>();
            // Ownership is checked by master code against all items, not by Id, so it also holds
            // for placeholder entries.
            bool owned = Array.Exists<Item>(
                m_ownedItems,
                (i) => { return i.MstItemCode == pageItem.MstItemCode; }
            );
            frame.SetOoparts(pageItem, owned);
            // With nothing equipped, no frame is selected.
            frame.IsSelected = this.m_equippedOoparts != null && this.m_equippedOoparts.MstItemCode == pageItem.MstItemCode;
            if (owned)
            {
                frame.OnItemSelect = OnItemSelect;
            }
            else
            {
                frame.OnItemSelect = null;
            }

            yield return null;
        }

        this.m_oopartsGrid.Reposition();
        this.m_scrollView.ResetPosition();

        // Shows, for example, 2/5 for the second of five pages.
        this.m_pageLabel.text = string.Format("{0}/{1}", page, this.m_listController.LastPage);
    }

    private void OnItemSelect(OopartsFrameController frame)
    {
        if (m_lock)
        {
            return;
        }
        m_lock = true;
        Item item = frame.Item;
        Debug.Log(item.MstItem.Name);
        // オーバーレイ表示
        OopartsDetailPanelMain detailPanelMain = this.m_oopartsDetailPanel.GetComponent<OopartsDetailPanelMain>();
        detailPanelMain.Item = item;
        // When the detail panel equips, every frame on this page is cleared, this frame is
        // highlighted, and the equipped item is updated and recorded in EquipmentHistory by its
        // code.
        detailPanelMain.OnEquipFunc = () =>
        {
            Debug.Log("Equipped "+frame);
            ClearSelection();
            frame.IsSelected = true;
            this.m_equippedOoparts = frame.Item;

            EquipmentHistory.AddEquipped(m_equippedOoparts.MstItemCode);
        };
        detailPanelMain.OnClose = ()=>
        {
            m_lock = false;
        };
        CommonUIMain.GotoNextPanel(this.gameObject, this.m_oopartsDetailPanel.gameObject);
        OopartsDetailPanelMain panelMain = this.m_oopartsDetailPanel.GetComponent<OopartsDetailPanelMain>();
        panelMain.CurrentEquipment = this.m_currentEquipment;
    }

    private void ClearSelection()
    {
        Debug.Log("clear length: " + this.m_oopartsGrid.transform.childCount);
        // Only the current page's frames are in the grid; other pages take the highlight from
        // m_equippedOoparts when they are drawn.
        for (int i = 0; i < this.m_oopartsGrid.transform.childCount; i++)
        {
            OopartsFrameController frame = this.m_oopartsGrid.transform.GetChild(i).GetComponent<OopartsFrameController>();
            frame.IsSelected = false;
        }
    }
}
