/*
 * Holds the reset reply, whose data extends the quest start reply data with a party index.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	public class QuestsResetResponse : APIResponse
	{
		private ResponseData data = new ResponseData();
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
			return string.Format("[QuestsResetResponse: data={0}]", data);
		}

		public class ResponseData : QuestStartResponse.ResponseData
		{
			private int party_index;

			public int Party_index
			{
				get
				{
					return party_index;
				}
				set
				{
					party_index = value;
				}
			}

			public override string ToString()
			{
				// Appends the base text after the closing bracket; for example, party_index 2
				// gives "[ResponseData: party_index=2], base=" followed by the start data's text.
				return string.Format("[ResponseData: party_index={0}], base={1}", party_index, base.ToString());
			}
		}
	}
}
