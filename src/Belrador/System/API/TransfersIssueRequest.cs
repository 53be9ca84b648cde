/*
 * Builds the signed request that issues a transfer code. SetParam puts the first argument under
 * the key "password" in a dictionary and stores what Zip.ToZip returns as the payload bytes.
 */
using System.Collections.Generic;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// 引き継ぎ用の認証コード発行
	/// TransfersIssueRequest
	/// </summary>
	public class TransfersIssueRequest : APIRequestWithSign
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
			return string.Format ("[TransfersIssueRequest: data={0}]", data);
		}




		#region implemented abstract members of Request

		public override void SetParam (params object[] requestParams)
		{
			// A new single-entry dictionary is built on each call, so the latest SetParam replaces
			// the payload. The argument is stored as given with no cast, so a value of any type
			// reaches ToZip.
			this.Data.ZippedData = Belrador.System.Crypt.Zip.ToZip(new Dictionary<string,object>(){
                { "password",     requestParams[0]       },
            });
		}
		public class RequestData{
			private byte[] zipped_data;

			#region プロパティ


			/// <summary>
			/// zipped_dataの取得、設定
			/// </summary>
			public byte[] ZippedData {
				get {
					return this.zipped_data;
				}
				set {
					zipped_data = value; 
				}
			}


			#endregion

			/// <summary>
			/// Shows the stored payload bytes as hex via ToHexString, not the dictionary values
			/// they were made from.
			/// </summary>
			public override string ToString ()
			{
				return string.Format ("[RequestData: zipped_data(hex)={0}]", zipped_data.ToHexString());
			}

		}
		#endregion
	}
}
