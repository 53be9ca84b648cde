/*
 * Response for receiving gold presents in bulk. Data holds a ResponseData with two plain ints: the
 * received count and the golds added. ToString nests ResponseData's text, and a null Data formats
 * as an empty value inside the brackets.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	public class PresentBoxesBulkReceiveGoldsResponse : Belrador.System.API.Internal.APIResponse
	{
		private PresentBoxesBulkReceiveGoldsResponse.ResponseData data;
		public PresentBoxesBulkReceiveGoldsResponse.ResponseData Data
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
		public PresentBoxesBulkReceiveGoldsResponse()
		{
		}
		public override string ToString()
		{
			return string.Format("[PresentBoxesBulkReceiveGoldsResponse: data={0}]", this.data);
		}
		public class ResponseData
		{
			/// <summary>
			/// Kept apart from add_golds; nothing here ties one int to the other or limits their
			/// range.
			/// </summary>
			private int received_num;
			private int add_golds;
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
			public int AddGolds
			{
				get
				{
					return this.add_golds;
				}
				set
				{
					this.add_golds = value;
				}
			}
			public ResponseData()
			{
			}
			public override string ToString()
			{
				return string.Format("[ResponseData: received_num={0}, add_golds={1}]", this.received_num, this.add_golds);
			}
		}
	}
}
