/*
 * Error for a missing asset bundle file, with its path appended to a fixed message.
 */
namespace Belrador.System.Exception
{
	public class AssetBundleFileNotFoundError : ApplicationError
	{

		public AssetBundleFileNotFoundError(string path) : base("*** AssetBundleファイルが存在しません: " + path)
		{
			
		}
	}
}
