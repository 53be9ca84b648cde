/*
 * Login bonus response: the bonus day, the cycle count, the daily and cycle flags and the
 * mst_login_bonus codes. These are all read-only, and only the Data wrapper can be replaced.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// ログインボーナス
	/// </summary>
	public class UserLoginBonusResponse : APIResponse
	{
		private ResponseData data;

		public ResponseData Data
		{
			get { return this.data; }
			set { this.data = value; }
		}

		public override string ToString()
		{
			return string.Format("[UserLoginBonusResponse: data={0}]", data);
		}

		public class ResponseData
		{
			private int bonus_day;
			private int cycle_num;
			private bool daily;
			private bool cycle;
			/// <summary>
			/// mst_login_bonus のコード。[0] はログイン毎の報酬、[1] は周回報酬。
			/// </summary>
			private string[] bonuses;

			public int BonusDay { get { return this.bonus_day; } }
			public int CycleNum { get { return this.cycle_num; } }
			public bool Daily { get { return this.daily; } }
			public bool Cycle { get { return this.cycle; } }
			public string[] Bonuses { get { return this.bonuses; } }

			public override string ToString()
			{
				// The codes go through ToStrings and are joined with commas, so two codes a and b
				// print as "a,b".
				return string.Format("[ResponseData: bonus_day={0}, cycle_num={1}, daily={2}, cycle={3}, bonuses={4}]", bonus_day, cycle_num, daily, cycle, bonuses.ToStrings().Join(","));
			}
		}
	}
}
