/*
 * Request that takes, by position, an array of unit codes, a reinforcement code and a quest code.
 * SetParam stores the first argument's array by reference, so later edits by the caller show up in
 * data.
 */
using UnityEngine;

namespace Belrador.System.API
{
	public class DebugQuestStartRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		public RequestData data = new RequestData();

		public override void SetParam(params object[] requestParams)
		{
			data.mst_unit_codes = (string[])requestParams[0];
			data.reinforcement_code = (string)requestParams[1];
			data.mst_quest_code = (string)requestParams[2];
		}

		public class RequestData
		{
			public string[] mst_unit_codes;
			public string reinforcement_code;
			public string mst_quest_code;
		}
	}
}
