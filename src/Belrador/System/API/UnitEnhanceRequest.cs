/*
 * Builds the signed unit-enhancement request. SetParam copies a target unit id, a way code, the
 * material unit ids and an ElementPieces value from four positional arguments. It stores them in a
 * RequestData that, unlike most sibling requests, is reachable only through a private property.
 */
using Belrador.System.API.Internal;
using Belrador.System.API.Common;

namespace Belrador.System.API
{
	/// <summary>
	/// ユニット強化用のリクエスト
	/// </summary>
    public class UnitEnhanceRequest : APIRequestWithSign
	{
		private RequestData data = new RequestData();
		
		/// <summary>
		/// Private, so outside code can fill the payload only through SetParam.
		/// </summary>
		private RequestData Data {
			get { return this.data;}
			set { this.data = value;}
		}
		
		#region implemented abstract members of Request
		
		public override string ToString ()
		{
			return string.Format ("[UnitEnhanceRequest: data={0}]", data);
		}
		
		/// <summary>
		/// Arguments must come in this order: int, int, int[] and ElementPieces. Null is accepted
		/// for the array and the ElementPieces slot, but throws for either int slot.
		/// </summary>
		public override void SetParam (params object[] requestParams)
		{
			this.data.UnitId = (int)requestParams[0];
			// 強化用は 0
			this.data.Way =(int)requestParams[1];
			this.data.MaterialUnitIds = (int[])requestParams[2];
			// 強化時は、nullを入れる
			this.data.ElementPieces = (ElementPieces)requestParams[3];

		}
		#endregion

        public class RequestData{
			private int unit_id;

			private int way;

			private int[] material_unit_ids;
			
			private ElementPieces element_pieces;
			#region プロパティ

			/// <summary>
			/// unit_idの取得、設定
			/// </summary>
			public int UnitId {
				get {
					return this.unit_id;
				}
				set {
					unit_id = value;
				}
			}


			/// <summary>
			/// wayの取得、設定
			/// </summary>
			public int Way {
				get {
					return this.way;
				}
				set {
					way = value;
				}
			}


			/// <summary>
			/// material_unit_idsの取得、設定
			/// </summary>
			public int[] MaterialUnitIds {
				get {
					return this.material_unit_ids;
				}
				set {
					material_unit_ids = value;
				}
			}


			/// <summary>
			/// element_piecesの取得、設定
			/// </summary>
			public ElementPieces ElementPieces {
				get {
					return this.element_pieces;
				}
				set {
					element_pieces = value;
				}
			}


			#endregion
			public override string ToString ()
			{
				// material_unit_ids is formatted with the array's own ToString, so it shows the
				// type name rather than the ids.
				return string.Format ("[RequestData: unit_id={0}, way={1}, material_unit_ids={2}, element_pieces={3}]", unit_id, way, material_unit_ids, element_pieces);
			}
        }
	}
}
