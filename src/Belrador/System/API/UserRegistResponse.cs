using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// ユーザー登録の結果。内容は読まない。
	/// </summary>
	public class UserRegistResponse : APIResponse
	{
	}
}
