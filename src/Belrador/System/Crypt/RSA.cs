using System.Text;
using System.Security.Cryptography;

namespace Belrador.System.Crypt
{
    /// <summary>
    /// Encrypts request values with the public key (PEM) held by EncryptedDataStore.
    /// </summary>
    public static class RSA
    {
        static RSA()
        {
            EncryptedDataStore.key = EncryptKey.Instance.Key;
        }

        public static byte[] encrypt(string text)
        {
            using (var rsa = global::System.Security.Cryptography.RSA.Create())
            {
                rsa.ImportFromPem(EncryptedData.store.PublicKeyForRequest);
                return rsa.Encrypt(Encoding.UTF8.GetBytes(text), RSAEncryptionPadding.Pkcs1);
            }
        }
    }
}
