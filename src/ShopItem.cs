/*
 * Holds one shop product and presents it both as a list row and as an icon source. Price and
 * IsDiscount compare the discount period with the server's current time on every read, and the
 * icon members delegate to Source, which picks a fixed reward icon by sale type or looks up the
 * sold item. ShopItemExtensions filters and orders arrays of these products by sale type, princess
 * and sort order.
 */
using System;
using UnityEngine;

/// <summary>
/// A product of the shop list (server data or MstShop.ToShopItem). The fields carry the server's
/// key names.
/// </summary>
public class ShopItem : IListItem, IIconSource
{
	/// <summary>
	/// The sale_type values.
	/// </summary>
	public enum SaleTypeEnum
	{
		Crystal = 1,
		StaminaRecover = 2,
		UnitExpansion = 3,
		WeaponExpansion = 4,
		FriendExpansion = 5,
		Item = 6,
	}

	private string code;
	private string name;
	private string apple_product_id;
	private string android_product_id;
	private int sale_type;
	private int buy_type;
	private int sale_num;
	private string mst_item_code;
	private int price;
	private string sale_start_at;
	private string sale_end_at;
	private bool buyable;
	private int order;
	private int discount_price;
	private string discount_sale_start_at;
	private string discount_sale_end_at;
	private string mst_princess_code;
	private bool m_soldOut;

	public string Code { get { return code; } set { code = value; } }
	public string Name { get { return name; } set { name = value; } }
	public string AppleProductId { get { return apple_product_id; } set { apple_product_id = value; } }
	public string AndroidProductId { get { return android_product_id; } set { android_product_id = value; } }
	public int SaleType { get { return sale_type; } set { sale_type = value; } }
	public int BuyType { get { return buy_type; } set { buy_type = value; } }
	public int SaleNum { get { return sale_num; } set { sale_num = value; } }
	public string MstItemCode { get { return mst_item_code; } set { mst_item_code = value; } }
	public string SaleStartAt { get { return sale_start_at; } set { sale_start_at = value; } }
	public string SaleEndAt { get { return sale_end_at; } set { sale_end_at = value; } }
	public bool Buyable { get { return buyable; } set { buyable = value; } }
	public int Order { get { return order; } set { order = value; } }
	public int DiscountPrice { get { return discount_price; } set { discount_price = value; } }
	public string DiscountSaleStartAt { get { return discount_sale_start_at; } set { discount_sale_start_at = value; } }
	public string DiscountSaleEndAt { get { return discount_sale_end_at; } set { discount_sale_end_at = value; } }
	public string MstPrincessCode { get { return mst_princess_code; } set { mst_princess_code = value; } }

	/// <summary>
	/// The discount price while the discount period runs, otherwise the normal price.
	/// </summary>
	public int Price
	{
		// The setter sets only the normal price; reading gives discount_price while IsDiscount
		// holds, so price 500 with discount_price 300 reads as 300 inside the period and 500 after
		// it.
		get { return IsDiscount ? discount_price : price; }
		set { price = value; }
	}

	public bool IsDiscount
	{
		// A discount needs an end time; an empty start bound is open, so the discount then runs
		// from any earlier time up to the end, the end itself excluded.
		get { return !string.IsNullOrEmpty(discount_sale_end_at) && DateUtil.IsBetween(ServerDate.Now, discount_sale_start_at, discount_sale_end_at); }
	}

	/// <summary>
	/// Converts the raw end string through the ToDateTime extension on each read.
	/// </summary>
	public DateTime SaleEndDate { get { return sale_end_at.ToDateTime(); } }
	public DateTime DiscountSaleEndDate { get { return discount_sale_end_at.ToDateTime(); } }

	/// <summary>
	/// Set by the item shop for items already owned.
	/// </summary>
	public bool SoldOut { get { return m_soldOut; } set { m_soldOut = value; } }

