/*
 * Builds the signed purchase request. Its only payload is a shop master code, taken from the first
 * SetParam argument and kept in an eagerly created RequestData.
 */
using Belrador.System.API.Internal;
namespace Belrador.System.API
{
	/// <summary>
	/// 課金用のリクエスト
	/// </summary>
	public class ShopsPurchaseRequest : APIRequestWithSign
	{
		private RequestData data = new RequestData();
		
		#region プロパティ
		
		public RequestData Data {
			get { return this.data;}
			set { this.data = value;}
		}
		
		#endregion

		/// <summary>
		/// The (string) cast lets a null argument through as a null code, while any other
		/// non-string value throws InvalidCastException.
		/// </summary>
		public override void SetParam (params object[] requestParams)
		{
			this.data.MstShopCode = (string)requestParams[0];
		}
		
		public class RequestData{
			/// <summary>
			/// 商品のマスタのコード
			/// "XXXX"
			/// </summary>
			private string mst_shop_code;
			#region プロパティ
			/// <summary>
			/// MstShopCodeの取得、設定
			/// </summary>
			public string MstShopCode {
				get {
					return this.mst_shop_code;
				}
				set {
					mst_shop_code = value;
				}
			}
			#endregion
			
			public override string ToString ()
			{
				return string.Format ("[RequestData: mst_shop_code={0}]", this.mst_shop_code);
			}
		}
	}
}
