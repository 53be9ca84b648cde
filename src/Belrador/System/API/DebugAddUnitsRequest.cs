/*
 * Request for a debug call that supplies units. SetParam replaces supply_units with a one-element
 * array. That element takes its code from the first argument, and its count is fixed at 1.
 */
using UnityEngine;

namespace Belrador.System.API
{
	public class DebugAddUnitsRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		public RequestData data = new RequestData();

		public override void SetParam(params object[] requestParams)
		{
			data.supply_units = new RequestData.SupplyUnitInfo[]
			{
				new RequestData.SupplyUnitInfo()
				{
					mst_unit_code = (string)requestParams[0],
					num = 1
				} 
			};
		}

		public class RequestData
		{
			public SupplyUnitInfo[] supply_units;

			public class SupplyUnitInfo
			{
				public string mst_unit_code;
				public int num;
			}
		}
	}
}
