using System.Security.Cryptography;
using System.Text;

namespace Belrador.System.Crypt
{
    public static class Hash
    {
        /// <summary>
        /// MD5 of the UTF-8 bytes, as lowercase hex.
        /// </summary>
        public static string Md5Sum(string source)
        {
            using (var md5 = MD5.Create())
            {
                return md5.ComputeHash(Encoding.UTF8.GetBytes(source)).ToHexString();
            }
        }
    }
}
