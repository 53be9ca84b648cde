namespace Belrador.System.API
{
	/// <summary>
	/// The client reads nothing from the payload.
	/// </summary>
	public class DebugAddUnitsResponse
		: Belrador.System.API.Internal.APIResponse
	{
	}
}
