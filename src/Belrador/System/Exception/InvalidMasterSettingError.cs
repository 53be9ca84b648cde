/*
 * Error for a faulty master setting, with the detail following a fixed prefix.
 */
namespace Belrador.System.Exception
{
	public class InvalidMasterSettingError : ApplicationError
	{

		public InvalidMasterSettingError(string message) : base("*** マスタ設定不備:" + message)
		{
		}
	}
}
