/*
 * Holds the server reply to the post-payment call: a crystal balance split into paid and free
 * parts, plus their total. ToString renders the inherited head and that data as newline-separated
 * text.
 */
using System.Collections.Generic;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
    /// <summary>
    /// ShopsAfterPaymentResponse
    /// </summary>
    public class ShopsAfterPaymentResponse : APIResponse
    {
        /// <summary>
        /// Created eagerly, so a fresh response has a data object. If it is later set to null,
        /// ToString leaves out the data line instead of failing.
        /// </summary>
        public ResponseData data = new ResponseData();
        /// <summary>
        /// The inherited head must be set before this is called, since only data is checked for
        /// null.
        /// </summary>
        public override string ToString ()
        {
            List<string> dataStrList = new List<string>();
            dataStrList.Add("head: " + this.head.ToString());
            if(data != null) dataStrList.Add("data: " + data.ToString());
            return string.Join("\n", dataStrList.ToArray());
        }
        
        /// <summary>
        /// Each count starts at zero until set. Nothing here keeps TotalCrystal equal to the other
        /// two added together.
        /// </summary>
        public class ResponseData : APIResponseData
        {
            /// <summary>
            /// 購入分
            /// </summary>
            private int charged_crystal = 0;

            /// <summary>
            /// 無料分
            /// </summary>
            private int no_charged_crystal = 0;

            /// <summary>
            /// 無料と購入の合計
            /// </summary>
            private int total_crystal = 0;

            #region プロパティ
            /// <summary>
            /// 購入分の取得、設定
            /// </summary>
            public int ChargedCrystal {
                get {
                    return this.charged_crystal;
                }
                set {
                    charged_crystal = value;
                }
            }

            /// <summary>
            /// 無料分の取得、設定
            /// </summary>
            public int NoChargedCrystal {
                get {
                    return this.no_charged_crystal;
                }
                set {
                    no_charged_crystal = value;
                }
            }

            /// <summary>
            /// 合計の取得、設定
            /// </summary>
            public int TotalCrystal {
                get {
                    return this.total_crystal;
                }
                set {
                    total_crystal = value;
                }
            }


            #endregion

            /// <summary>
            /// Produces a five-line block. For example, paid 100, free 20 and total 120 give a
            /// header line, three aligned value lines and a closing brace. TotalCrystal is printed
            /// as stored, not recomputed.
            /// </summary>
            public override string ToString ()
            {
                List<string> strList = new List<string>();
                
                strList.Add("ShopsAfterPaymentResponseData {");
                strList.Add("  ChargedCrystal  : " + this.charged_crystal);
                strList.Add("  NoChargedCrystal: " + this.no_charged_crystal);
                strList.Add("  TotalCrystal    : " + this.total_crystal);
                strList.Add("}");

                return string.Join("\n", strList.ToArray());
            }
            
        }
    }
}
