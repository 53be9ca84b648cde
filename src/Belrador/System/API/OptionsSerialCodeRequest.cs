/*
 * Signed request whose only payload is a serial code string.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
    public class OptionsSerialCodeRequest : APIRequestWithSign
    {
        public RequestData data;

        public OptionsSerialCodeRequest()
            : base()
        {
            // data is created here so that SetParam can write into it right away.
            this.data = new RequestData();
        }

        public override void SetParam(params object[] requestParams)
        {
            // An empty argument array throws IndexOutOfRangeException and a non-string first
            // argument throws InvalidCastException; null is stored as is.
            this.data.SerialCode = (string)requestParams[0];
        }

        public class RequestData
        {
            private string serial_code;

            #region Properties
            public string SerialCode
            {
                get { return this.serial_code; }
                set { this.serial_code = value; }
            }
            #endregion
        }
    }
}
