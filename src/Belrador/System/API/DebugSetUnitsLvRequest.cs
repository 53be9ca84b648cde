/*
 * Request for a debug unit level change. SetParam replaces units with a single entry: unit_id
 * comes from argument 0 and lv from argument 1, and both must be boxed ints.
 */
using UnityEngine;

namespace Belrador.System.API
{
	public class DebugSetUnitsLvRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		public RequestData data = new RequestData();

		public override void SetParam(params object[] requestParams)
		{
			data.units = new RequestData.UnitLv[]
			{
				new RequestData.UnitLv()
				{
					unit_id = (int)requestParams[0],
					lv = (int)requestParams[1]
				} 
			};
		}

		public class RequestData
		{
			public UnitLv[] units;

			public class UnitLv
			{
				public int unit_id;
				public int lv;
			}
		}
	}
}
