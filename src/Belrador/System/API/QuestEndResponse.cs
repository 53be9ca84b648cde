/*
 * Response for a finished quest. ResponseData exposes public fields for the quest code, the
 * rewards and the level-ups. Its nested Rewards and LevelUps types derive from the common types
 * without adding members. ToString prints the quest code first and then the two nested objects.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	public class QuestEndResponse : Belrador.System.API.Internal.APIResponse
	{
		public class ResponseData
		{
			public class Rewards : Belrador.System.API.Common.Rewards
			{
				public Rewards()
				{
				}
			}

			public class LevelUps : Belrador.System.API.Common.LevelUps
			{
				public LevelUps()
				{
				}
			}
			public QuestEndResponse.ResponseData.Rewards rewards;
			public QuestEndResponse.ResponseData.LevelUps level_ups;
			public string mst_quest_code;
			public ResponseData()
			{
			}
			public override string ToString()
			{
				return string.Format("[ResponseData: mst_quest_code={0}, rewards={1}, level_ups={2}]", this.mst_quest_code, this.rewards, this.level_ups);
			}
		}
		public QuestEndResponse.ResponseData data;
		public QuestEndResponse()
		{
		}
		public override string ToString()
		{
			return string.Format("[QuestEndResponse: data={0}]", this.data);
		}
	}
}
