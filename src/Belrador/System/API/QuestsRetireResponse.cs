/*
 * Holds the retire reply: quest code, rewards and level ups, in public fields with no ToString
 * override.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	public class QuestsRetireResponse : APIResponse
	{
		public ResponseData data;

		public class ResponseData
		{
			public string mst_quest_code;
			public Rewards rewards;
			public LevelUps level_ups;
		}
	}
}
