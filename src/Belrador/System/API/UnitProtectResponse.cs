/*
 * Holds the reply to locking or unlocking units as an array of entries, each with a unit id and
 * protect flag. ToString joins the entries with commas.
 */
using Belrador.System.API.Internal;

namespace Belrador.System.API
{
	/// <summary>
	/// ユニットのロック
	/// </summary>
	public class UnitProtectResponse : APIResponse
	{

		/// <summary>
		/// An array rather than a single object, so a reply can report several units, even though
		/// SetParam on the request side sends one.
		/// </summary>
		private ResponseData[] data;
		
		#region プロパティ
		
		public ResponseData[] Data {
			get { return this.data;}
			set { this.data = value;}
		}
		
		#endregion
		
		public override string ToString ()
		{
			return string.Format ("[UnitProtectResponse: data={0}]", data.ToStrings().Join(","));
		}
		

		public class ResponseData{
			private int unit_id;
			
			private bool protect;
			
			#region プロパティ
			/// <summary>
			/// unit_idの取得、設定
			/// </summary>
			public int UnitId {
				get {
					return this.unit_id;
				}
				set {
					unit_id = value;
				}
			}


			/// <summary>
			/// protectの取得、設定
			/// </summary>
			public bool Protect {
				get {
					return this.protect;
				}
				set {
					protect = value;
				}
			}
			#endregion
			public override string ToString ()
			{
				return string.Format ("[ResponseData: unit_id={0}, protect={1}]", unit_id, protect);
			}
		}
	}
}
