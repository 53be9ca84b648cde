namespace Belrador.System.API
{
	/// <summary>
	/// The payload is kept as an untyped object; the client reads nothing from it.
	/// </summary>
	public class DebugAddUnitsResponse
		: Belrador.System.API.Internal.APIResponse
	{
		public object data;
	}
}
