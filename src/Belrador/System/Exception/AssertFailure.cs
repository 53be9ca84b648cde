/*
 * Error for a failed assertion. The message is passed on without a prefix.
 */
namespace Belrador.System.Exception
{
	/// <summary>
	/// アサーション失敗で発生する例外
	/// </summary>
	public class AssertFailure : ApplicationError
	{
		public AssertFailure(string message) : base(message)
		{
		}
	}
}
