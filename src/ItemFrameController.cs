/*
 * Draws one item or product tile shared by the item box, crystal shop and item shop lists, and
 * forwards its button press to a callback set by the caller. The Item setter (or Draw) fills the
 * icon, name, description and sold-out state. The FrameType setter then shows the panel group for
 * that screen and writes its count, price or unit from the item. Because the FrameType setter
 * reads the item, callers set Item first, as both list screens do.
 */
using UnityEngine;
using System;

public class ItemFrameController : MonoBehaviour
{
    /// <summary>
    /// アイテム画像の種類
    /// </summary>
    public enum FrameTypeEnum
    {
        /// <summary> アイテムボックス </summary>
        ItemBox,
        /// <summary> クリスタルショップ </summary>
        CrystalShop,
        /// <summary> アイテムショップ </summary>
        ItemShop,
        /// <summary> メッセージボックス </summary>
        MessageBox
    }

    #region Editor のパラメーター

    [SerializeField]
    private ItemIcon m_icon;                // アイコン
    [SerializeField]
    private UILabel m_itemName;             // アイテム名
    [SerializeField]
    private UILabel m_itemCountInItemBox;   // アイテム個数
    [SerializeField]
    private UILabel m_itemDenominationInItemBox;   // アイテム呼称
    [SerializeField]
    private UILabel m_itemPriceInCrystalShoop;    // クリスタル商品価格
    [SerializeField]
    private UILabel m_itemCountInItemShop;     // アイテム商品の個数
    [SerializeField]
    private UILabel m_itemPriceInItemShop;    // アイテム商品価格
    [SerializeField]
    private UILabel m_itemDescription;      // 説明
    [SerializeField]
    private UIButton m_submitButton;        // 決定ボタン
    [SerializeField]
    private UILabel m_buttonLabel;          // 決定ボタンのラベル
    [SerializeField]
    private UISprite m_soldOut;             // 売り切れ時に表示するオブジェクト
    [SerializeField]
    private UIWidget m_forItemShop;         // アイテム商品表示部品のまとめオブジェクト
    [SerializeField]
    private UIWidget m_forCrystalShop;      // クリスタル商品表示部品のまとめオブジェクト
    [SerializeField]
    private UIWidget m_forItemBox;          // アイテムボックス商品表示部品のまとめオブジェクト

    #endregion

    // アイテム画像の種類
    private FrameTypeEnum m_frameType;
    // 決定ボタン押下時のコールバック
    private Action<ItemFrameController> m_onSubmitFunc;
    // アイテム情報
    private IListItem m_item;

    #region プロパティ

    /// <summary>
    /// アイテム画像の種類
    /// </summary>
    /// <value>
    /// The type of the frame.
    /// </value>
    public FrameTypeEnum FrameType
    {
        get
        {
            return m_frameType;
        }

        set
        {
            m_frameType = value;
            // ItemBox, CrystalShop and ItemShop each show exactly one group; MessageBox hides all
            // three.
            m_forItemBox.gameObject.SetActive(m_frameType == FrameTypeEnum.ItemBox);
            m_forCrystalShop.gameObject.SetActive(m_frameType == FrameTypeEnum.CrystalShop);
            m_forItemShop.gameObject.SetActive(m_frameType == FrameTypeEnum.ItemShop);

            // Reads m_item, so an item must already be assigned or this throws
            // NullReferenceException.
            DrawCountAndPrice();
        }
    }

    /// <summary>
    /// アイテム情報
    /// </summary>
    /// <value>
    /// The item.
    /// </value>
    public IListItem Item
    {
        get
        {
            return m_item;
        }
        set
        {
            m_item = value;

            m_icon.IconSource = m_item.IconSource;
            m_itemName.text = m_item.Name;
            m_itemDescription.text = m_item.Description;
            // CanSubmit decides whether the button exists at all. For a ShopItem, SoldOut can also
            // leave it visible but disabled.
            m_submitButton.gameObject.SetActive(m_item.CanSubmit);

            var shopItem = value as ShopItem;
            if (shopItem != null)
            {
                // A sold-out product shows the sold-out sprite, gets a gray icon and a disabled
                // button.
                m_soldOut.gameObject.SetActive(shopItem.SoldOut);
                if (shopItem.SoldOut)
                {
                    m_icon.SetColor(Color.gray);
                }
                m_submitButton.isEnabled = !shopItem.SoldOut;
            }
        }
    }

