/*
 * Response for the party lineup call, holding an untyped data field that has no accessor.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	public class PartyOrganizeResponse : Belrador.System.API.Internal.APIResponse
	{
		private object data;
		public PartyOrganizeResponse()
		{
		}
	}
}
