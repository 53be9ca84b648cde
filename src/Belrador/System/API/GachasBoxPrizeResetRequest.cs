/*
 * Request naming one box gacha by code for a reset. SetParam writes the first argument, which must
 * be a string or null, into the current RequestData. If Data was replaced with null, SetParam
 * throws NullReferenceException.
 */
using UnityEngine;

namespace Belrador.System.API
{
	/// <summary>
	/// ボックスガチャリセット
	/// </summary>
	public class GachasBoxPrizeResetRequest
		: Belrador.System.API.Internal.APIRequestWithSign
	{
		private RequestData data = new RequestData();
		
		public GachasBoxPrizeResetRequest()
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
			return string.Format ("[GachasBoxPrizeResetRequest: data={0}]", data);
		}

		public override void SetParam(params object[] requestParams)
		{
			data.MstGachaCode = (string)requestParams[0];
		}

		/// <summary>
		/// Holds only mst_gacha_code, and ToString prints it.
		/// </summary>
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
