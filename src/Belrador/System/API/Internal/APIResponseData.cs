/*
 * Abstract base for response payload models, plus an array helper that turns each element into a
 * string.
 */
namespace Belrador.System.API.Internal
{
    public abstract class APIResponseData
    {
        #region コンストラクタ
        protected APIResponseData(){ }
        #endregion
    }

    internal static class APIResponseDataExtensions {
        public static string[] ToStrings(this APIResponseData[] data) {
            return global::Extensions.ToStrings(data);
        }
    }
}
