/*
 * Request for a debug edit of user values. SetParam reads seven boxed ints in a fixed order. It
 * puts them into a new UpdateInfos that replaces the one built by the field initializer.
 */
using UnityEngine;

namespace Belrador.System.API
{
	public class DebugUpdateUserRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		public RequestData data = new RequestData();

		public override void SetParam(params object[] requestParams)
		{
			// Positions are 0 gold, 1 lv, 2 stamina, 3 charged_crystal, 4 no_charged_crystal, 5
			// friend_point and 6 event_point. Fewer than seven arguments throws
			// IndexOutOfRangeException.
			data.infos = new RequestData.UpdateInfos()
			{
				gold = (int)requestParams[0],
				lv = (int)requestParams[1],
				stamina = (int)requestParams[2],
				charged_crystal = (int)requestParams[3],
				no_charged_crystal = (int)requestParams[4],
				friend_point = (int)requestParams[5],
				event_point = (int)requestParams[6]
			};
		}

		public class RequestData
		{
			public UpdateInfos infos = new UpdateInfos();

			public class UpdateInfos
			{
				public int gold;
				public int lv;
				public int stamina;
				public int charged_crystal;
				public int no_charged_crystal;
				public int friend_point;
				public int event_point;
			}
		}
	}
}
