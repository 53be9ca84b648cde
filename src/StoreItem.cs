using System;
using Soomla.Store;

/// <summary>
/// The goods handed to the store: one per shop item, identified by its code.
/// </summary>
public class StoreItem : IStoreAssets
{
    private static StoreItem m_instance;

    private PurchasableVirtualItem[] m_goods = new PurchasableVirtualItem[0];

    public static StoreItem Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new StoreItem();
            }
            return m_instance;
        }
    }

    public void Initialize(ShopItem[] shopItems)
    {
        m_goods = Array.ConvertAll(shopItems, (item) => new PurchasableVirtualItem { ItemId = item.Code });
    }
}
