/*
 * Request for a gacha draw. SetParam reads four positional arguments into the current RequestData:
 * the gacha code string, the draw type int, the price int and the use-item bool. Each cast must
 * match exactly or it throws InvalidCastException. ToString nests RequestData's own output for
 * logging.
 */
using UnityEngine;

namespace Belrador.System.API
{
	/// <summary>
	/// ガチャ引く
	/// </summary>
	public class GachaRequest 
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		private RequestData data = new RequestData();

		public RequestData Data{
			get{ return this.data; }
			set{ this.data = value; }
		}

		/// <summary>
		/// Order matters: swapping the two ints silently exchanges draw type and price without any
		/// error.
		/// </summary>
		public override void SetParam(params object[] requestParams)
		{
			data.MstGachaCode = (string)requestParams[0];
			data.DrawType = (int)requestParams[1];
			data.ReausetPrice = (int)requestParams[2];
			data.UseItem = (bool)requestParams[3];
		}

		public override string ToString()
		{
			return string.Format(
				"[GachaRequest: data={0}]", 
				data);
		}

		/// <summary>
		/// Holds the four draw settings, each behind a plain get/set property.
		/// </summary>
		public class RequestData{

			private string mst_gacha_code;
			private int draw_type;
			private int request_price;
			private bool use_item;

			public RequestData(){}


			public string MstGachaCode {
				get {
					return this.mst_gacha_code;
				}
				set {
					mst_gacha_code = value;
				}
			}

			public bool UseItem {
				get {
					return this.use_item;
				}
				set {
					use_item = value;
				}
			}

			public int DrawType {
				get {
					return this.draw_type;
				}
				set {
					draw_type = value;
				}
			}
			/// <summary>
			/// The property is named ReausetPrice, but it reads and writes request_price, the field
			/// named in ToString.
			/// </summary>
			public int ReausetPrice {
				get {
					return request_price;
				}
				set {
					request_price = value;
				}
			}
				
			public override string ToString()
			{
				return string.Format (
					"[RequestData: mst_gacha_code={0}, draw_type={1}, request_price={2}, use_item={3}]", 
					mst_gacha_code, draw_type, request_price, use_item);
			}
		}


	}
}
