using System;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
    /// <summary>
    /// Response returning the push notification setting.
    /// </summary>
    public class OptionsPushResponse : APIResponse
    {
        /// <summary>
        /// response data
        /// </summary>
        private ResponseData data;
        #region Properties
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public ResponseData Data {
            get { return this.data; }
            set { data = value; }
        }
        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.OptionsPushResponse"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.OptionsPushResponse"/>.</returns>
        public override string ToString ()
        {
            // A null data prints as an empty value.
            return string.Format ("[OptionsPushResponse: data={0}]", this.data);
        }
    
        /// <summary>
        /// Push通知設定コマンドレスポンスデータのModel
        /// </summary>
        public class ResponseData
        {
            /// <summary>
            /// Push通知オン/オフ
            /// </summary>
            private bool push_require;

            #region Properties
            /// <summary>
            /// Push通知オン/オフ
            /// </summary>
            public bool PushRequire {
                get { return this.push_require; }
                set { push_require = value; }
            }
            #endregion

            /// <summary>
            /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.OptionsPushResponse.ResponseData"/>.
            /// </summary>
            /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.OptionsPushResponse.ResponseData"/>.</returns>
            public override string ToString ()
            {
                // Prints only the flag; the response carries no token.
                return string.Format ("[ResponseData: push_require={0}]", this.push_require);
            }
        }
    
    }
}
