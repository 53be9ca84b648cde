/*
 * Response for removing every present box. Data wraps a ResponseData whose int array of ids can
 * only be read. Neither Data nor Ids has a setter, so callers can read these values but cannot
 * replace them through the properties. ToString joins the ids with commas.
 */
using Belrador.System.API.Internal;
using System.Linq;

namespace Belrador.System.API
{
	public class PresentBoxesRemoveAllResponse : Belrador.System.API.Internal.APIResponse
	{
		private PresentBoxesRemoveAllResponse.ResponseData data;
		public PresentBoxesRemoveAllResponse.ResponseData Data
		{
			get
			{
				return this.data;
			}
		}
		public PresentBoxesRemoveAllResponse()
		{
		}
		public override string ToString()
		{
			return string.Format("[PresentBoxesRemoveAllResponse: data={0}]", this.data);
		}
		public class ResponseData
		{
			private int[] ids;
			public int[] Ids
			{
				get
				{
					return this.ids;
				}
			}
			public ResponseData()
			{
			}
			public override string ToString()
			{
				return string.Format("[ResponseData: ids={0}]", global::Extensions.Join(global::Extensions.ToStrings(this.ids), ","));
			}
		}
	}
}
