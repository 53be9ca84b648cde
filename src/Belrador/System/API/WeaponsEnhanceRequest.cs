/*
 * A signed weapon-enhancement request. SetParam reads four positional arguments: weapon id, way,
 * material weapon ids and element pieces. The first two must be boxed int values, since unboxing
 * any other numeric type throws.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// 武器強化。way は 1 が武器素材、2 がエレメントのかけら。
	/// </summary>
	public class WeaponsEnhanceRequest : APIRequestWithSign
	{
		public RequestData data = new RequestData();

		public override void SetParam(params object[] requestParams)
		{
			data.weapon_id = (int)requestParams[0];
			data.way = (int)requestParams[1];
			data.material_weapon_ids = (int[])requestParams[2];
			data.element_pieces = (ElementPieces)requestParams[3];
		}

		public class RequestData
		{
			public int weapon_id;
			public int way;
			public int[] material_weapon_ids;
			public ElementPieces element_pieces;
		}
	}
}
