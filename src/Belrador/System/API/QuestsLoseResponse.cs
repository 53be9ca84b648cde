/*
 * Holds the lose reply: the quest code plus Rewards and LevelUps objects from the Common
 * namespace, kept in public fields rather than properties.
 */
using Belrador.System.API.Common;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
    public class QuestsLoseResponse : APIResponse
    {
        public ResponseData data;
        
        public override string ToString()
        {
            return string.Format("[QuestsLoseResponse: data={0}]", data);
        }

        public class ResponseData
        {
            public string mst_quest_code;
            public Rewards rewards;
            public LevelUps level_ups;
            
            public override string ToString()
            {
                // Nested values print through their own ToString, and a null one prints as empty
                // text.
                return string.Format("[ResponseData: mst_quest_code={0}, rewards={1}, level_ups={2}]", mst_quest_code, rewards, level_ups);
            }
        }
    }
}
