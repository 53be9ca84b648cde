using System;
using Belrador.System.API.Internal;
namespace Belrador.System.API
{
    /// <summary>
    /// Signed request for party details. An optional index selects one party.
    /// </summary>
    public class PartyInfoRequest : APIRequestWithSign
    {
        private RequestData data = new RequestData ();
        #region Properties
        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public RequestData Data {
            get { return this.data; }
            set { this.data = value; }
        }

        #endregion

        /// <summary>
        /// Sets the parameter.
        /// </summary>
        /// <param name="requestParams">Request parameters.</param>
        public override void SetParam (params object[] requestParams)
        {
            // One argument is read as the party index and must be an int. With no arguments, data
            // becomes null, so the request is packed without an index.
            if (requestParams.Length > 0) {
                this.data.Index = (int)requestParams [0];
            } else {
                this.data = null;
            }
        }
            
        public override string ToString ()
        {
            // Prints only a fixed label. The index is not included.
            return string.Format ("[PartyDetailRequest]");
        }
    
        public class RequestData
        {
            /// <summary>
            /// The index.
            /// </summary>
            private int index;

            #region Properties
            /// <summary>
            /// Gets or sets the index.
            /// </summary>
            /// <value>The index.</value>
            public int Index {
                get { return this.index; }
                set { index = value; }
            }
            #endregion

            /// <summary>
            /// Returns a <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.PartyInfoRequest.RequestData"/>.
            /// </summary>
            /// <returns>A <see cref="System.String"/> that represents the current <see cref="Belrador.System.API.PartyInfoRequest.RequestData"/>.</returns>
            public override string ToString ()
            {
                return string.Format ("[RequestData: index={0}]", this.index);
            }
        }
    }
}
