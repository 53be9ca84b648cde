/*
 * Error for a missing API mock. Its message prefix is the same as APIMockError's.
 */
namespace Belrador.System.Exception
{
	/// <summary>
	/// API接続モックがみつからない場合の異常
	/// </summary>
	public class APIMockNotFoundError : ApplicationError
	{
		public APIMockNotFoundError(string message) : base("*** APIモック不備: " + message)
		{
		}
	}
}
