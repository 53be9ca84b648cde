/*
 * Builds a signed continue request whose body carries one battle history id, filled in by
 * SetParam.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	public class QuestsContinueRequest : APIRequestWithSign
	{
		public QuestsContinueRequest()
		{
		}
		
		/// <summary>
		/// Exposed without a setter, so every SetParam call overwrites this one instance.
		/// </summary>
		private RequestData data = new RequestData();
		public RequestData Data
		{
			get
			{
				return data;
			}
		}
		
		public override void SetParam(params object[] requestParams)
		{
			// Requires a boxed int as the first argument; any other type makes the cast throw.
			data.BattleHistoryId = (int)requestParams[0];
		}

		public class RequestData
		{
			public RequestData()
			{
			}
			private int battle_history_id;

			public int BattleHistoryId
			{
				get
				{
					return battle_history_id;
				}
				set
				{
					battle_history_id = value;
				}
			}

			public override string ToString()
			
			{
				return string.Format("[RequestData: battle_history_id={0}]", battle_history_id);
			}
		}
	}
}
