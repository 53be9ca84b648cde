/*
 * A signed sale request: SetParam takes the weapon id array and the gold total, which must be a
 * boxed int.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// 武器の売却 (武器ID, 表示した合計ゴールド)
	/// </summary>
	public class WeaponsSellRequest : APIRequestWithSign
	{
		public RequestData data = new RequestData();

		public override void SetParam(params object[] requestParams)
		{
			data.weapon_ids = (int[])requestParams[0];
			data.gold = (int)requestParams[1];
		}

		public class RequestData
		{
			public int[] weapon_ids;
			public int gold;
		}
	}
}
