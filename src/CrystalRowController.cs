/*
 * Displays one crystal product in a row and sends a purchase request with the product's code when
 * its button is pressed.
 */
using UnityEngine;

/// <summary>
/// クリスタル商品の行
/// </summary>
public class CrystalRowController : MonoBehaviour
{
    #region SerializeField

    [SerializeField]
    private ItemIcon m_icon;            // アイコン
    [SerializeField]
    private UILabel m_price;            // 価格
    [SerializeField]
    private UIButton m_purchaseButton;  // 購入ボタン
    [SerializeField]
    private UILabel m_name;             // 商品名

    #endregion

    // 商品情報
    private ShopItem m_shopItem;

    #region Props

    /// <summary>
    /// 商品情報
    /// </summary>
    public ShopItem shopItem
    {
        get
        {
            return m_shopItem;
        }
        // Assigning a product fills the icon, name and price in one step, so value must not be
        // null. For example, a Price of 120 shows as "¥120".
        set
        {
            Debug.Log("set " + value);
            m_shopItem = value;
            m_icon.IconSource = m_shopItem;
            m_name.text = m_shopItem.Name;
            m_price.text = "¥" + m_shopItem.Price.ToString();
        }
    }

    #endregion

    void Awake()
    {
    }

    /// <summary>
    /// 購入ボタン押下時呼び出し
    /// </summary>
    public void OnPurchase()
    {
        // Only a success callback is passed; it does not read the response and only logs the code.
        Server.Instance.ShopsPurchase(m_shopItem.Code,
            (res) =>
            {
                Debug.Log("*** purchase item: " + m_shopItem.Code);
            }, null);
    }
}
