/*
 * Builds the request that presents a transfer code and password. Unlike the issue request, it
 * derives from APIRequest rather than APIRequestWithSign, and both values are plain string fields
 * of RequestData.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// 引き継ぎ処理
	/// </summary>
	public class TransfersTransferRequest : APIRequest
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

		/// <summary>
		/// Expects two strings, the code at index 0 and the password at index 1. Nulls pass through
		/// unchanged, and other types throw InvalidCastException.
		/// </summary>
		public override void SetParam (params object[] requestParams)
		{
			this.Data.TransferCode = (string)requestParams[0];
			this.Data.Password = (string)requestParams[1];
		}

		public class RequestData{
			// card
			private string transfer_code;
			private string password;
			
			#region プロパティ
			
			public string TransferCode {
				get {
					return this.transfer_code;
				}
				set {
					transfer_code = value; 
				}
			}

			public string Password {
				get {
					return this.password;
				}
				set {
					password = value; 
				}
			}
			
			#endregion

			public override string ToString ()
			{
				// Masks the password, so logging this output does not record it.
				return string.Format ("[RequestData: transfer_code={0}, password=***]", transfer_code);
			}

		}
		#endregion
	}
}
