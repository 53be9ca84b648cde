/*
 * Signed request that starts a quest. RequestData holds the quest code, the party index and a
 * reinforcement user id, and SetParam fills all three from positional params. Data has only a
 * getter and the field is private, so the RequestData created up front is never replaced.
 */
namespace Belrador.System.API
{
	public class QuestStartRequest : Belrador.System.API.Internal.APIRequestWithSign
	{
		public class RequestData
		{
			private string mst_quest_code;
			private int party_index;
			private int reinforcement_user_id;
			public string MstQuestCode
			{
				get
				{
					return this.mst_quest_code;
				}
				set
				{
					this.mst_quest_code = value;
				}
			}
			public int PartyIndex
			{
				get
				{
					return this.party_index;
				}
				set
				{
					this.party_index = value;
				}
			}
			public int ReinforcementUserId
			{
				get
				{
					return this.reinforcement_user_id;
				}
				set
				{
					this.reinforcement_user_id = value;
				}
			}
			public RequestData()
			{
			}
			public override string ToString()
			{
				return string.Format("[RequestData: mst_quest_code={0}, party_index={1}, reinforcement_user_id={2}]", this.mst_quest_code, this.party_index, this.reinforcement_user_id);
			}
		}
		private QuestStartRequest.RequestData data = new QuestStartRequest.RequestData();
		public QuestStartRequest.RequestData Data
		{
			get
			{
				return this.data;
			}
		}
		public QuestStartRequest()
		{
		}
		/// <summary>
		/// [0] is the string quest code, and null passes the reference cast. [1] is the int party
		/// index and [2] the int reinforcement user id. A wrong type in any slot throws
		/// InvalidCastException.
		/// </summary>
		public override void SetParam(params object[] requestParams)
		{
			this.data.MstQuestCode = (string)requestParams[0];
			this.data.PartyIndex = (int)requestParams[1];
			this.data.ReinforcementUserId = (int)requestParams[2];
		}
	}
}
