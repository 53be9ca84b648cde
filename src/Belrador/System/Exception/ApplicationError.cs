/*
 * Common base for the application's errors, so one catch covers them all. Each constructor passes
 * the message and inner exception straight to System.Exception.
 */
namespace Belrador.System.Exception
{
	/// <summary>
	/// アプリケーション例外基底クラス.
	/// </summary>
	public class ApplicationError : global::System.Exception
	{
		private string m_errorMessage;

		public ApplicationError()
		{
		}

		public ApplicationError(string message) : base(message)
		{
		}

		public ApplicationError(string message, global::System.Exception ex) : base(message, ex)
		{
		}
	}
}
