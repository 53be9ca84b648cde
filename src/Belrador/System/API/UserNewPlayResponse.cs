/*
 * A new-play response that reuses the init ResponseData, so the same token decryption and URL
 * fields apply.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// ユーザー作成開始 /users/new_play。トークンは init と同じ形で届く。
	/// </summary>
	public class UserNewPlayResponse : APIResponse
	{
		public UserInitResponse.ResponseData data;

		public override string ToString()
		{
			return string.Format("[UserNewPlayResponse: data={0}]", data);
		}
	}
}
