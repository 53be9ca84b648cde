/*
 * Result of a weapon enhancement: total experience, the updated weapon, limit-break and level-up
 * details, and a success grade. These are read-only under a replaceable Data wrapper, and success
 * is one of the three grades named on its field.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// 武器強化の結果
	/// </summary>
	public class WeaponsEnhanceResponse : APIResponse
	{
		private ResponseData data;

		public ResponseData Data
		{
			get { return this.data; }
			set { this.data = value; }
		}

		public override string ToString()
		{
			return string.Format("[WeaponsEnhanceResponse: data={0}]", data);
		}

		public class ResponseData
		{
			private int total_exp;
			private WeaponInfo weapon;
			private LimitBreakInfo limit_breaks;
			private LevelUpInfo level_ups;
			/// <summary>
			/// 0: 成功, 1: 大成功, 2: 超成功
			/// </summary>
			private int success;

			public int TotalExp { get { return this.total_exp; } }
			public WeaponInfo Weapon { get { return this.weapon; } }
			/// <summary>
			/// 限界突破しなければ null
			/// </summary>
			public LimitBreakInfo LimitBreaks { get { return this.limit_breaks; } }
			public LevelUpInfo LevelUps { get { return this.level_ups; } }
			public int Success { get { return this.success; } }

			public override string ToString()
			{
				// Only the total, the weapon and the grade are printed; limit-break and level-up
				// details are left out.
				return string.Format("[ResponseData: total_exp={0}, weapon={1}, success={2}]", total_exp, weapon, success);
			}

			public class LimitBreakInfo
			{
			}

			public class LevelUpInfo
			{
				/// <summary>
				/// Each entry pairs a level with the attack value given for it.
				/// </summary>
				private LevelUpParamInfo[] level_up_params;

				public LevelUpParamInfo[] LevelUpParams { get { return this.level_up_params; } }

				public class LevelUpParamInfo
				{
					private int lv;
					private int attack;

					public int Lv { get { return this.lv; } }
					public int Attack { get { return this.attack; } }
				}
			}
		}
	}
}
