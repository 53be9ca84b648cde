/*
 * Holds the reply to issuing a transfer code: the issued code and its expiry string. Both sit in a
 * ResponseData that stays null until assigned.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// 引き継ぎ用の認証コードの発行
	/// </summary>
	public class TransfersIssueResponse : APIResponse
	{
			private ResponseData data;

			#region プロパティ
			

			public ResponseData Data {
				get {
					return this.data;
				}
				set {
					data = value; 
				}
			}


			#endregion
		
		public override string ToString ()
		{
			return string.Format ("[TransfersTransferResponse: data={0}]", data);
		}
		

		public class ResponseData{
			
			private string transfer_code;
			
			private string expired_at;

			#region プロパティ
			/// <summary>
			/// transfer_codeの取得、設定
			/// </summary>
			public string TransferCode {
				get {
					return this.transfer_code;
				}
				set {
					transfer_code = value;
				}
			}

			/// <summary>
			/// expired_atの取得、設定
			/// </summary>
			public string Expired_at {
				get {
					return this.expired_at;
				}
				set {
					expired_at = value;
				}
			}


			#endregion



			/// <summary>
			/// Either field prints as empty text when null, because string.Format treats null
			/// arguments that way.
			/// </summary>
			public override string ToString ()
			{
				return string.Format ("[ResponseData: transfer_code={0}, expired_at={1}]", transfer_code, expired_at);
			}
			

			
		}
		
	}
}
