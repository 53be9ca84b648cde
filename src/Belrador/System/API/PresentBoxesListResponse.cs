/*
 * Response listing present box contents as an array of MessageBoxItem entries in Data. ToString
 * joins the text of each entry with commas.
 */
using Belrador.System.API.Internal;
using System.Linq;

namespace Belrador.System.API
{
	public class PresentBoxesListResponse : Belrador.System.API.Internal.APIResponse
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
		public PresentBoxesListResponse()
		{
		}
		public override string ToString()
		{
			return string.Format("[PartyOrganizeResponse: data={0}]", global::Extensions.Join(global::Extensions.ToStrings((object[])this.data), ","));
		}
	}
}
