/*
 * Request whose SetParam copies the first argument into data.quest_type. That argument must be a
 * boxed int, or unboxing throws.
 */
using UnityEngine;

namespace Belrador.System.API
{
	public class DebugOpenAllQuestsRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		public RequestData data = new RequestData();

		public override void SetParam(params object[] requestParams)
		{
			data.quest_type = (int)requestParams[0];
		}

		public class RequestData
		{
			public int quest_type;
		}
	}
}
