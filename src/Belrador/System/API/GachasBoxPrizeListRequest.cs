/*
 * Request naming one box gacha by code. SetParam writes the first argument, a string, into the
 * current RequestData, and ToString nests RequestData's output.
 */
using UnityEngine;

namespace Belrador.System.API
{
	/// <summary>
	/// 排出済みのボックスガチャ内容取得
	/// </summary>
	public class GachasBoxPrizeListRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		private RequestData data = new RequestData();
		
		public GachasBoxPrizeListRequest()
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
		
		public override string ToString()
		{
			return string.Format ("[GachasBoxPrizeListRequest: data={0}]", data);
		}

		/// <summary>
		/// A non-string argument throws InvalidCastException, while null is stored as is.
		/// </summary>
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
