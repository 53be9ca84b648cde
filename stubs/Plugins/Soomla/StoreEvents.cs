// Stand-in for Soomla Store's purchase call and events: a purchase started here is never paid;
// the events fire only when a caller (a test) invokes them.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public class PurchasableVirtualItem
	{
		public string ItemId;
	}

	public static class StoreInventory
	{
		public static void BuyItem(string itemId)
		{
		}
	}

	public static class StoreEvents
	{
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
		public static Action<int> OnUnexpectedStoreError = delegate { };
	}
}
