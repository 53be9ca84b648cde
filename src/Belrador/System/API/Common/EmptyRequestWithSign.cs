/*
 * A signed request with no body fields, because SetParam discards whatever arguments are passed to
 * it.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API.Common
{
	/// <summary>
	/// パラメータ無しの署名付きリクエスト
	/// </summary>
	public class EmptyRequestWithSign : APIRequestWithSign
	{
		public override void SetParam(params object[] requestParams)
		{
		}
	}
}
