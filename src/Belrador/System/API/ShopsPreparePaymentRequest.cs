/*
 * Builds the signed request that prepares a shop payment, carrying a shop master code and an age.
 * SetParam fills the existing RequestData in place from two positional arguments.
 */
using Belrador.System.API.Internal;
using Belrador.System.Crypt;
using UnityEngine;

namespace Belrador.System.API
{
	/// <summary>
	/// ShopsPreparePaymentRequest
	/// </summary>
	public class ShopsPreparePaymentRequest : APIRequestWithSign {
        
        private RequestData data = new RequestData();
		
		public ShopsPreparePaymentRequest() {
        }

		#region プロパティ

		public RequestData Data {
			get { return this.data;}
			set { this.data = value;}
		}

		#endregion
		
		#region implemented abstract members of Request

		/// <summary>
		/// Index 0 must be a string or null, and index 1 a boxed int. A null or differently typed
		/// second argument throws when unboxed, and a shorter array throws
		/// IndexOutOfRangeException.
		/// </summary>
		public override void SetParam (params object[] requestParams)
		{
			this.data.MstShopCode = (string)requestParams[0];
			this.data.Age = (int)requestParams[1];
		}

        public class RequestData{
			// mst_shop_code
			// age
			private string mst_shop_code;
			private int age;
			#region プロパティ

			/// <summary>
			/// mst_shop_codeの取得、設定
			/// </summary>
			public string MstShopCode {
				get {
					return this.mst_shop_code;
				}
				set {
					mst_shop_code = value;
				}
			}

			/// <summary>
			/// ageの取得、設定
			/// </summary>
			public int Age {
				get {
					return this.age;
				}
				set {
					age = value;
				}
			}


			#endregion

			public override string ToString ()
			{
				return string.Format ("[RequestData: mst_shop_code={0}, age={1}]", mst_shop_code, age);
			}
		}
		#endregion
	}
}
