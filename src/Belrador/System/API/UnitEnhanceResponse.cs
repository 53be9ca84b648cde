/*
 * Holds the reply to enhancing a unit: gold spent, total experience, a success code, the updated
 * UnitInfo and skill level-up strings. Two nested structures carry the limit-break and ordinary
 * level-up results. Each nested class has its own ToString, so the whole reply renders as one
 * line, with the nested int and object arrays joined by commas through ToStrings().Join.
 */
using Belrador.System.API.Internal;
using Belrador.System.API.Common;

namespace Belrador.System.API
{
	/// <summary>
	/// ユニット強化用のレスポンス
	/// </summary>
	public class UnitEnhanceResponse : APIResponse
	{
		private ResponseData data;
		#region プロパティ
		
		public ResponseData Data {
			get { return this.data;}
			set { this.data = value;}
		}
		
		#endregion
		
		public override string ToString ()
		{
			return string.Format ("[UnitEnhanceResponse: data={0}]", data);
		}

		public class ResponseData
		{
			/// <summary>
			/// expense_gold and total_exp stay 0, and the reference fields stay null, until the
			/// reply is filled in.
			/// </summary>
			private int expense_gold;
			
			private LimitBreakInfo limit_breaks;

			private string[] skill_level_ups;
			
			private LevelUpInfo level_ups;
			
			private int total_exp;

			private UnitInfo unit;

			/// <summary>
			/// success is an int, not a bool, and nothing in this class limits it to 0 or 1.
			/// </summary>
			private int success;

			#region プロパティ
			public int ExpenseGold {
				get { return this.expense_gold;}
				set { this.expense_gold = value;}
			}

			public LimitBreakInfo LimitBreaks {
				get { return this.limit_breaks;}
				set { this.limit_breaks = value;}
			}

			public LevelUpInfo LevelUps {
				get { return this.level_ups;}
				set { this.level_ups = value;}
			}

			public string[] Skilllevelups {
				get { return this.skill_level_ups;}
				set { this.skill_level_ups = value;}
			}

			public int TotalExp {
				get { return this.total_exp;}
				set { this.total_exp = value;}
			}
			public UnitInfo Unit {
				get { return this.unit;}
				set { this.unit = value;}
			}
			public int Success {
				get { return this.success;}
				set { this.success = value;}
			}
			#endregion

			public override string ToString ()
			{
				// skill_level_ups is passed straight to string.Format, so it prints as the array
				// type name. The nested classes, by contrast, join their arrays element by
				// element.
				return string.Format ("[ResponseData: expense_gold={0}, limit_breaks={1}, skill_level_ups={2}, level_ups={3}, total_exp={4}, unit={5}, success={6}]", expense_gold, limit_breaks, skill_level_ups, level_ups, total_exp, unit, success);
			}

			#region リミットブレイク用のパーツ
			/// <summary>
			/// Holds the limit-break counters ext_lv_count and ext_lv as int arrays. Nothing here
			/// ties their lengths together.
			/// </summary>
			public class LimitBreakInfo
			{
  				private int[] ext_lv_count;
				
				private int[] ext_lv;
				
				public int[] ExtLvCount {
					get { return this.ext_lv_count;}
					set { this.ext_lv_count = value;}
				}
				public int[] ExtLv {
					get { return this.ext_lv;}
					set { this.ext_lv = value;}
				}

				public override string ToString ()
				{
					// A null array is printed as empty.
					return string.Format ("[LimitBreaks: ext_lv_count={0}, ext_lv={1}]", ext_lv_count.ToStrings().Join(","), ext_lv.ToStrings().Join(","));
				}
			}
			#endregion
			#region 普通のレベルアップ用のパーツ
			/// <summary>
			/// Pairs a level-up flag with an array of LevelUpParamInfo entries, each holding hp,
			/// attack and lv. The flag and the array are set independently, so a true flag does not
			/// guarantee a non-empty array.
			/// </summary>
			public class  LevelUpInfo {
				private bool level_up;
				
				private LevelUpParamInfo[] level_up_params;
				
				public bool LevelUp {
					get { return this.level_up;}
					set { this.level_up = value;}
				}
				public LevelUpParamInfo[] LevelUpParams {
					get { return this.level_up_params;}
					set { this.level_up_params = value;}
				}

				#region ToString
				public override string ToString ()
				{
					// LevelUpParams can be null when no level-up took place; it is then
					// printed as empty.
					return string.Format ("[LevelUps: level_up={0}, level_up_params={1}]", this.level_up, this.level_up_params.ToStrings().Join(","));
				}
				#endregion
				public class LevelUpParamInfo
				{
					private int hp;
					
					private int attack;
					
					private int lv;
					#region プロパティ
					/// <summary>
					/// hpの取得、設定
					/// </summary>
					public int Hp {
						get {
							return this.hp;
						}
						set {
							hp = value;
						}
					}


					/// <summary>
					/// attackの取得、設定
					/// </summary>
					public int Attack {
						get {
							return this.attack;
						}
						set {
							attack = value;
						}
					}


					/// <summary>
					/// lvの取得、設定
					/// </summary>
					public int Lv {
						get {
							return this.lv;
						}
						set {
							lv = value;
						}
					}


					#endregion
					/// <summary>
					/// For example, hp 120, attack 35 and lv 5 render as "[LevelUpParams: hp=120,
					/// attack=35, lv=5]".
					/// </summary>
					public override string ToString ()
					{
						return string.Format ("[LevelUpParams: hp={0}, attack={1}, lv={2}]", hp, attack, lv);
					}
				}
			}
			#endregion
		}

	}
}
