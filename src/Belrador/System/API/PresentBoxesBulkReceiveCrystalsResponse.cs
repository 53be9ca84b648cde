/*
 * Response for receiving crystal presents in bulk. Data holds a ResponseData with two plain ints:
 * the received count and the crystals added. ToString nests ResponseData's text, and a null Data
 * formats as an empty value inside the brackets.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	public class PresentBoxesBulkReceiveCrystalsResponse : Belrador.System.API.Internal.APIResponse
	{
		private PresentBoxesBulkReceiveCrystalsResponse.ResponseData data;
		public PresentBoxesBulkReceiveCrystalsResponse.ResponseData Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}
		public PresentBoxesBulkReceiveCrystalsResponse()
		{
		}
		public override string ToString()
		{
			return string.Format("[PresentBoxesBulkReceiveCrystalsResponse: data={0}]", this.data);
		}
		public class ResponseData
		{
			/// <summary>
			/// Kept apart from add_crystals; nothing here ties one int to the other or limits their
			/// range.
			/// </summary>
			private int received_num;
			private int add_crystals;
			public int ReceivedNum
			{
				get
				{
					return this.received_num;
				}
				set
				{
					this.received_num = value;
				}
			}
			public int AddCrystals
			{
				get
				{
					return this.add_crystals;
				}
				set
				{
					this.add_crystals = value;
				}
			}
			public ResponseData()
			{
			}
			public override string ToString()
			{
				return string.Format("[ResponseData: received_num={0}, add_crystals={1}]", this.received_num, this.add_crystals);
			}
		}
	}
}
