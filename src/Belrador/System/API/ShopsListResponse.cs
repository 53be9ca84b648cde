/*
 * Wraps the shop list reply as an array of ShopItem entries, and ToString joins each item's text
 * with commas inside a bracketed label.
 */
namespace Belrador.System.API
{
	/// <summary>
	/// ショップ一覧
	/// APIレスポンス
	/// </summary>
	public class ShopsListResponse : Belrador.System.API.Internal.APIResponse
	{		
		private ShopItem[] data = null;
		#region プロパティ

		public ShopItem[] Data {
			get { return this.data;}
			set { this.data = value;}
		}

		#endregion
		
		#region implemented abstract members of Data

		public override string ToString ()
		{
			return string.Format ("[ShopsListResponse: data={0}]", data.ToStrings().Join(","));
		}

		#endregion
	}
}
