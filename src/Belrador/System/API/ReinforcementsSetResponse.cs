/*
 * Holds the set reply; its data field has no accessor or formatting.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
    public class ReinforcementsSetResponse : APIResponse
    {
        private object data;
        public ReinforcementsSetResponse()
        {
        }
    }
}
