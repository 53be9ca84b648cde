/*
 * Request naming one gacha by code to fetch its prize rates. SetParam writes the first argument, a
 * string or null, into the current RequestData, and a non-string throws InvalidCastException.
 */
namespace Belrador.System.API
{
	/// <summary>
	/// ガチャ提供割合取得
	/// </summary>
	public class GachasPrizeRateMapRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		private RequestData data = new RequestData();
		
		public GachasPrizeRateMapRequest()
		{}
		
		public RequestData Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}
		
		/// <summary>
		/// The log label reads GachaPrizeRateMapRequest, without the s in Gachas.
		/// </summary>
		public override string ToString()
		{
			return string.Format ("[GachaPrizeRateMapRequest: data={0}]", data);
		}

		public override void SetParam(params object[] requestParams)
		{
			data.MstGachaCode = (string)requestParams[0];
		}

		public class RequestData
		{
			
			private string mst_gacha_code;
			
			public RequestData()
			{}
			
			public string MstGachaCode
			{
				get
				{
					return this.mst_gacha_code;
				}
				set
				{
					mst_gacha_code = value;
				}
			}
			
			public override string ToString()
			{
				return string.Format ("[RequestData: mst_gacha_code={0}]", mst_gacha_code);
			}
		}
	}
}
