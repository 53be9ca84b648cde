/*
 * Response to the serial code request; its payload model has no fields, so only the head carries
 * information.
 */
using Belrador.System.API.Internal;
using System.Collections.Generic;

namespace Belrador.System.API
{
    public class OptionsSerialCodeResponse : APIResponse
    {
        public ResponseData data;

        public OptionsSerialCodeResponse()
            : base()
        {
            // data is created up front, so ToString prints a data line unless data is later set to
            // null.
            this.data = new ResponseData();
        }

        public override string ToString()
        {
            List<string> result = new List<string>();
            // head is used without a null check, so a response without a head makes this throw.
            result.Add("head: " + this.head.ToString());
            if (this.data != null)
            {
                result.Add("data: " + this.data.ToString());
            }
            return string.Join("\n", result.ToArray());
        }
    
        /// <summary>
        /// Response data.
        /// </summary>
        public class ResponseData : APIResponseData
        {
            public ResponseData() { }
            public override string ToString()
            {
                // Always produces "OptionsSerialCodeResponseData {" and "}" on two lines, since
                // the class has no state.
                List<string> result = new List<string>();
                result.Add ("OptionsSerialCodeResponseData {");                
                result.Add ("}");
                return string.Join ("\n", result.ToArray());
            }
        }
    }
}
