using Belrador.System.API.Common;

namespace Belrador.System.API
{
	/// <summary>
	/// Debug request that grants the given evolve materials.
	/// </summary>
	public class DebugAddEvolveMaterialsRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		public EvolveMaterials data = new EvolveMaterials();

		public override void SetParam(params object[] requestParams)
		{
			data = (EvolveMaterials)requestParams[0];
		}
	}
}
