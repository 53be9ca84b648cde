using Belrador.System.API.Internal;

namespace Belrador.System.API.Common
{
	/// <summary>
	/// 内容を読まないレスポンス
	/// </summary>
	public class EmptyResponse : APIResponse
	{
	}
}
