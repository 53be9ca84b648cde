/*
 * Holds the user information reply, with the User object as its whole payload. ToString prints it
 * inline, and an unset User prints as empty text.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	#region レスポンスクラス
	/// <summary>
	/// ユーザー情報APIのレスポンスクラス
	/// ログイン時に必要
	/// /user/info
	/// </summary>
	public class UserInfoResponse : APIResponse
	{

		private User data;

		#region プロパティ
		
		public User Data {
			get { return this.data;}
			set { this.data = value;}
		}
		
		
		#endregion

		#region ToString
		public override string ToString ()
		{
			return string.Format ("[UserInfoResponse: data={0}]", data);
		}
		#endregion
	}
	#endregion
}
