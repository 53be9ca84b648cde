/*
 * Shows one shop item's crystal count and price on two labels, and when its button is pressed
 * passes that same item to the purchase procedure given in SetItem.
 */
using UnityEngine;

public class BattleCrystalShopFrame : MonoBehaviour {
	
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_PriceLabel;
	
	private PurchaseProcedure m_purchaseProc;
	private ShopItem m_ShopItem;
	
	/// <summary>
	/// 商品のセット
	/// </summary>
	public void SetItem(PurchaseProcedure p, ShopItem s){
		m_purchaseProc = p;
		m_ShopItem = s;
		m_NameLabel.text = string.Format("クリスタル{0}個",m_ShopItem.SaleNum);
		m_PriceLabel.text = m_ShopItem.Price.ToString();
	}

	/// <summary>
	/// 購入ボタンを押した時の処理
	/// </summary>
	public void OnPurchase(){
		// SetItem must have run first, or both the procedure and the item are still null here.
		m_purchaseProc.Purchase(m_ShopItem);
	}
}
