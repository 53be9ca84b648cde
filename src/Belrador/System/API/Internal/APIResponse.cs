/*
 * Common envelope for responses: response classes derive from APIResponse and add their own data,
 * while head holds the server's status, error code, message, server time and version strings.
 */
using System.Text;

namespace Belrador.System.API.Internal
{
    public class APIResponse
    {
        public APIResponseHead head;

        public APIResponse()
        {
        }

        public override string ToString()
        {
            // A null head is formatted as an empty string rather than throwing.
            return string.Format("[APIResponse: head={0}]", this.head);
        }
        #region APIResponseHeadクラス
        /// <summary>
        /// APIのレスポンスヘッダ部分
        /// </summary>
        public class APIResponseHead
        {
            /// <summary>
            /// The status.
            /// </summary>
            public int status;

            public int error_code;

            /// <summary>
            /// The message.
            /// </summary>
            public string message;

            /// <summary>
            /// The server time.
            /// </summary>
            public string server_time;

            /// <summary>
            /// The version.
            /// </summary>
            public VersionInfo version = new VersionInfo();

            /// <summary>
            /// Prints status, error_code, message and master_version, each on a line ending in a
            /// newline; server_time and the other three version strings are left out. Because
            /// version starts as an empty VersionInfo, master_version prints as empty until it is
            /// filled, but setting version to null makes this throw.
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("status: " + this.status + "\n");
                sb.Append("error_code: " + this.error_code + "\n");
                sb.Append("message: " + this.message + "\n");
                sb.Append("master_version: " + this.version.master_version + "\n");
                return sb.ToString();
            }

            /// <summary>
            /// バージョン情報クラス
            /// </summary>
            public class VersionInfo
            {
                /// <summary>
                /// クライアントバージョン
                /// 
                /// </summary>
                public string client_version;

                /// <summary>
                /// アセットバージョン
                /// </summary>
                public string asset_version;

                /// <summary>
                /// マスターデータバージョン
                /// </summary>
                public string master_version;

                /// <summary>
                /// 期間限定マスターデータバージョン
                /// </summary>
                public string period_master_version;
            }
        }
        #endregion
    }
}
