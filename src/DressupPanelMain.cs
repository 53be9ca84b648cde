/*
 * Runs the dress-up screen, where the player changes the princess's hairstyle, dress and six
 * accessory slots, previews each choice on the Live2D model and saves the result to the server.
 * Work runs through a one-shot state delegate that Update calls every frame; each display state
 * clears it first, so it runs once. State_InitPrincess locks m_exclusive, and the lock is released
 * when ShowItemList finishes drawing a page. Three EquippedItems snapshots are kept: the working
 * set being edited, the set at open time used for change detection and discard, and the
 * master-data defaults. Tab clicks and back-button behaviors return to State_UpdateButtonState,
 * which switches the tab buttons and picks which list to show.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Belrador.System;

/// <summary>
/// Panel whose confirmation hooks (IsNeedConfirm, ConfirmDialog, DiscardChanges) let the base panel
/// ask before leaving with unsaved changes.
/// </summary>
public class DressupPanelMain: BelradorUIPanel {
  // Const definitions
  const string BUTTON_NORMAL = "PartsButton_N";
  const string BUTTON_SELECT = "PartsButton_P";

  // ------------------------
  // Unity object properties
  // ------------------------
  [SerializeField] private int m_itemsPerPage;
  /// <summary>
  /// Given to the list controller as the swipe area for paging.
  /// </summary>
  [SerializeField] private UIRect m_window;
  /// <summary>
  /// Each tab has a normal and a pressed button, and both buttons of a pair call the same handler.
  /// State_UpdateButtonState activates exactly one button of each pair, so the pressed one marks
  /// the current tab.
  /// </summary>
  [SerializeField] private UIButton m_hairButton;
  [SerializeField] private UIButton m_hairButtonPressed;
  [SerializeField] private UIButton m_dressButton;
  [SerializeField] private UIButton m_dressButtonPressed;
  [SerializeField] private UIButton m_accessoryButton;
  [SerializeField] private UIButton m_accessoryButtonPressed;
  /// <summary>
  /// Preview model; every change to the working set is pushed to its Live2DModel at once, before
  /// any save.
  /// </summary>
  [SerializeField] private L2DPrincessController m_princess;
  [SerializeField] private UIButton m_prevButton;
  [SerializeField] private UIButton m_nextButton;
  [SerializeField] private UIScrollView m_scrollView;
  [SerializeField] private UIGrid m_itemGrid;
  [SerializeField] private UILabel m_pageLabel;
  [SerializeField] private GameObject m_itemPrefab;
  /// <summary>
  /// Asked before resetting to defaults.
  /// </summary>
  [SerializeField] private YesNoDialog m_confirmDefault;
  /// <summary>
  /// Returned as ConfirmDialog when the panel is left while IsNeedConfirm is true.
  /// </summary>
  [SerializeField] private YesNoDialog m_confirmDiscardChanges;


  /// <summary>
  /// Reset to false each time State_InitPrincess runs, and set true only in the success callback of
  /// a save.
  /// </summary>
  public bool IsSaved { get; set; }
  /// <summary>
  /// Zero after init; it is copied from the save response, so it stays zero unless a save succeeds.
  /// </summary>
  public int CoordinationDiff { get; set; }


  /// <summary>
  /// One slot per wearable part. Empty slots hold Item.NULL_ITEM rather than null, so Contains,
  /// IsChanged and GetAccessoryList read MstItemCode on every slot without null checks.
  /// </summary>
  class EquippedItems {
    public Item Earring = Item.NULL_ITEM;
    public Item Necklace = Item.NULL_ITEM;
    public Item Hairband = Item.NULL_ITEM;
    public Item Glasses = Item.NULL_ITEM;
    public Item Headband = Item.NULL_ITEM;
    public Item Brooch = Item.NULL_ITEM;
    public Item Dress = Item.NULL_ITEM;
    public Item HairStyle = Item.NULL_ITEM;

    /// <summary>
    /// Builds the current outfit from the princess's equipped pieces, converting each non-null one
    /// with ToItem. The princess members are spelled Earing and Broach, while the slots here are
    /// Earring and Brooch.
    /// </summary>
    public EquippedItems(Princess pri) {
      if(pri.Earing != null) {
        Earring = pri.Earing.ToItem();
      }
      if(pri.Necklace != null) {
        Necklace = pri.Necklace.ToItem();
      }
      if(pri.Hairband != null) {
        Hairband = pri.Hairband.ToItem();
      }
      if(pri.Glasses != null) {
        Glasses = pri.Glasses.ToItem();
      }
      if(pri.Headband != null) {
        Headband = pri.Headband.ToItem();
      }
      if(pri.Broach != null) {
        Brooch = pri.Broach.ToItem();
      }
      if(pri.Dress != null) {
        Dress = pri.Dress.ToItem();
      }
      if(pri.Hairstyle != null) {
        HairStyle = pri.Hairstyle.ToItem();
      }
    }

    /// <summary>
    /// Copy constructor. The Item objects are shared between the two sets, but a later slot
    /// assignment in one set never changes the other, which is what lets the snapshots stay fixed
    /// while the working set is edited.
    /// </summary>
    public EquippedItems(EquippedItems source) {
      Earring = source.Earring;
      Necklace = source.Necklace;
      Hairband = source.Hairband;
      Glasses = source.Glasses;
      Headband = source.Headband;
      Brooch = source.Brooch;
      Dress = source.Dress;
      HairStyle = source.HairStyle;
    }

    /// <summary>
    /// Builds the default outfit from the princess master data. Each default piece is looked up by
    /// item code among the owned items, and only slots that have a default are assigned.
    /// </summary>
    public EquippedItems(Princess princess, Item[] ownedItems) {
      var mstPri = princess.MstPrincess;

      if(mstPri.DefaultEarring != null) {
        Earring = ownedItems.FindItemByCode(mstPri.DefaultEarring.MstItemCode);
      }
      if(mstPri.DefaultNecklace != null) {
        Necklace = ownedItems.FindItemByCode(mstPri.DefaultNecklace.MstItemCode);
      }
      if(mstPri.DefaultHairband != null) {
        Hairband = ownedItems.FindItemByCode(mstPri.DefaultHairband.MstItemCode);
      }
      if(mstPri.DefaultGlasses != null) {
        Glasses = ownedItems.FindItemByCode(mstPri.DefaultGlasses.MstItemCode);
      }
      if(mstPri.DefaultHeadband != null) {
        Headband = ownedItems.FindItemByCode(mstPri.DefaultHeadband.MstItemCode);
      }
      if(mstPri.DefaultBroach != null) {
        Brooch = ownedItems.FindItemByCode(mstPri.DefaultBroach.MstItemCode);
      }
      if(mstPri.DefaultDress != null) {
        Dress = ownedItems.FindItemByCode(mstPri.DefaultDress.MstItemCode);
      }
      if(mstPri.DefaultHairStyle != null) {
        HairStyle = ownedItems.FindItemByCode(mstPri.DefaultHairStyle.MstItemCode);
      }
    }

    /// <summary>
    /// Accessory codes only; dress and hairstyle are set on the model separately. Null codes are
    /// dropped, so the list can hold fewer than six entries, for example two when only earring and
    /// brooch yield codes.
    /// </summary>
    public List<string> GetAccessoryList() {
      var result = new List<string>();
      result.Add(Earring.MstItemCode);
      result.Add(Necklace.MstItemCode);
      result.Add(Hairband.MstItemCode);
      result.Add(Glasses.MstItemCode);
      result.Add(Headband.MstItemCode);
      result.Add(Brooch.MstItemCode);
      // The list keeps the order earring, necklace, hairband, glasses, headband, brooch.
      return result.FindAll((string s) => s != null);
    }

    /// <summary>
    /// Matches by master item code, not by instance, so every owned copy of an equipped master item
    /// counts as contained.
    /// </summary>
    public bool Contains(Item item) {
      // An empty or null code returns false at once, so it can never match an unset slot.
      if(string.IsNullOrEmpty(item.MstItemCode)) {
        return false;
      }
      if(Earring.MstItemCode == item.MstItemCode) {
        return true;
      }
      else if(Necklace.MstItemCode == item.MstItemCode) {
        return true;
      }
      else if(Hairband.MstItemCode == item.MstItemCode) {
        return true;
      }
      else if(Glasses.MstItemCode == item.MstItemCode) {
        return true;
      }
      else if(Headband.MstItemCode == item.MstItemCode) {
        return true;
      }
      else if(Brooch.MstItemCode == item.MstItemCode) {
        return true;
      }
      else if(Dress.MstItemCode == item.MstItemCode) {
        return true;
      }
      else if(HairStyle.MstItemCode == item.MstItemCode) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Compares the sets slot by slot with NotEqual and returns at the first difference. Save,
    /// reset-to-default and the leave confirmation all rely on it.
    /// </summary>
    public bool IsChanged(EquippedItems source) {
      if(Earring.NotEqual(source.Earring)) {
        return true;
      }
      if(Necklace.NotEqual(source.Necklace)) {
        return true;
      }
      if(Hairband.NotEqual(source.Hairband)) {
        return true;
      }
      if(Glasses.NotEqual(source.Glasses)) {
        return true;
      }
      if(Headband.NotEqual(source.Headband)) {
        return true;
      }
      if(Brooch.NotEqual(source.Brooch)) {
        return true;
      }
      if(Dress.NotEqual(source.Dress)) {
        return true;
      }
      if(HairStyle.NotEqual(source.HairStyle)) {
        return true;
      }
      return false;
    }

    public override string ToString() {
      return string.Format("[EquippedItems: Earring={0}, Necklace={1}, Hairband={2}, Glasses={3}, Headband={4}, Broach={5}, Dress={6}, HairStyle={7}]", Earring, Necklace, Hairband, Glasses, Headband, Brooch, Dress, HairStyle);
    }
  }

  // Private variables
  private ExclusiveAction m_exclusive = new ExclusiveAction();
  /// <summary>
  /// Tag for the back-button behaviors pushed when an accessory category is opened. Tab, default
  /// and save clicks remove them first, so back does not return to a category that is no longer
  /// shown.
  /// </summary>
  private readonly string TAG_CATEGORY = "category";
  /// <summary>
  /// Taken at open time and replaced after a successful save; it is the baseline for IsNeedConfirm
  /// and DiscardChanges.
  /// </summary>
  private EquippedItems m_initialEquipped;
  /// <summary>
  /// The working set, changed by item clicks, clear buttons and reset to default.
  /// </summary>
  private EquippedItems m_equippedItems;
  /// <summary>
  /// Target of OnClick_Default.
  /// </summary>
  private EquippedItems m_defaultEquipped;
  /// <summary>
  /// Starts as an empty array, so the list filters return empty results instead of failing if Items
  /// is never set.
  /// </summary>
  private Item[] m_ownedItems = new Item[0];
  /// <summary>
  /// Created in Awake; OnDisable detaches it.
  /// </summary>
  private CommonListController<Item> m_listController;
  /// <summary>
  /// Enum default is HairStyle, so the first display after InitialDisplay shows the hair list
  /// unless another tab was chosen earlier.
  /// </summary>
  private DressupType m_currentDressupType;

  enum DressupType {
    HairStyle,
    Dress,
    Accessory,
  }

  /// <summary>
  /// Builds the list controller and wires the tab buttons. OnDisable depends on m_listController,
  /// which is only created here.
  /// </summary>
  void Awake() {
    // Set default controls
    m_confirmDefault.ParentPanel = this;
    m_confirmDiscardChanges.ParentPanel = this;
    m_listController = new CommonListController<Item>(m_prevButton, m_nextButton, m_itemGrid, m_itemsPerPage);
    m_listController.SwipeAreaRect = m_window;

    // Set event trigger
    EventDelegate.Set(m_hairButton.onClick, m_exclusive.WrapEventDelegate(OnClick_Hair));
    // Each handler is wrapped by m_exclusive, the same object State_InitPrincess locks and
    // ShowItemList unlocks.
    EventDelegate.Set(m_hairButtonPressed.onClick, m_exclusive.WrapEventDelegate(OnClick_Hair));
    EventDelegate.Set(m_dressButton.onClick, m_exclusive.WrapEventDelegate(OnClick_Dress));
    EventDelegate.Set(m_dressButtonPressed.onClick, m_exclusive.WrapEventDelegate(OnClick_Dress));
    EventDelegate.Set(m_accessoryButton.onClick, m_exclusive.WrapEventDelegate(OnClick_Accessory));
    EventDelegate.Set(m_accessoryButtonPressed.onClick, m_exclusive.WrapEventDelegate(OnClick_Accessory));

  }

  /// <summary>
  /// Step run by Update; null means idle.
  /// </summary>
  Action m_currentState;

  void Update() {
    if(m_currentState != null) {
      m_currentState();
    }
  }

  void OnDisable() {
    m_listController.DetachEventHandler();
  }

  /// <summary>
  /// Must be set before State_InitPrincess runs, because the default outfit and every list are
  /// built from these items.
  /// </summary>
  public Item[] Items {
    set {
      m_ownedItems = value;
    }
  }

  /// <summary>
  /// Entry point; the work starts on the next Update.
  /// </summary>
  public void InitialDisplay() {
    m_currentState = State_InitPrincess;
  }

  /// <summary>
  /// Switching tabs drops any category back behavior and redraws through State_UpdateButtonState.
  /// </summary>
  public void OnClick_Hair() {
    CommonUIMain.Instance.RemoveBackButtonBehavior(TAG_CATEGORY);
    m_currentDressupType = DressupType.HairStyle;
    m_currentState = State_UpdateButtonState;
  }

  public void OnClick_Dress() {
    CommonUIMain.Instance.RemoveBackButtonBehavior(TAG_CATEGORY);
    m_currentDressupType = DressupType.Dress;
    m_currentState = State_UpdateButtonState;
  }

  public void OnClick_Accessory() {
    CommonUIMain.Instance.RemoveBackButtonBehavior(TAG_CATEGORY);
    m_currentDressupType = DressupType.Accessory;
    m_currentState = State_UpdateButtonState;
  }

  /// <summary>
  /// Does nothing if the working set already equals the defaults.
  /// </summary>
  public void OnClick_Default() {
    CommonUIMain.Instance.RemoveBackButtonBehavior(TAG_CATEGORY);
    if(m_equippedItems.IsChanged(m_defaultEquipped)) {
      m_confirmDefault.SetYesClicked(() => {
        // The Yes handler replaces the working set with a copy of the defaults, so later edits do
        // not alter m_defaultEquipped. It then applies all three parts to the model and redraws
        // the list so the selection marks match.
        m_equippedItems = new EquippedItems(m_defaultEquipped);
        m_princess.Live2DModel.SetAccessories(m_equippedItems.GetAccessoryList());
        m_princess.Live2DModel.SetHairStyle(m_equippedItems.HairStyle.MstItemCode);
        m_princess.Live2DModel.SetDress(m_equippedItems.Dress.MstItemCode);
        m_currentState = State_UpdateButtonState;
      },false);
      m_confirmDefault.SetNoClicked(null,false);
      m_confirmDefault.Show(null);
    }
  }

  void DoConfirmDefault() {

  }

  /// <summary>
  /// If nothing changed since the baseline, this only goes back. Otherwise it sends the outfit and
  /// goes back after the server accepts it.
  /// </summary>
  public void OnClick_Save() {
    CommonUIMain.Instance.RemoveBackButtonBehavior(TAG_CATEGORY);
    if(m_equippedItems.IsChanged(m_initialEquipped)) {
      var equipment = new PrincessEquipment();

      // Only occupied slots get an Id; empty slots stay unset in the request.
      if(m_equippedItems.Earring != Item.NULL_ITEM) {
        equipment.Earing = m_equippedItems.Earring.Id;
      }
      if(m_equippedItems.Necklace != Item.NULL_ITEM) {
        equipment.Necklace = m_equippedItems.Necklace.Id;
      }
      if(m_equippedItems.Hairband != Item.NULL_ITEM) {
        equipment.Hairband = m_equippedItems.Hairband.Id;
      }
      if(m_equippedItems.Glasses != Item.NULL_ITEM) {
        equipment.Glasses = m_equippedItems.Glasses.Id;
      }
      if(m_equippedItems.Headband != Item.NULL_ITEM) {
        equipment.Headband = m_equippedItems.Headband.Id;
      }
      if(m_equippedItems.Brooch != Item.NULL_ITEM) {
        equipment.Broach = m_equippedItems.Brooch.Id;
      }
      if(m_equippedItems.HairStyle != Item.NULL_ITEM) {
        equipment.Hairstyle = m_equippedItems.HairStyle.Id;
      }
      if(m_equippedItems.Dress != Item.NULL_ITEM) {
        equipment.Dress = m_equippedItems.Dress.Id;
      }
      // OOPartsを設定する
      if (DataManager.Instance.User.Princess.Ooparts != null) equipment.Oparts = DataManager.Instance.User.Princess.Ooparts.ItemId;

      // On success it records the result, makes the working set the new baseline so IsNeedConfirm
      // turns false, and then goes back. No failure handler is passed.
      Server.Instance.PrincessesEquip(equipment,
        (res) => {
          Debug.Log("res : " + res);
          IsSaved = true;
          CoordinationDiff = res.Data.CoordinationDiff;
          m_initialEquipped = new EquippedItems(m_equippedItems);
          CommonUIMain.Instance.ExecuteBack();
        }, null);
    }
    else {
      CommonUIMain.Instance.ExecuteBack();
    }
  }

  /// <summary>
  /// Locks the click gate, then resets the save flags before the data is checked.
  /// </summary>
  void State_InitPrincess() {
    m_exclusive.Lock();
    IsSaved = false;
    CoordinationDiff = 0;
    var princess = DataManager.Instance.User.Princess;
    // With no princess, this step stays the current state and runs again on each Update while the
    // lock is held.
    if(princess == null) {
      return;
    }
    m_equippedItems = new EquippedItems(princess);
    // The baseline is a copy, so edits to the working set leave it unchanged.
    m_initialEquipped = new EquippedItems(m_equippedItems);
    m_defaultEquipped = new EquippedItems(princess, m_ownedItems);
    m_currentState = State_UpdateButtonState;
  }

  /// <summary>
  /// Shows the pressed button of the selected tab and the normal buttons of the other two, then
  /// chains to that tab's list state on the next frame.
  /// </summary>
  void State_UpdateButtonState() {
    switch(m_currentDressupType) {
    case DressupType.HairStyle:
      m_hairButton.gameObject.SetActive(false);
      m_hairButtonPressed.gameObject.SetActive(true);
      m_dressButton.gameObject.SetActive(true);
      m_dressButtonPressed.gameObject.SetActive(false);
      m_accessoryButton.gameObject.SetActive(true);
      m_accessoryButtonPressed.gameObject.SetActive(false);
      m_currentState = State_ShowHairList;
      break;

    case DressupType.Dress:
      m_hairButton.gameObject.SetActive(true);
      m_hairButtonPressed.gameObject.SetActive(false);
      m_dressButton.gameObject.SetActive(false);
      m_dressButtonPressed.gameObject.SetActive(true);
      m_accessoryButton.gameObject.SetActive(true);
      m_accessoryButtonPressed.gameObject.SetActive(false);
      m_currentState = State_ShowDressList;
      break;

    case DressupType.Accessory:
      m_hairButton.gameObject.SetActive(true);
      m_hairButtonPressed.gameObject.SetActive(false);
      m_dressButton.gameObject.SetActive(true);
      m_dressButtonPressed.gameObject.SetActive(false);
      m_accessoryButton.gameObject.SetActive(false);
      m_accessoryButtonPressed.gameObject.SetActive(true);
      m_currentState = State_ShowAccessoryCategory;
      break;
    default:
      // The lock is released before throwing, so an unknown type does not leave the buttons gated.
      m_exclusive.Unlock();
      throw new Belrador.System.Exception.ApplicationError("対応していないドレスアップ種別:" + m_currentDressupType);
    }
  }

  /// <summary>
  /// Clears the state before working, so the list is built once. FixedItem is reset because only
  /// accessory sub-lists have a clear button.
  /// </summary>
  void State_ShowHairList() {
    m_currentState = null;

    var items = GetHairList();

    m_listController.FixedItem = null;
    m_listController.Initialize(items, ShowItemList);
  }

  void State_ShowDressList() {
    m_currentState = null;

    var items = GetDressList();

    m_listController.FixedItem = null;
    m_listController.Initialize(items, ShowItemList);
  }

  /// <summary>
  /// Shows the six category entries, not items; clicking one opens its sub-list.
  /// </summary>
  void State_ShowAccessoryCategory() {
    m_currentState = null;

    var items = GetAccessoryCategoryList();

    m_listController.FixedItem = null;
    m_listController.Initialize(items, ShowItemList);
  }

  /// <summary>
  /// Builds a clear entry that empties one accessory slot and then pushes the shortened accessory
  /// list to the model.
  /// </summary>
  AccessoryCategory CreateClearButton(Action clearFunc) {
    return new AccessoryCategory("はずす", "CLEAR", () => {
      clearFunc();
      var list = m_equippedItems.GetAccessoryList();
      m_princess.Live2DModel.SetAccessories(list);
    });
  }

  /// <summary>
  /// Each accessory sub-list shows the owned items of one accessory type, with a clear entry for
  /// that slot as the list's fixed item.
  /// </summary>
  void State_ShowAccessoryHeadband() {
    m_currentState = null;

    var items = GetAccessoryList(MstItem.AccessoryTypeEnum.Headband);
    m_listController.FixedItem = CreateClearButton( () => {
      m_equippedItems.Headband = Item.NULL_ITEM;
    });
    m_listController.Initialize(items, ShowItemList);
  }

  void State_ShowAccessoryHairband() {
    m_currentState = null;

    var items = GetAccessoryList(MstItem.AccessoryTypeEnum.Hairband);
    m_listController.FixedItem = CreateClearButton( () => {
      m_equippedItems.Hairband = Item.NULL_ITEM;
    });
    m_listController.Initialize(items, ShowItemList);
  }

  void State_ShowAccessoryGlasses() {
    m_currentState = null;

    var items = GetAccessoryList(MstItem.AccessoryTypeEnum.Glasses);
    m_listController.FixedItem = CreateClearButton( () => {
      m_equippedItems.Glasses = Item.NULL_ITEM;
    });
    m_listController.Initialize(items, ShowItemList);
  }

  void State_ShowAccessoryEarring() {
    m_currentState = null;

    var items = GetAccessoryList(MstItem.AccessoryTypeEnum.Earring);
    m_listController.FixedItem = CreateClearButton( () => {
      m_equippedItems.Earring = Item.NULL_ITEM;
    });
    m_listController.Initialize(items, ShowItemList);
  }

  void State_ShowAccessoryNecklace() {
    m_currentState = null;

    var items = GetAccessoryList(MstItem.AccessoryTypeEnum.Necklace);
    m_listController.FixedItem = CreateClearButton( () => {
      m_equippedItems.Necklace = Item.NULL_ITEM;
    });
    m_listController.Initialize(items, ShowItemList);
  }

  void State_ShowAccessoryBroach() {
    m_currentState = null;

    var items = GetAccessoryList(MstItem.AccessoryTypeEnum.Broach);
    m_listController.FixedItem = CreateClearButton( () => {
      m_equippedItems.Brooch = Item.NULL_ITEM;
    });
    m_listController.Initialize(items, ShowItemList);
  }

  /// <summary>
  /// Re-marks the frames on the grid from the working set, skipping category entries, and releases
  /// the lock.
  /// </summary>
  void State_ShowSelected() {
    m_currentState = null;

    var children = m_itemGrid.GetChildList();

    foreach(var child in children) {
      // Get ButtonFrameController
      var frame = child.gameObject.GetComponent<ButtonFrameController>();

      // Set selection state
      if(frame.Item.GetType() != typeof(AccessoryCategory)) {
        frame.IsSelected = m_equippedItems.Contains(frame.Item);
      }
    }

    m_exclusive.Unlock();
  }

  /// <summary>
  /// Coroutine the list controller calls with a page number and that page's items. Yielding after
  /// the clear and after each spawned frame spreads the work over several frames, so the lock is
  /// released only after the whole page is drawn.
  /// </summary>
  IEnumerator ShowItemList(int page, Item[] pageItems) {
    // Clear grid
    GameObjectUtil.ClearGrid(m_itemGrid);

    yield return null;

    foreach(var item in pageItems) {
      // Make prefab instance
      var instance = Instantiate(m_itemPrefab) as GameObject;
      var frame = instance.GetComponent<ButtonFrameController>();

      // Set item to frame
      frame.Item = item;

      // Add to grid
      m_itemGrid.AddChild(instance.transform);
      // Position and scale are reset after parenting, so the grid's Reposition alone lays the
      // frames out.
      instance.transform.localPosition = Vector2.zero;
      instance.transform.localScale = Vector3.one;

      // Category entries never show a selection mark.
      if(item.GetType() != typeof(AccessoryCategory)) {
        frame.IsSelected = m_equippedItems.Contains(item);
      }

      // Set onclick event
      frame.OnItemSelect = OnItemSelect;

      yield return null;
    }

    m_itemGrid.Reposition();

    // Shown as current page over the controller's LastPage, for example 2/5.
    m_pageLabel.text = string.Format("{0}/{1}", page, m_listController.LastPage);

    m_exclusive.Unlock();
  }

  /// <summary>
  /// Handles a click on any grid entry. Category and clear entries run their own action. An owned
  /// item goes into the slot chosen by its item type and then its accessory or parts type; any
  /// other combination throws NotSupportedException.
  /// </summary>
  void OnItemSelect(ButtonFrameController frame) {
    var item = frame.Item;

    Debug.Log(item.MstItem.Name);

    // All marks are cleared first, so only the clicked frame is marked; on a category page no
    // frame is marked.
    ClearSelection();

    if(item.GetType() != typeof(AccessoryCategory)) {
      frame.IsSelected = true;
    }

    if(item is AccessoryCategory) {
      (item as AccessoryCategory).OnClickFunc();
    }
    else {
      // An accessory replaces one slot, and the whole accessory list is then resent, because the
      // model takes all accessories at once.
      if(item.MstItem.ItemType == (int)MstItem.ItemTypeEnum.Accessory) {
        switch(item.MstItem.AccessoryType) {
        case (int)MstItem.AccessoryTypeEnum.Earring:
          m_equippedItems.Earring = item;
          break;
        case (int)MstItem.AccessoryTypeEnum.Necklace:
          m_equippedItems.Necklace = item;
          break;
        case (int)MstItem.AccessoryTypeEnum.Hairband:
          m_equippedItems.Hairband = item;
          break;
        case (int)MstItem.AccessoryTypeEnum.Glasses:
          m_equippedItems.Glasses = item;
          break;
        case (int)MstItem.AccessoryTypeEnum.Headband:
          m_equippedItems.Headband = item;
          break;
        case (int)MstItem.AccessoryTypeEnum.Broach:
          m_equippedItems.Brooch = item;
          break;
        default:
          throw new System.NotSupportedException();
        }

        var list = m_equippedItems.GetAccessoryList();
        Debug.Log("*** codes: " + ((object[])list.ToArray()).ToStrings().Join(","));
        m_princess.Live2DModel.SetAccessories(list);
      }
      else if(item.MstItem.ItemType == (int)MstItem.ItemTypeEnum.ClothesCategory) {
        if(item.MstItem.PartsType == (int)MstItem.PartsTypeEnum.Hair) {
          m_princess.Live2DModel.SetHairStyle(item.MstItemCode);
          m_equippedItems.HairStyle = item;
        }
        else if(item.MstItem.PartsType == (int)MstItem.PartsTypeEnum.Clothes) {
          m_princess.Live2DModel.SetDress(item.MstItemCode);
          m_equippedItems.Dress = item;
        }
        else {
          throw new System.NotSupportedException();
        }
      }
      else {
        throw new System.NotSupportedException();
      }
      // Only real item picks are recorded and play the sound; category and clear entries return
      // before this.
      EquipmentHistory.AddEquipped(item.MstItemCode);
      SoundManager.Instance.PlaySE("SE_020", false);
    }
  }

  void ClearSelection() {
    var children = m_itemGrid.GetChildList();

    foreach(var child in children) {
      // Get ButtonFrameController
      var frame = child.gameObject.GetComponent<ButtonFrameController>();

      // Clear selection state
      frame.IsSelected = false;

    }
  }

  /// <summary>
  /// Hair and dress lists filter owned items by parts type.
  /// </summary>
  Item[] GetHairList() {
    Debug.Log("GetHairList");
    return Array.FindAll(m_ownedItems, (Item item) => item.MstItem.PartsType == (int)MstItem.PartsTypeEnum.Hair);
  }

  Item[] GetDressList() {
    return Array.FindAll(m_ownedItems, (Item item) => item.MstItem.PartsType == (int)MstItem.PartsTypeEnum.Clothes);
  }

  /// <summary>
  /// Each category entry pushes a back behavior under TAG_CATEGORY that reopens the category view,
  /// then switches to its sub-list state. The back behavior ignores its cancel argument.
  /// </summary>
  Item[] GetAccessoryCategoryList() {
    Action<Action> backButtonFunc = (Action cancel) => {
      m_currentDressupType = DressupType.Accessory;
      m_currentState = State_UpdateButtonState;
    };

    var items = new List<Item>();
    items.Add(new AccessoryCategory("イヤリング", "CATE_EARRING", () => {
      Debug.Log("*** earring");
      CommonUIMain.Instance.PushBackButtonBehavior(backButtonFunc, TAG_CATEGORY);
      m_currentState = State_ShowAccessoryEarring;
    }));
    items.Add(new AccessoryCategory("ネックレス", "CATE_NECKLACE", () => {
      Debug.Log("*** necklace");
      CommonUIMain.Instance.PushBackButtonBehavior(backButtonFunc, TAG_CATEGORY);
      m_currentState = State_ShowAccessoryNecklace;
    }));
    items.Add(new AccessoryCategory("髪飾り", "CATE_HAIRBAND", () => {
      Debug.Log("*** hairband");
      CommonUIMain.Instance.PushBackButtonBehavior(backButtonFunc, TAG_CATEGORY);
      m_currentState = State_ShowAccessoryHairband;
    }));
    items.Add(new AccessoryCategory("メガネ", "CATE_GLASSES", () => {
      Debug.Log("*** glasse");
      CommonUIMain.Instance.PushBackButtonBehavior(backButtonFunc, TAG_CATEGORY);
      m_currentState = State_ShowAccessoryGlasses;
    }));
    items.Add(new AccessoryCategory("カチューシャ", "CATE_HEADBAND", () => {
      Debug.Log("*** headband");
      CommonUIMain.Instance.PushBackButtonBehavior(backButtonFunc, TAG_CATEGORY);
      m_currentState = State_ShowAccessoryHeadband;
    }));
    items.Add(new AccessoryCategory("ブローチ", "CATE_BROOCH", () => {
      Debug.Log("*** broach");
      CommonUIMain.Instance.PushBackButtonBehavior(backButtonFunc, TAG_CATEGORY);
      m_currentState = State_ShowAccessoryBroach;
    }));

    return items.ToArray();
  }

  /// <summary>
  /// Matches owned items whose master accessory type equals the requested type.
  /// </summary>
  Item[] GetAccessoryList(MstItem.AccessoryTypeEnum type) {
    return Array.FindAll(m_ownedItems, (Item item) => item.MstItem.AccessoryType == (int)type);
  }

    /// <summary>
    /// True while the working set differs from the last saved or opening baseline.
    /// </summary>
    public override bool IsNeedConfirm() {
      return m_equippedItems.IsChanged(m_initialEquipped);
    }

    public override YesNoDialog ConfirmDialog {
      get {
        return m_confirmDiscardChanges;
      }
    }

    /// <summary>
    /// Puts the model back to the baseline outfit. It leaves m_equippedItems unchanged;
    /// State_InitPrincess rebuilds it on the next InitialDisplay.
    /// </summary>
    public override void DiscardChanges() {
      var live2dModel = m_princess.Live2DModel;
      live2dModel.SetAccessories(m_initialEquipped.GetAccessoryList());
      live2dModel.SetHairStyle(m_initialEquipped.HairStyle.MstItemCode);
      live2dModel.SetDress(m_initialEquipped.Dress.MstItemCode);
    }

}