	/// <summary>
	/// The item sold, or the reward icon of the other sale types.
	/// </summary>
	private IIconSource Source
	{
		get
		{
			// Crystal, stamina and the expansion types map to fixed icons; Item and any unknown
			// sale_type fall through to the item of mst_item_code.
			switch ((SaleTypeEnum)sale_type)
			{
			case SaleTypeEnum.Crystal:
				return OtherItem.Crystal;
			case SaleTypeEnum.StaminaRecover:
				return OtherItem.RecoverStamina;
			case SaleTypeEnum.UnitExpansion:
				return OtherItem.ExtMaxUnits;
			case SaleTypeEnum.WeaponExpansion:
				return OtherItem.ExtMaxWeapons;
			case SaleTypeEnum.FriendExpansion:
				return OtherItem.ExtMaxFriend;
			default:
				return MstItem.FindByCode(mst_item_code);
			}
		}
	}

	/// <summary>
	/// The product is its own icon source, so each icon read below goes through Source on every
	/// access.
	/// </summary>
	public IIconSource IconSource { get { return this; } }
	/// <summary>
	/// An empty item code gives an empty description instead of an item lookup.
	/// </summary>
	public string Description { get { return string.IsNullOrEmpty(mst_item_code) ? string.Empty : MstItem.FindByCode(mst_item_code).Description; } }
	public bool CanSubmit { get { return true; } }
	public int Count { get { return sale_num; } }

	public Texture IconTexture { get { return Source.IconTexture; } }
	public int ElementType { get { return Source.ElementType; } }
	public int Rarity { get { return Source.Rarity; } }
	public int Level { get { return Source.Level; } }
	public int Job { get { return Source.Job; } }
	/// <summary>
	/// Shop products never report the protected state.
	/// </summary>
	public bool IsProtected { get { return false; } }

	public override string ToString()
	{
		// Prints the raw price fields, not the discount-aware Price.
		return string.Format("[ShopItem: code={0}, name={1}, sale_type={2}, sale_num={3}, mst_item_code={4}, price={5}, discount_price={6}]", code, name, sale_type, sale_num, mst_item_code, price, discount_price);
	}
}

public static class ShopItemExtensions
{
	public static ShopItem[] FilterCrystals(this ShopItem[] items)
	{
		// FindAll returns a new array, empty when nothing matches.
		return Array.FindAll(items, item => item.SaleType == (int)ShopItem.SaleTypeEnum.Crystal);
	}

	public static ShopItem[] FilterItems(this ShopItem[] items)
	{
		return Array.FindAll(items, item => item.SaleType == (int)ShopItem.SaleTypeEnum.Item);
	}

	/// <summary>
	/// Items for the given princess, and items for any princess.
	/// </summary>
	public static ShopItem[] FilterByPrincess(this ShopItem[] items, string princessCode)
	{
		// Products with no princess code match every princess; the others need an exact code
		// match.
		return Array.FindAll(items, item => string.IsNullOrEmpty(item.MstPrincessCode) || item.MstPrincessCode == princessCode);
	}

	public static ShopItem[] OrderBySortOrder(this ShopItem[] items)
	{
		// OrderBy is stable, so products with equal Order keep their input order.
		return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(items, item => item.Order));
	}

	public static ShopItem GetUnitExpansion(this ShopItem[] items)
	{
		// Find returns the first match, or null when the array holds none.
		return Array.Find(items, item => item.SaleType == (int)ShopItem.SaleTypeEnum.UnitExpansion);
	}

	public static ShopItem GetWeaponExpansion(this ShopItem[] items)
	{
		return Array.Find(items, item => item.SaleType == (int)ShopItem.SaleTypeEnum.WeaponExpansion);
	}

	public static ShopItem GetFriendExpansion(this ShopItem[] items)
	{
		return Array.Find(items, item => item.SaleType == (int)ShopItem.SaleTypeEnum.FriendExpansion);
	}

	public static ShopItem GetStaminaRecover(this ShopItem[] items)
	{
		return Array.Find(items, item => item.SaleType == (int)ShopItem.SaleTypeEnum.StaminaRecover);
	}
}
