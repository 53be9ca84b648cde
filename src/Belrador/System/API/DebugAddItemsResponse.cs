/*
 * Response for a debug call; its payload stays an untyped object.
 */
using UnityEngine;

namespace Belrador.System.API
{
	public class DebugAddItemsResponse
		: Belrador.System.API.Internal.APIResponse
	{
		public object data;
	}
}
