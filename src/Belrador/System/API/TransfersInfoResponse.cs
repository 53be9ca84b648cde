/*
 * Holds the reply describing an account transfer: the transfer code, its expiry as the server's
 * string, and an exists flag. These are wrapped in a ResponseData that ToString renders inline.
 */
namespace Belrador.System.API
{
	/// <summary>
	/// TransfersInfoResponse
	/// </summary>
	public class TransfersInfoResponse : Belrador.System.API.Internal.APIResponse
	{

        private ResponseData data;
		#region プロパティ

		public ResponseData Data {
			get { return this.data;}
			set { this.data = value;}
		}


		#endregion

		public override string ToString ()
		{
			return string.Format ("[TransfersInfoResponse: data={0}]", data);
		}
		
		/// <summary>
		/// ExpiredAt stays a raw string and is never parsed here, so callers comparing expiry must
		/// parse it themselves. Exists is false until set.
		/// </summary>
		public class ResponseData
		{

			private string transfer_code;

			private string expired_at;

			private bool exists;

			#region プロパティ
			public string TransferCode {
				get { return this.transfer_code;}
				set { this.transfer_code = value;}
			}

			public string ExpiredAt {
				get { return this.expired_at;}
				set { this.expired_at = value;}
			}

			public bool Exists {
				get { return this.exists;}
				set { this.exists = value;}
			}
			#endregion
			
			public override string ToString ()
			{
				return string.Format ("[ResponseData: transfer_code={0}, expired_at={1}, exists={2}]", transfer_code, expired_at, exists);
			}
		}
	}
}
