/*
 * Error for failed API handling. Both constructors put the same fixed prefix before the message,
 * and one also keeps the inner exception.
 */
namespace Belrador.System.Exception
{
	/// <summary>
	/// API接続エラー
	/// </summary>
	public class APIError : ApplicationError
	{
		private const string MESSAGE_PREFIX = "*** API処理の異常: ";

		public APIError(string message) : base(MESSAGE_PREFIX + message)
		{
		}

		public APIError(string message, global::System.Exception ex) : base(MESSAGE_PREFIX + message, ex)
		{
		}
	}
}
