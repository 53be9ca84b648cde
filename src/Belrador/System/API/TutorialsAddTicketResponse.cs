/*
 * Response to adding a tutorial ticket. Its data field is typed object and is exposed by no
 * member.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// TutorialsAddTicketResponse
	/// </summary>
	public class TutorialsAddTicketResponse : APIResponse
	{

		private object data;
		#region プロパティ

		// “data”プロパティに入るレスポンス情報はありません。
	
		#endregion
	}
}
