namespace Belrador.System.API
{
	/// <summary>
	/// Debug request that grants every material the evolve recipe needs.
	/// </summary>
	public class DebugAddEvolveRecipeMaterialsRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		public RequestData data = new RequestData();

		public override void SetParam(params object[] requestParams)
		{
			data.mst_evolve_recipe_code = (string)requestParams[0];
		}

		public class RequestData
		{
			public string mst_evolve_recipe_code;
		}
	}
}
