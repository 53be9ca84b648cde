/*
 * Builds a signed request that sends one unit id, set through SetParam, in a RequestData body
 * created with the request.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
    public class ReinforcementsSetRequest : APIRequestWithSign
    {
        public ReinforcementsSetRequest()
        {
        }
        
        /// <summary>
        /// Created with the request, so SetParam can write into it without a null check; replacing
        /// it through the setter means later SetParam calls write into the new instance.
        /// </summary>
        private RequestData data = new RequestData();

        public RequestData Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }

        public override string ToString()
        {
            return string.Format("[ReinforcementsSetRequest: data={0}]", data);
        }

        public override void SetParam(params object[] requestParams)
        {
            // Requires a boxed int as the first argument; otherwise the cast throws.
            data.UnitId = (int)requestParams[0];
        }
        
        public class RequestData
        {
           public RequestData()
           {
           }
           
           private int unit_id;

            public int UnitId
            {
                get
                {
                    return unit_id;
                }
                set
                {
                    unit_id = value;
                }
            }
            
            public override string ToString()
            {
                return string.Format("[RequestData: unit_id={0}]", unit_id);
            }
        }
    }
}
