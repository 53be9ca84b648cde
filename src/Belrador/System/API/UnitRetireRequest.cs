/*
 * Builds the signed request that sells units. SetParam takes the ids of the units to sell and a
 * gold amount. It stores them in a RequestData that is reachable only through a private property.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// ユニットを売却するリクエスト
	/// </summary>
	public class UnitRetireRequest : APIRequestWithSign
	{
		private RequestData data = new RequestData();
		
		#region プロパティ
		private RequestData Data {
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
		/// Index 0 must be an int[] or null, and index 1 a boxed int. The array reference is stored
		/// as passed, so changing that array later changes the payload.
		/// </summary>
		public override void SetParam (params object[] requestParams)
		{
			this.data.UnitIds = (int[])requestParams[0];
			this.data.Gold = (int)requestParams[1];
		}
		public class RequestData{
			private int[] unit_ids;

			private int gold;

			#region プロパティ
			/// <summary>
			/// unit_idsの取得、設定
			/// </summary>
			public int[] UnitIds {
				get {
					return this.unit_ids;
				}
				set {
					unit_ids = value;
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
				return string.Format ("[RequestData: unit_ids={0}, gold={1}]", unit_ids.ToStrings().Join(","), gold);
			}
		}
		#endregion
	}
}
