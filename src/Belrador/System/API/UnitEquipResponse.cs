using Belrador.System.API.Internal;
using Belrador.System.API.Common;

namespace Belrador.System.API
{
	/// <summary>
	/// ユニット装備用のレスポンス
	/// </summary>
	public class UnitEquipResponse : APIResponse
	{

		/// <summary>
		/// Null until Data is assigned.
		/// </summary>
		private ResponseData data;
		
		#region プロパティ
		
		public ResponseData Data {
			get { return this.data;}
			set { this.data = value;}
		}
		
		#endregion
		
		public override string ToString ()
		{
			return string.Format ("[UnitEquipResponse: data={0}]", data);
		}
		
		// eqip_was
		// "eqip_was":{
		// "id":101,
		// "user_id":1,
		// "mst_item_code":"SW_0000002",
		// "item_type":"1",
		// "owner_type":null,
		// "owner_id":null,
		// "equip_type":null,
		// "accessory_type":null,
		// "parts_type":null,
		// "weapon_type":null,
		// "rarity":"5",
		// "lv":"1",
		// "ext_lv":"10",
		// "ext_lv_count":"10",
		// "exp":"0",
		// "attack":"27",
		// "element_type":"0",
		// "element_lv":"0",
		// "mst_skill_code1":null,
		// "mst_skill_code2":null,
		// "mst_skill_code3":null,
		// "mst_skill_code4":null,
		// "mst_skill_code5":null,
		// "created_at":"2014-02-25 04:27:14",
		// "updated_at":"2014-09-17 02:53:10"}}

		public class ResponseData{
			/// <summary>
			/// The unit after the change and the weapon it held before.
			/// </summary>
			private UnitInfo unit;

			private WeaponInfo eqip_was;

			#region プロパティ
			/// <summary>
			/// unitの取得、設定
			/// </summary>
			public UnitInfo Unit {
				get {
					return this.unit;
				}
				set {
					unit = value;
				}
			}


			/// <summary>
			/// eqip_wasの取得、設定
			/// </summary>
			public WeaponInfo Eqip_was {
				get {
					return this.eqip_was;
				}
				set {
					eqip_was = value;
				}
			}
            #endregion
            #region ToString
            public override string ToString()
            {
                return string.Format("[ResponseData: unit={0}, eqip_was={1}]", unit, eqip_was);
            }
            #endregion

		}
	}
}