    /// <summary>
    /// 与えられたアイテム画像の表示
    /// </summary>
    /// <param name="item">アイテム情報</param>
    public void Draw(IListItem item)
    {
        // Sets the same fields as the Item setter but does not redraw the count or price labels.
        // Set FrameType again to refresh them.
        m_item = item;
        m_icon.IconSource = m_item.IconSource;
        m_itemName.text = m_item.Name;
        m_itemDescription.text = m_item.Description;
        m_submitButton.gameObject.SetActive(m_item.CanSubmit);

        var shopItem = item as ShopItem;
        if (shopItem != null)
        {
            m_soldOut.gameObject.SetActive(shopItem.SoldOut);
            if (shopItem.SoldOut)
            {
                m_icon.SetColor(Color.gray);
            }
            m_submitButton.isEnabled = !shopItem.SoldOut;
        }
    }

    /// <summary>
    /// 決定ボタン押下時のコールバック
    /// </summary>
    /// <value>
    /// The on submit.
    /// </value>
    public Action<ItemFrameController> OnSubmit
    {
        set
        {
            m_onSubmitFunc = value;
        }
    }

    /// <summary>
    /// 決定ボタンのテキスト
    /// </summary>
    /// <value>
    /// The submit button text.
    /// </value>
    public string SubmitButtonText
    {
        get
        {
            return m_buttonLabel.text;
        }
        set
        {
            m_buttonLabel.text = value;
        }
    }

    /// <summary>
    /// アイテム画像をグレーにするかどうか
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is grayout; otherwise, <c>false</c>.
    /// </value>
    public bool IsGrayout
    {
        set
        {
            // 白は元の色、グレーはグレーアウトされます
            Color c = value ? Color.gray : Color.white;
            // Needs a UIWidget on this same GameObject; gray or white is applied as that widget's
            // color.
            UIWidget g = GetComponent<UIWidget>();
            g.color = c;
        }
    }

    #endregion

    void Awake()
    {
    }

    /// <summary>
    /// アイテム情報から商品の種類やアイテム個数、金額、呼称などを描画する
    /// </summary>
    private void DrawCountAndPrice()
    {
        // Fills only the labels inside the group FrameType just showed. For example, an ItemBox
        // frame for a plain item with Count 3 shows "3" with the unit "個", while a MessageBoxItem
        // shows its own Denomination instead.
        switch (m_frameType)
        {
            case FrameTypeEnum.CrystalShop:
                m_itemPriceInCrystalShoop.text = m_item.Price.ToString();
                break;

            case FrameTypeEnum.ItemBox:
                m_itemCountInItemBox.text = m_item.Count.ToString();
                // アイテム呼称
                if (m_item is MessageBoxItem)
                {
                    // 扱いやすいように、アイテム情報をメッセージの情報プロファイルに変換します
                    var item = m_item as MessageBoxItem;
                    m_itemDenominationInItemBox.text = item.Denomination;
                }
                else
                {
                    // それ以外のアイテムは「個」で表示する
                    m_itemDenominationInItemBox.text = "個";
                }
                break;

            case FrameTypeEnum.ItemShop:
                m_itemCountInItemShop.text = m_item.Count.ToString();
                m_itemPriceInItemShop.text = m_item.Price.ToString();
                break;

            case FrameTypeEnum.MessageBox:
                break;

            // Reached only by a FrameTypeEnum value outside the four declared names, such as one
            // made by casting an integer.
            default:
                // ありえないのでここに来ることはない
                throw new NotSupportedException("サポートしていないフレームのタイプ:" + m_frameType);
        }
    }

    /// <summary>
    /// 決定ボタン押下時のコールバックを呼び出す
    /// </summary>
    public void InvokeSubmitFunc()
    {
        if (m_onSubmitFunc != null)
        {
            // Passes this frame so the handler can read Item, as CrystalShopMain.OnPurchase does.
            // With no callback set, a press does nothing.
            m_onSubmitFunc(this);
        }
    }
}
