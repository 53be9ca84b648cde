/*
 * Holds the reply to a completed transfer. Its only payload is a user token string inside
 * ResponseData, and ToString prints both the wrapper and the token inline.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// カード引き継ぎのレスポンス
	/// TransfersTransferResponse
	/// </summary>
	public class TransfersTransferResponse : APIResponse
	{
			/// <summary>
			/// Stays null until the response is filled in. ToString then prints "data=" with
			/// nothing after it instead of throwing.
			/// </summary>
			private ResponseData data;
			#region プロパティ

			public ResponseData Data {
				get { return this.data;}
				set { this.data = value;}
			}
			#endregion
		
		public override string ToString ()
		{
			return string.Format ("[TransfersTransferResponse: data={0}]", data);
		}
		

		public class ResponseData{
			private string user_token;
			
			#region プロパティ

			/// <summary>
			/// user_tokenの取得、設定
			/// </summary>
			public string UserToken {
				get {
					return this.user_token;
				}
				set {
					user_token = value;
				}
			}


			#endregion

			public override string ToString ()
			{
				return string.Format ("[ResponseData: user_token={0}]", user_token);
			}
		}
		
	}
}
