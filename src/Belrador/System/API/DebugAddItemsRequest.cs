namespace Belrador.System.API
{
	/// <summary>
	/// Debug request that grants one of the item whose code is the first argument.
	/// </summary>
	public class DebugAddItemsRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		public RequestData data = new RequestData();

		public override void SetParam(params object[] requestParams)
		{
			data.supply_items = new RequestData.SupplyItemInfo[]
			{
				new RequestData.SupplyItemInfo()
				{
					mst_item_code = (string)requestParams[0],
					num = 1
				}
			};
		}

		public class RequestData
		{
			public SupplyItemInfo[] supply_items;

			public class SupplyItemInfo
			{
				public string mst_item_code;
				public int num;
			}
		}
	}
}
