/*
 * Response of the startup user check: a new-play flag, an encrypted user token and a set of web
 * and store URLs. DecryptedUserToken decrypts the token with the private key PEM from
 * EncryptedData.store, using PKCS#1 v1.5 padding, and decodes the bytes as UTF-8. ToString leaves
 * the token out.
 */
using System.Security.Cryptography;
using System.Text;
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// 起動時のユーザー確認 /users/init
	/// </summary>
	public class UserInitResponse : APIResponse
	{
		public ResponseData data;

		public override string ToString()
		{
			return string.Format("[UserInitResponse: data={0}]", data);
		}

		public class ResponseData
		{
			public bool new_play;
			/// <summary>
			/// EncryptedDataStore.SecretKeyForResponse (PEM) と対になる公開鍵で RSA (PKCS#1 v1.5) 暗号化されたトークン
			/// </summary>
			public byte[] user_token;
			public URLInfo url;

			/// <summary>
			/// There is no caching: every read builds a new RSA object, imports the key and
			/// decrypts again. A token that does not match the key makes Decrypt throw.
			/// </summary>
			public string DecryptedUserToken
			{
				get
				{
					// The using block disposes of the RSA instance holding the private key once
					// the string has been built.
					using (var rsa = RSA.Create())
					{
						rsa.ImportFromPem(EncryptedData.store.SecretKeyForResponse);
						return Encoding.UTF8.GetString(rsa.Decrypt(user_token, RSAEncryptionPadding.Pkcs1));
					}
				}
			}

			public override string ToString()
			{
				return string.Format("[ResponseData: new_play={0}, url={1}]", new_play, url);
			}
		}

		/// <summary>
		/// Webページとストアの URL
		/// </summary>
		public class URLInfo
		{
			private string top;
			private string announcement;
			private string policy;
			private string faq;
			private string specific_rule;
			private string settlement;
			private string gacha_proscout;
			private string gacha_weapon;
			private string gacha_event;
			private string gacha_special;
			private string apple_store;
			private string google_play_store;

			public string Top { get { return this.top; } }
			public string Announcement { get { return this.announcement; } }
			public string Policy { get { return this.policy; } }
			public string Faq { get { return this.faq; } }
			public string SpecificRule { get { return this.specific_rule; } }
			public string Settlement { get { return this.settlement; } }
			public string GachaProscout { get { return this.gacha_proscout; } }
			public string GachaWeapon { get { return this.gacha_weapon; } }
			public string GachaEvent { get { return this.gacha_event; } }
			public string GachaSpecial { get { return this.gacha_special; } }
			public string AppleStore { get { return this.apple_store; } }
			public string GooglePlayStore { get { return this.google_play_store; } }

			public override string ToString()
			{
				// Only the first four URLs are printed; the gacha and store links are left out.
				return string.Format("[URLInfo: top={0}, announcement={1}, policy={2}, faq={3}]", top, announcement, policy, faq);
			}
		}
	}
}
