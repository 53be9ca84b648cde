/*
 * Request for a debug weapon level change. SetParam replaces weapons with a single entry: item_id
 * comes from argument 0 and lv from argument 1, and both must be boxed ints.
 */
using UnityEngine;

namespace Belrador.System.API
{
	public class DebugSetWeaponsLvRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		public RequestData data = new RequestData();

		public override void SetParam(params object[] requestParams)
		{
			data.weapons = new RequestData.WeaponLv[]
			{
				new RequestData.WeaponLv()
				{
					item_id = (int)requestParams[0],
					lv = (int)requestParams[1]
				} 
			};
		}

		public class RequestData
		{
			public WeaponLv[] weapons;

			public class WeaponLv
			{
				public int item_id;
				public int lv;
			}
		}
	}
}
