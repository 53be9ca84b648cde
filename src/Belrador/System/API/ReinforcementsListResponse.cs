/*
 * Holds the reinforcement list reply: one ResponseData wrapping an array of Reinforcement entries
 * from the Common namespace.
 */
using Belrador.System.API.Internal;
using Belrador.System.API.Common;

namespace Belrador.System.API
{
    public class ReinforcementsListResponse : APIResponse
    {
        private ResponseData data;
        public ReinforcementsListResponse()
        {
            // Created up front so Data is not null on a fresh response, unless the setter is later
            // given null.
            data = new ResponseData();
        }
        
        public ResponseData Data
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
            return string.Format("[ReinforcementstListResponse: data={0}]", data);
        }
        

        public class ResponseData
        {
            public ResponseData()
            {
                // Starts as an empty array, not null, so code reading Reinforcements sees a length
                // of zero until the setter replaces it.
                this.reinforcements = new Reinforcement[0];
            }
            
            private Reinforcement[] reinforcements;

            public Reinforcement[] Reinforcements
            {
                get
                {
                    return reinforcements;
                }
                set
                {
                    reinforcements = value;
                }
            }
            
            public override string ToString()
            {
                return string.Format("[ResponseData: reinforcements={0}]", reinforcements.ToStrings().Join(","));
            }
        }
    }
}
