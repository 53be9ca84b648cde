/*
 * Holds the reply to selling units: a total gold figure and an array of RetireUnits entries, each
 * giving a unit id and a gold amount. Every nested class has its own ToString.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// ユニットを売却するリクエストに対するレスポンス
	/// </summary>
	public class UnitRetireResponse : APIResponse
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
			return string.Format ("[UnitRetireResponse: data={0}]", data);
		}

		public class ResponseData{
			/// <summary>
			/// total_gold is stored as sent, and nothing checks it against the per-unit values. For
			/// example, entries of 100 and 250 would be expected to total 350, but any number is
			/// kept.
			/// </summary>
			private int total_gold;

			private RetireUnits[] retire_units;
			#region プロパティ

			/// <summary>
			/// total_goldの取得、設定
			/// </summary>
			public int Total_gold {
				get {
					return this.total_gold;
				}
				set {
					total_gold = value;
				}
			}


			/// <summary>
			/// retire_unitsの取得、設定
			/// </summary>
			public RetireUnits[] Retire_units {
				get {
					return this.retire_units;
				}
				set {
					retire_units = value;
				}
			}


			#endregion

			public override string ToString ()
			{
				// retire_units is passed as the array itself, so it prints as the array type name,
				// not the entries.
				return string.Format ("[ResponseData: total_gold={0}, retire_units={1}]", total_gold, retire_units);
			}

			public class RetireUnits{
				private int unit_id;

				private int gold;

				#region プロパティ
				/// <summary>
				/// unit_idの取得、設定
				/// </summary>
				public int Unit_id {
					get {
						return this.unit_id;
					}
					set {
						unit_id = value;
					}
				}


				/// <summary>
				/// goldの取得、設定
				/// </summary>
				public int Gold {
					get {
						return this.gold;
					}
					set {
						gold = value;
					}
				}

				#endregion

				public override string ToString ()
				{
					return string.Format ("[RetireUnits: unit_id={0}, gold={1}]", unit_id, gold);
				}
			}

		}
	}
}
