/*
 * A sale result holding only the gold total, read-only inside a replaceable Data wrapper; ToString
 * prints that total.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// 武器売却の結果
	/// </summary>
	public class WeaponsSellResponse : APIResponse
	{
		private ResponseData data;

		public ResponseData Data
		{
			get { return this.data; }
			set { this.data = value; }
		}

		public override string ToString()
		{
			return string.Format("[WeaponsSellResponse: data={0}]", data);
		}

		public class ResponseData
		{
			private int total_gold;

			public int TotalGold { get { return this.total_gold; } }

			public override string ToString()
			{
				return string.Format("[ResponseData: total_gold={0}]", total_gold);
			}
		}
	}
}
