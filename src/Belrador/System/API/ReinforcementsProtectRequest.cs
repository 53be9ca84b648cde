/*
 * Builds a signed request that sets the protect flag for support users; the body holds an array of
 * ProtectTarget entries, each a support user id and a boolean. SetParam fills that array with
 * exactly one entry from its two arguments, replacing whatever the array held before.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
    public class ReinforcementsProtectRequest : APIRequestWithSign
    {
        public ReinforcementsProtectRequest()
        {
        }
        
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
            return string.Format("[FriendsProtectRequest: data={0}]", data);
        }

        public override void SetParam(params object[] requestParams)
        {
            // Expects a boxed int user id and then a boxed bool; any other type, or fewer than two
            // arguments, makes this throw. For example, SetParam(42, true) yields one target with
            // SupportUserId 42 and Protect true.
            data.Targets = new RequestData.ProtectTarget[] {
                new RequestData.ProtectTarget(){ SupportUserId = (int)requestParams[0], Protect = (bool)requestParams[1] }
            };
        }
        
        public class RequestData
        {
            public RequestData()
            {
            }
            
            /// <summary>
            /// Stays null until SetParam or the setter assigns an array.
            /// </summary>
            private ProtectTarget[] targets;

            public ProtectTarget[] Targets
            {
                get
                {
                    return targets;
                }
                set
                {
                    targets = value;
                }
            }
            
            public override string ToString()
            {
                return string.Format("[RequestData: targets={0}]", targets.ToStrings().Join(","));
            }
            
            /// <summary>
            /// One entry of the body, pairing a support user id with the flag value to send for it.
            /// </summary>
            public class ProtectTarget
            {
                private int support_user_id;

                public int SupportUserId
                {
                    get
                    {
                        return support_user_id;
                    }
                    set
                    {
                        support_user_id = value;
                    }
                }
                
                private bool protect;

                public bool Protect
                {
                    get
                    {
                        return protect;
                    }
                    set
                    {
                        protect = value;
                    }
                }
                
                public override string ToString()
                {
                    return string.Format("[RequestData: support_user_id={0}, protect={1}]", support_user_id, protect);
                }
            }
        }
    }
}
