/*
 * Error for a bad asset bundle name, with the given path appended to a fixed message.
 */
namespace Belrador.System.Exception
{
	/// <summary>
	/// AssetBundle名が異常
	/// </summary>
	public class InvalidAssetBundleNameError : ApplicationError
	{
		public InvalidAssetBundleNameError(string path) : base("*** 不正なAssetBundle URL: " + path)
		{
		}
	}
}
