/*
 * A request with no body fields, because SetParam ignores every argument it is given.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API.Common
{
	/// <summary>
	/// パラメータ無しのリクエスト
	/// </summary>
	public class EmptyRequest : APIRequest
	{
		public override void SetParam(params object[] requestParams)
		{
		}
	}
}
