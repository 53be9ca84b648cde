/*
 * Tracks one in-app purchase at a time as a singleton whose fields are written to the
 * purchase_states SQLite table on each state change. A purchase runs StartPurchase, then store
 * events reach OnMarketPurchase or the cancel and error handlers, which all end in EndPayment and
 * the callback given to StartPurchase. After success, StartReceiptValidation sends the token and
 * receipt to the server and EndValidation records the outcome. On first access Instance reloads
 * the newest saved row, so HasUnfinishedPurchase can tell after a restart that a purchase still
 * needs finishing.
 */
using System;
using System.Collections.Generic;
using Belrador.System.API;
using Soomla.Store;

/// <summary>
/// The state of the current in-app purchase, saved in a local table at every step so that a
/// purchase cut off by the app stopping can be resumed.
/// </summary>
public class PurchaseState
{
    /// <summary>
    /// Stored as its integer value in the state column, so reordering or inserting members changes
    /// how rows already saved are read back.
    /// </summary>
    public enum StateEnum
    {
        BeforePurchase,
        PaymentStarted,
        PaymentSucceeded,
        PaymentCancelled,
        PaymentError,
        ValidationRequested,
        ValidationSucceeded,
        ValidationFailed,
    }

    /// <summary>
    /// Save builds its row values in this same column order, so the two lists must change together.
    /// </summary>
    private static SQLiteTableUtil<PurchaseState> m_table = new SQLiteTableUtil<PurchaseState>("purchase_states",
        new List<SQLiteTableUtil<PurchaseState>.ColumnInfo>
        {
            new SQLiteTableUtil<PurchaseState>.ColumnInfo { Name = "id", ColumnType = SQLiteTableUtil<PurchaseState>.ColType.Text, IsPrimaryKey = true },
            new SQLiteTableUtil<PurchaseState>.ColumnInfo { Name = "state", ColumnType = SQLiteTableUtil<PurchaseState>.ColType.Integer },
            new SQLiteTableUtil<PurchaseState>.ColumnInfo { Name = "mst_shop_code", ColumnType = SQLiteTableUtil<PurchaseState>.ColType.Text },
            new SQLiteTableUtil<PurchaseState>.ColumnInfo { Name = "purchase_token", ColumnType = SQLiteTableUtil<PurchaseState>.ColType.Text },
            new SQLiteTableUtil<PurchaseState>.ColumnInfo { Name = "receipt", ColumnType = SQLiteTableUtil<PurchaseState>.ColType.Text },
            new SQLiteTableUtil<PurchaseState>.ColumnInfo { Name = "updated_at", ColumnType = SQLiteTableUtil<PurchaseState>.ColType.Text },
        });

    private static PurchaseState m_instance;

    private string m_id;
    private string m_shopCode;
    private string m_purchaseToken;
    private string m_receipt;
    private Action<StateEnum> m_paymentCallback;

    public static PurchaseState Instance
    {
        get
        {
            // RestoreLastState queries the table, so CreateTable must have run before the first
            // access.
            if (m_instance == null)
            {
                m_instance = new PurchaseState();
                m_instance.RestoreLastState();
            }
            return m_instance;
        }
    }

    private PurchaseState()
    {
        // The singleton is created once, so each handler is attached once; a cancel and a store
        // error both end the pending payment.
        StoreEvents.OnMarketPurchase += OnMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled += (item) => EndPayment(StateEnum.PaymentCancelled);
        StoreEvents.OnUnexpectedStoreError += (errorCode) => EndPayment(StateEnum.PaymentError);
    }

    public static void CreateTable()
    {
        m_table.CreateTable();
    }

    public static void DropTable()
    {
        m_table.DropTable();
    }

    public bool IsInitialized { get; private set; }

    public StateEnum CurrentState { get; set; }

    public ShopItem CurrentShopItem
    {
        get { return string.IsNullOrEmpty(m_shopCode) ? null : MstShop.FindByCode(m_shopCode).ToShopItem(); }
    }

    /// <summary>
    /// A purchase was started and neither cancelled nor validated.
    /// </summary>
    public bool HasUnfinishedPurchase
    {
        get
        {
            // A fresh state from CreateNewState has no shop code and reads as finished;
            // PaymentError, ValidationFailed and the in-between states still count as unfinished.
            return !string.IsNullOrEmpty(m_shopCode)
                && CurrentState != StateEnum.PaymentCancelled
                && CurrentState != StateEnum.ValidationSucceeded;
        }
    }

