/*
 * Error for a faulty API mock, with a fixed prefix before the message.
 */
namespace Belrador.System.Exception
{
	/// <summary>
	/// API接続モックの異常。リリース用アプリではスローされない。
	/// </summary>
	public class APIMockError : ApplicationError
	{
		public APIMockError(string message) : base("*** APIモック不備: " + message)
		{
		}
	}
}
