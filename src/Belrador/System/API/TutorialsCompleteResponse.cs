/*
 * Response to completing the tutorial. Its object-typed data field is exposed by no member.
 */
namespace Belrador.System.API
{
	/// <summary>
	/// TutorialsCompleteResponse
	/// </summary>
	public class TutorialsCompleteResponse : Belrador.System.API.Internal.APIResponse
	{

		private object data;

		#region プロパティ

	

		#endregion
	}
}
