/*
 * Builds the signed request sent after a store payment. SetParam reads a quantity, a transaction
 * ID and a receipt whose source depends on the device, then stores whatever Zip.ToZipAfterPayment
 * returns in the public data field, which the constructor creates.
 */
using System;
using Belrador.System.API.Internal;
using Belrador.System.Crypt;
using UnityEngine;
using System.Security.Cryptography;

namespace Belrador.System.API
{
	public class ShopsAfterPaymentRequest : APIRequestWithSign {
        
        public RequestData data;
		
		public ShopsAfterPaymentRequest() {
            data = new RequestData();
        }

		#region implemented abstract members of Request

		public override void SetParam (params object[] requestParams)
		{
			// AppStore検証用のリクエスト作成
			string quantity = (string)requestParams[0];

			string transactionID = (string)requestParams[1];

			string receiptData = string.Empty;

            // On iPhone the receipt arrives as raw bytes at index 2 and is Base64-encoded here, so
            // bytes 01 02 03 become "AQID". On other devices index 3 must already hold the receipt
            // string, so callers there pass at least four arguments.
            if( ClientInfo.DeviceType.IsIPhone ){
                receiptData = global::System.Convert.ToBase64String( (byte[])requestParams[2] );
            }else{
                receiptData = (string)requestParams[3];
            }

			data.ZippedData = Belrador.System.Crypt.Zip.ToZipAfterPayment( quantity,  transactionID, receiptData);
			
		}

        public class RequestData{
            private byte[] zipped_data;


            #region 詳細
            // gzipで圧縮したデータ
            public byte[] ZippedData{
                get {return zipped_data;}
                set {zipped_data = value;}
            }
            #endregion
        }

		#endregion
	}
}