    public void Save()
    {
        // Each save writes the current fields plus the server time as updated_at, under the id set
        // by CreateNewState or RestoreLastState.
        m_table.ImportTable(() => new object[]
        {
            m_id, (int)CurrentState, m_shopCode, m_purchaseToken, m_receipt, ServerDate.Now.ToISO8601()
        });
    }

    public void CreateNewState()
    {
        m_id = Guid.NewGuid().ToString();
        m_shopCode = null;
        m_purchaseToken = null;
        m_receipt = null;
        CurrentState = StateEnum.BeforePurchase;
        Save();
    }

    /// <summary>
    /// Reads the last saved state, or starts a new one when none was saved.
    /// </summary>
    public void RestoreLastState()
    {
        // The highest rowid is the most recently inserted row; its columns are copied straight
        // into the fields.
        var found = SQLiteUtil.Find(string.Format("SELECT * FROM {0} ORDER BY rowid DESC LIMIT 1", m_table.TableName), null, q =>
        {
            m_id = SQLiteTableUtil<PurchaseState>.GetString(q, "id");
            CurrentState = (StateEnum)SQLiteTableUtil<PurchaseState>.GetInteger(q, "state");
            m_shopCode = SQLiteTableUtil<PurchaseState>.GetString(q, "mst_shop_code");
            m_purchaseToken = SQLiteTableUtil<PurchaseState>.GetString(q, "purchase_token");
            m_receipt = SQLiteTableUtil<PurchaseState>.GetString(q, "receipt");
            return true;
        }).ToArray();
        // An empty table starts a new state, which also saves a first row.
        if (found.Length == 0)
        {
            CreateNewState();
        }
        IsInitialized = true;
    }

    /// <summary>
    /// Asks the server whether the item may be bought at this age (monthly limits).
    /// </summary>
    public void CanPurchase(ShopItem item, int age, Action<bool> callback)
    {
        Server.Instance.ShopsPreparePayment(item.Code, age,
            (res) => callback(res.Data.Result),
            (message, errorCode) => callback(false),
            () => callback(false));
    }

    /// <summary>
    /// Starts the store payment; callback gets PaymentSucceeded, PaymentCancelled or PaymentError.
    /// </summary>
    public void StartPurchase(ShopItem item, Action<StateEnum> callback)
    {
        m_shopCode = item.Code;
        m_purchaseToken = null;
        m_receipt = null;
        CurrentState = StateEnum.PaymentStarted;
        // Saving PaymentStarted before calling the store means a purchase cut off inside the store
        // dialog is still found by RestoreLastState.
        Save();
        m_paymentCallback = callback;
        StoreInventory.BuyItem(item.Code);
    }

    /// <summary>
    /// Sends the receipt to the server, which grants the crystals.
    /// </summary>
    public void StartReceiptValidation(Action<StateEnum> callback)
    {
        CurrentState = StateEnum.ValidationRequested;
        Save();
        // On iPhone the base64 receipt is also decoded to bytes; on other devices only the receipt
        // string is sent.
        byte[] receiptIOS = (ClientInfo.DeviceType.IsIPhone && m_receipt != null) ? Convert.FromBase64String(m_receipt) : null;
        // A failed request is saved as ValidationFailed, so HasUnfinishedPurchase stays true and
        // validation can be started again.
        Server.Instance.ShopsAfterPayment(m_shopCode, m_purchaseToken, receiptIOS, m_receipt,
            (res) => EndValidation(StateEnum.ValidationSucceeded, callback),
            () => EndValidation(StateEnum.ValidationFailed, callback));
    }

    private void EndValidation(StateEnum state, Action<StateEnum> callback)
    {
        CurrentState = state;
        Save();
        callback(state);
    }

    private void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
    {
        string value;
        // A missing extra dictionary or key leaves the token or receipt null; iPhone reads
        // receiptBase64, other devices originalJson.
        m_purchaseToken = (extra != null && extra.TryGetValue("token", out value)) ? value : null;
        m_receipt = (extra != null && extra.TryGetValue(ClientInfo.DeviceType.IsIPhone ? "receiptBase64" : "originalJson", out value)) ? value : null;
        EndPayment(StateEnum.PaymentSucceeded);
    }

    private void EndPayment(StateEnum state)
    {
        // Store events with no purchase waiting, or a second event for the same purchase, are
        // ignored, because the callback is cleared before it runs.
        if (m_paymentCallback == null)
        {
            return;
        }
        var callback = m_paymentCallback;
        m_paymentCallback = null;
        CurrentState = state;
        Save();
        callback(state);
    }
}
