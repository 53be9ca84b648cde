using Soomla.Store;

/// <summary>
/// The store's assets. The store stand-in reads none of them, so the shop items are not kept.
/// </summary>
public class StoreItem : IStoreAssets
{
    private static StoreItem m_instance;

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
    }
}
