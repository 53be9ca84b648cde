/*
 * Signed request about one battle history entry, carrying its id and a bool exp flag. Data is
 * getter-only over a RequestData created up front.
 */
namespace Belrador.System.API
{
	public class QuestsBattleHistoryRequest : Belrador.System.API.Internal.APIRequestWithSign
	{
		public class RequestData
		{
			private int battle_history_id;
			private bool exp;
			public int BattleHistoryId
			{
				get
				{
					return this.battle_history_id;
				}
				set
				{
					this.battle_history_id = value;
				}
			}
			public bool Exp
			{
				get
				{
					return this.exp;
				}
				set
				{
					this.exp = value;
				}
			}
			public RequestData()
			{
			}
			public override string ToString()
			{
				return string.Format("[RequestData: battle_history_id={0}, exp={1}]", this.battle_history_id, this.exp);
			}
		}
		private QuestsBattleHistoryRequest.RequestData data = new QuestsBattleHistoryRequest.RequestData();
		public QuestsBattleHistoryRequest.RequestData Data
		{
			get
			{
				return this.data;
			}
		}
		public QuestsBattleHistoryRequest()
		{
		}
		/// <summary>
		/// [0] is a boxed int battle history id and [1] a boxed bool. A wrong type throws
		/// InvalidCastException, and a null slot throws NullReferenceException on unboxing.
		/// </summary>
		public override void SetParam(params object[] requestParams)
		{
			this.data.BattleHistoryId = (int)requestParams[0];
			this.data.Exp = (bool)requestParams[1];
		}
	}
}
