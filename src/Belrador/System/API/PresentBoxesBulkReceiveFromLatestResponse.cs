/*
 * Response whose Data is an array of MessageBoxItem entries from a bulk receive. ToString turns
 * each entry into text and joins the results with commas.
 */
using Belrador.System.API.Internal;
using System.Linq;

namespace Belrador.System.API
{
	public class PresentBoxesBulkReceiveFromLatestResponse : Belrador.System.API.Internal.APIResponse
	{
		private MessageBoxItem[] data;
		public MessageBoxItem[] Data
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
		public PresentBoxesBulkReceiveFromLatestResponse()
		{
		}
		public override string ToString()
		{
			return string.Format("[PresentBoxesBulkReceiveFromLatestResponse: data={0}]", global::Extensions.Join(global::Extensions.ToStrings((object[])this.data), ","));
		}
	}
}
