/*
 * Error for a master record lookup with no match. The code ends the message.
 */
namespace Belrador.System.Exception
{
	public class MasterRecordNotFoundError : ApplicationError
	{

		public MasterRecordNotFoundError(string code) : base("***  該当するレコードが見つかりませんでした。 code: " + code)
		{
			
		}
	}
}
