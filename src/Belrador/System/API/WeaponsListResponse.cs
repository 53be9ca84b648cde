/*
 * An owned-weapon list response whose data wraps an array of WeaponInfo.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// 装備していない所持武器の一覧
	/// </summary>
	public class WeaponsListResponse : APIResponse
	{
		private ResponseData data;

		public ResponseData Data
		{
			get { return this.data; }
			set { this.data = value; }
		}

		public override string ToString()
		{
			return string.Format("[WeaponsListResponse: data={0}]", data);
		}

		public class ResponseData
		{
			/// <summary>
			/// Starts as an empty array rather than null, so callers can loop over Weapons when
			/// none are filled in.
			/// </summary>
			private WeaponInfo[] weapons = new WeaponInfo[0];

			public WeaponInfo[] Weapons { get { return this.weapons; } }

			public override string ToString()
			{
				// Each WeaponInfo's ToString output is joined with commas.
				return string.Format("[ResponseData: weapons={0}]", weapons.ToStrings().Join(","));
			}
		}
	}
}
