using Belrador.System.API.Internal;

namespace Belrador.System.API
{
    /// <summary>
    /// Signed request that turns push notifications on or off and sends the device token.
    /// </summary>
    public class OptionsPushRequest : APIRequestWithSign
    {
        /// <summary>
        /// request param data
        /// </summary>
        public RequestData data = new RequestData ();

        public OptionsPushRequest () : base()
        {
        }

        /// <summary>
        /// リクエストにパラメーターをセットします。
        /// </summary>
        /// <param name="requestParams">Request parameters.</param>
        public override void SetParam (params object[] requestParams)
        {
            // Argument order is fixed: [0] is the bool flag, [1] is the token string. Fewer than
            // two arguments throws IndexOutOfRangeException. A wrong type throws
            // InvalidCastException. A null [0] cannot unbox to bool and throws.
            data.PushRequire = (bool)requestParams [0];
            data.PushToken = (string)requestParams [1];
        }
        
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.OptionsPushRequest"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.OptionsPushRequest"/>.</returns>
        public override string ToString ()
        {
            // data is created along with the request, so SetParam can write into it directly.
            return string.Format ("[OptionsPushRequest: data={0}]", this.data);
        }
    
        /// <summary>
        /// Push通知設定コマンドデータのModel
        /// </summary>
        public class RequestData
        {
            /// <summary>
            /// Push通知オン/オフ
            /// </summary>
            private bool push_require;
            /// <summary>
            /// デバイストークン
            /// </summary>
            private string push_token;

            #region Properties
            /// <summary>
            /// Push通知オン/オフ
            /// </summary>
            public bool PushRequire {
                get { return this.push_require; }
                set { push_require = value; }
            }
            /// <summary>
            /// デバイストークン
            /// </summary>
            public string PushToken {
                get { return this.push_token; }
                set { push_token = value; }
            }
            #endregion

            /// <summary>
            /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.OptionsPushRequest.RequestData"/>.
            /// </summary>
            /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.OptionsPushRequest.RequestData"/>.</returns>
            public override string ToString ()
            {
                return string.Format ("[RequestData: push_require={0}, push_token={1}]", this.push_require, this.push_token);
            }
        }
    }
}
