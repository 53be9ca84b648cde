/*
 * Request for a debug login-bonus change. SetParam swaps in a fresh UpdateInfos that holds only
 * total_login_days from argument 0. As a result, last_login_date is null whatever it held before.
 */
using UnityEngine;

namespace Belrador.System.API
{
	public class DebugUpdateUserLoginBonusRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		public RequestData data = new RequestData();

		public override void SetParam(params object[] requestParams)
		{
			data.infos = new RequestData.UpdateInfos()
			{
				total_login_days = (int)requestParams[0],
			};
		}

		public class RequestData
		{
			public UpdateInfos infos = new UpdateInfos();

			public class UpdateInfos
			{
				public int total_login_days;
				public string last_login_date;
			}
		}
	}
}
