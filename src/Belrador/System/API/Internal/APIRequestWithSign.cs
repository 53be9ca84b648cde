/*
 * Adds a timestamp and a signature to requests: SetSignature MD5-hashes the MessagePack form of
 * all fields except signature, followed by the UTF-8 user token.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using MsgPack;
using UnityCommon;

namespace Belrador.System.API.Internal
{
    public abstract class APIRequestWithSign : APIRequest
    {
        /// <summary>
        /// The signature.
        /// </summary>
        public string signature;
        /// <summary>
        /// The timestamp.
        /// </summary>
        public string timestamp;

        public APIRequestWithSign()
            : base()
        {
            // Local-time ticks as a decimal string, set once here and covered by the signature.
            this.timestamp = global::System.DateTime.Now.Ticks.ToString();
        }

        /// <summary>
        /// Sets the signature.
        /// </summary>
        public void SetSignature()
        {
            ObjectPacker packer = new ObjectPacker(true);
            // Call SetSignature only after SetParam, because fields changed later are not covered
            // by the hash.
            byte[] postData = packer.PackExceptField(this, "signature");
            byte[] appendix = global::System.Text.Encoding.UTF8.GetBytes(ClientInfo.UserToken.Value);

            byte[] bigData = new byte[postData.Length + appendix.Length];
            global::System.Array.Copy(postData, bigData, postData.Length);

            global::System.Array.Copy(appendix, 0, bigData, postData.Length, appendix.Length);


            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            byte[] dataArray = md5.ComputeHash(bigData);
            md5.Clear();

            // The 16 hash bytes become 32 lowercase hex characters with the dashes removed.
            this.signature = global::System.BitConverter.ToString(dataArray).ToLower().Replace("-", string.Empty);
        }
    }
}
