using Belrador.System.API.Common;

namespace Belrador.System.API
{
	/// <summary>
	/// Debug request that adds the given element pieces to the current counts.
	/// </summary>
	public class DebugAddElementPiecesRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		public RequestData data = new RequestData();

		public override void SetParam(params object[] requestParams)
		{
			data.element_pieces = (ElementPieces)requestParams[0];
		}

		public class RequestData
		{
			public ElementPieces element_pieces;
		}
	}
}
