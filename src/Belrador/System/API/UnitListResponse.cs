/*
 * Holds a list of UnitInfo entries for the unit list reply. It also adds a ToUnits extension that
 * maps such an array to Unit objects one by one through ToUnit.
 */
using System;
using Belrador.System.API.Internal;
using Belrador.System.API.Common;


namespace Belrador.System.API
{
	/// <summary>
	/// ユニット一覧
	/// </summary>
	public class UnitListResponse : APIResponse
	{
		#region 宣言
		/// <summary>
		/// Both the wrapper and its list start non-null, the list as an empty array, so ToString
		/// works on a fresh response.
		/// </summary>
		private ResponseData data = new ResponseData();
		#endregion
		
		#region プロパティ
		
		public ResponseData Data {
			get { return this.data;}
			set { this.data = value;}
		}
		
		#endregion
		
		#region ToString
		public override string ToString ()
		{
			return string.Format ("[UnitListResponse: data={0}]", data.ToString());
		}
		#endregion
		
		#region レスポンスデータのクラス
		public class ResponseData : APIResponseData
		{
			private UnitInfo[] unit_list = new UnitInfo[]{};
			#region プロパティ
			/// <summary>
			/// unit_listの取得、設定
			/// </summary>
			public UnitInfo[] UnitList {
				get {
					return this.unit_list;
				}
				set {
					unit_list = value;
				}
			}
			#endregion
			public override string ToString ()
			{
				return string.Format ("[ResponseData: unit_list={0}]", unit_list.ToStrings().Join(","));
			}
		}
		#endregion

	}
	#region 機能拡張
	internal static class UnitDataExtensions {
		public static Unit[] ToUnits(this UnitInfo[] unitData){
			// Array.ConvertAll returns a new array of the same length and order. A null source
			// array throws ArgumentNullException.
			return Array.ConvertAll(unitData,data => data.ToUnit());
		}
	}
	#endregion
}
