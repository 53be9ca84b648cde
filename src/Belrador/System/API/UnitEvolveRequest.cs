/*
 * Builds the signed request that evolves a unit with a given evolution recipe code. SetParam reads
 * the unit id and the recipe code by position into an eagerly created RequestData.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// ユニットの進化
	/// </summary>
    public class UnitEvolveRequest : APIRequestWithSign
	{
		private RequestData data = new RequestData();
		
		#region プロパティ
		
		public RequestData Data {
			get { return this.data;}
			set { this.data = value;}
		}
		
		#endregion
		
		public override string ToString ()
		{
			return string.Format ("[UnitEnhanceRequest: data={0}]", data);
		}

		#region implemented abstract members of Request
		/// <summary>
		/// Index 0 must be a boxed int, and index 1 a string or null. Fewer than two arguments
		/// throws IndexOutOfRangeException.
		/// </summary>
		public override void SetParam (params object[] requestParams)
		{
			this.data.UnitId = (int)requestParams[0];
			this.data.MstEvolveRecipeCode = (string)requestParams[1];
		}

		public class RequestData{
			private int unit_id;

			private string mst_evolve_recipe_code;
			
			#region プロパティ
			

			public int UnitId {
				get {
					return this.unit_id;
				}
				set {
					unit_id = value;
				}
			}


			public string MstEvolveRecipeCode {
				get {
					return this.mst_evolve_recipe_code;
				}
				set {
					mst_evolve_recipe_code = value;
				}
			}
			#endregion

			public override string ToString ()
			{
				return string.Format ("[RequestData: unit_id={0}, mst_evolve_recipe_code={1}]", unit_id, mst_evolve_recipe_code);
			}

		}
		#endregion
	}
}
