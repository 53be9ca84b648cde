/*
 * Signed retire request with no body; SetParam ignores every argument.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
    public class QuestsRetireRequest : APIRequestWithSign
	{
		public QuestsRetireRequest()
		{
		}

		public override void SetParam(params object[] requestParams)
		{
		}
	}
}
