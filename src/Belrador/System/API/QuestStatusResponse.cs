/*
 * Holds a quest status reply: one ResponseData with a battle history id, a quest code and a
 * boolean status, and a ToString that nests the inner data's text.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	public class QuestStatusResponse : APIResponse
	{
		/// <summary>
		/// Starts null until the setter runs, so ToString then prints an empty value, since
		/// string.Format writes null arguments as empty text.
		/// </summary>
		private ResponseData data;

		public ResponseData Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value;
			}
		}

		public override string ToString()
		{
			return string.Format("[QuestStatusResponse: data={0}]", data);
		}

		public class ResponseData : APIResponseData
		{
			public ResponseData()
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

			private string mst_quest_code;

			public string MstQuestCode
			{
				get
				{
					return mst_quest_code;
				}
				set
				{
					mst_quest_code = value;
				}
			}

			private bool status;

			public bool Status
			{
				get
				{
					return status;
				}
				set
				{
					status = value;
				}
			}

			public override string ToString()
			{
				return string.Format("[ResponseData: battle_history_id={0}, mst_quest_code={1}, status={2}]", battle_history_id, mst_quest_code, status);
			}
		}
	}
}
