/*
 * Holds the reply to the payment-preparation call: a result flag and a payment log id. Both sit in
 * a ResponseData that stays null until assigned.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// ShopsPreparePaymentResponse
	/// </summary>
	public class ShopsPreparePaymentResponse : APIResponse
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
			// string.Format prints a null argument as empty text, so an unset reply renders as
			// "data=]" instead of throwing.
			return string.Format ("[ShopsPreparePaymentResponse: data={0}]", data);
		}

		public class ResponseData
		{
			// result
        	// payment_log_id
			private bool result;
			private int payment_log_id;
			#region プロパティ

			/// <summary>
			/// resultの取得、設定
			/// </summary>
			public bool Result {
				get {
					return this.result;
				}
				set {
					result = value;
				}
			}

			/// <summary>
			/// payment_log_idの取得、設定
			/// </summary>
			public int PaymentLogId {
				get {
					return this.payment_log_id;
				}
				set {
					payment_log_id = value;
				}
			}


			#endregion

			public override string ToString ()
			{
				return string.Format ("[ResponseData: result={0}, payment_log_id={1}]", result, payment_log_id);
			}
		}
	}
}
