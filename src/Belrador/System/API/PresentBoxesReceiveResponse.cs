/*
 * Response for receiving a single present box; Data carries the one MessageBoxItem involved.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	public class PresentBoxesReceiveResponse : Belrador.System.API.Internal.APIResponse
	{
		private MessageBoxItem data;
		public MessageBoxItem Data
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
		public PresentBoxesReceiveResponse()
		{
		}
		public override string ToString()
		{
			return string.Format("[PresentBoxesReceiveResponse: data={0}]", this.data);
		}
	}
}
