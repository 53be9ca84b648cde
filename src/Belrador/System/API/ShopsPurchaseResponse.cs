using System;
using Belrador.System.API.Internal;
using MiniJSON;

namespace Belrador.System.API
{
	/// <summary>
	/// 課金用のレスポンス
	/// </summary>
	public class ShopsPurchaseResponse : APIResponse
	{
        /// <summary>
        /// Null until Data is assigned. ToString prints an empty value in that case.
        /// </summary>
        private ResponseData data;
        #region プロパティ

		public ResponseData Data {
			get { return this.data;}
			set { this.data = value;}
		}

		#endregion

		/// <summary>
		/// string.Format prints only the type name of the nested ResponseData's arrays, not their
		/// elements.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[ShopsPurchaseResponse: data={0}]", data);
		}

        // "max_units":[6,6,6],
        // "ext_max_units":[0,0,0],
        // "max_weapons":[6,6,6],
        // "ext_max_weapons":[0,0,0],
        // "max_friends":[6,6,6],
        // "ext_max_friends":[0,0,0],
        // "stamina":[10,30,30],
        // "stamina_recovered_at":["2014-01-17 05:12:03","2014-01-18 09:12:03","2014-01-17 05:12:03"],
        // "created_items":
        //     [{
        //         "id":3,
        //         "user_id":1,
        //         "mst_item_code":"SW_0000001",
        //         "item_type":"1",
        //         "owner_type":null,
        //         "owner_id":null,
        //         "equip_type":null,
        //         "accessory_type":null,
        //         "parts_type":null,
        //         "weapon_type":null,
        //         "rarity":"3",
        //         "lv":"1",
        //         "ext_lv":"10",
        //         "ext_lv_count":"10",
        //         "exp":"0",
        //         "attack":"0",
        //         "element_type":"0",
        //         "element_lv":"0",
        //         "mst_skill_code1":null,
        //         "mst_skill_code2":null,
        //         "mst_skill_code3":null,
        //         "mst_skill_code4":null,
        //         "mst_skill_code5":null,
        //         "created_at":"2014-01-13 06:06:54",
        //         "updated_at":"2014-01-13 06:06:54"}],
        //     "charged_crystal":[7225,7225,7225]}

		public class ResponseData
		{
	        #region 詳細
	        // 最大ユニット数
	        // int [現在のページ, 次段階の上限, 最大上限]
	        // 現在のページ : 0以上の整数
	        // 次段階の上限 : 0以上の整数
	        // 最大上限     : 0以上の整数
	        #region 詳細
	        private int[] max_units;
	        #endregion
	        
	        // LimitBreakで増えた分のユニット数
	        // int [現在のページ, 次段階の上限, 最大上限]
	        // 現在のページ : 0以上の整数
	        // 次段階の上限 : 0以上の整数
	        // 最大上限     : 0以上の整数
	        #region 詳細
	        private int[] ext_max_units;
	        #endregion
	        
	        // 最大装備数
	        // int [現在のページ, 次段階の上限, 最大上限]
	        // 現在のページ : 0以上の整数
	        // 次段階の上限 : 0以上の整数
	        // 最大上限     : 0以上の整数
	        #region 詳細
	        private int[] max_weapons;
	        #endregion
	        
	        // LimitBreakで増えた分の装備数
	        // int [現在のページ, 次段階の上限, 最大上限]
	        // 現在のページ : 0以上の整数
	        // 次段階の上限 : 0以上の整数
	        // 最大上限     : 0以上の整数
	        #region 詳細
	        private int[] ext_max_weapons;
	        #endregion
	        
	        // 最大フレンド数
	        // int [現在のページ, 次段階の上限, 最大上限]
	        // 現在のページ : 0以上の整数
	        // 次段階の上限 : 0以上の整数
	        // 最大上限     : 0以上の整数
	        #region 詳細
	        private int[] max_friends;
	        #endregion
	        
	        // LimitBreakで増えた分のフレンド数
	        // int [現在のページ, 次段階の上限, 最大上限]
	        // 現在のページ : 0以上の整数
	        // 次段階の上限 : 0以上の整数
	        // 最大上限     : 0以上の整数
	        #region 詳細
	        private int[] ext_max_friends;
	        #endregion

	        // スタミナ値
	        // int [現在のページ, 次段階の上限, 最大上限]
	        // 現在のページ : 0以上の整数
	        // 次段階の上限 : 0以上の整数
	        // 最大上限     : 0以上の整数
	        #region 詳細
	        private int[] stamina;
	        #endregion
	        
	        // 最後にスタミナが回復した時間
	        // string [現在のページ, 次段階の上限, 最大上限]
	        // 現在のページ : "yyyy-MM-dd(曜日) hh:mm:ss"形式の文字列
	        // 次段階の上限 : "yyyy-MM-dd(曜日) hh:mm:ss"形式の文字列
	        // 最大上限     : "yyyy-MM-dd(曜日) hh:mm:ss"形式の文字列
	        #region 詳細
	        private string[] stamina_recovered_at;
	        #endregion
	        
	        // 作成したアイテムのデータ
	        // PURCHASEITEM_INFO [作成した分のアイテムの分]
	        #region 詳細
	        private PurchaseItem[] created_items;
	        #endregion

	        // 課金で加算されたクリスタ
	        // int [現在の値, 次段階の値, 最大値]
	        // 現在の値 : 0以上の整数
	        // 次段階の値 : 0以上の整数
	        // 最大値 : 0以上の整数
	        #region 詳細
	        private int[] charged_crystal;
	        #endregion

			#endregion

			#region プロパティ
			/// <summary>
			/// max_unitsの取得、設定
			/// </summary>
			public int[] MaxUnits {
				get {
					return this.max_units;
				}
				set {
					max_units = value;
				}
			}

			/// <summary>
			/// ext_max_unitsの取得、設定
			/// </summary>
			public int[] ExtMaxUnits {
				get {
					return this.ext_max_units;
				}
				set {
					ext_max_units = value;
				}
			}

			/// <summary>
			/// max_weaponsの取得、設定
			/// </summary>
			public int[] MaxWeapons {
				get {
					return this.max_weapons;
				}
				set {
					max_weapons = value;
				}
			}

			/// <summary>
			/// ext_max_weaponsの取得、設定
			/// </summary>
			public int[] ExtMaxWeapons {
				get {
					return this.ext_max_weapons;
				}
				set {
					ext_max_weapons = value;
				}
			}

			/// <summary>
			/// max_friendsの取得、設定
			/// </summary>
			public int[] MaxFriends {
				get {
					return this.max_friends;
				}
				set {
					max_friends = value;
				}
			}

			/// <summary>
			/// ext_max_friendsの取得、設定
			/// </summary>
			public int[] ExtMaxFriends {
				get {
					return this.ext_max_friends;
				}
				set {
					ext_max_friends = value;
				}
			}

			/// <summary>
			/// staminaの取得、設定
			/// </summary>
			public int[] Stamina {
				get {
					return this.stamina;
				}
				set {
					stamina = value;
				}
			}

			/// <summary>
			/// stamina_recovered_atの取得、設定
			/// </summary>
			public string[] StaminaRecoveredAt {
				get {
					return this.stamina_recovered_at;
				}
				set {
					stamina_recovered_at = value;
				}
			}

			/// <summary>
			/// charged_crystalの取得、設定
			/// </summary>
			public int[] ChargedCrystal {
				get {
					return this.charged_crystal;
				}
				set {
					charged_crystal = value;
				}
			}
			#endregion
			
			public override string ToString ()
			{
				// Arrays are formatted by type name, not by their contents. Stamina and
				// created_items are left out of this output.
				return string.Format ("[ResponseData: max_units={0}, ext_max_units={1}, max_weapons={2}, ext_max_weapons={3}, max_friends={4}, ext_max_friends={5}, stamina_recovered_at={6}, charged_crystal={7}]", max_units, ext_max_units, max_weapons, ext_max_weapons, max_friends, ext_max_friends, stamina_recovered_at, charged_crystal);
			}
			
			/// <summary>
			/// Has no properties, so none of these fields can be read from outside the class.
			/// </summary>
			[Obsolete("PurchaseItem使っていないので削除する")]
			public class PurchaseItem
			{
				// id:3
				// user_id:1
				// mst_item_code:"SW_0000001"
				// item_type:"1"
				// owner_type:null
				// owner_id:null
				// equip_type:null
				// accessory_type:null
				// parts_type:null
				// weapon_type:null
				// rarity:"5"
				// lv:"1"
				// ext_lv:"10"
				// ext_lv_count:"10"
				// exp:"0"
				// attack:"0"
				// element_type:"0"
				// element_lv:"0"
				// mst_skill_code1:null
				// mst_skill_code2:null
				// mst_skill_code3:null
				// mst_skill_code4:null
				// mst_skill_code5:null
				// created_at:"2014-01-13 06:06:54"
				// updated_at:"2014-01-13 06:06:54"
				private int id ;
				
				/// <summary>
				/// The sample shows many of these values as quoted strings or null, even though the
				/// fields here are int. Converting them depends on the deserializer.
				/// </summary>
				private int user_id;
				
				private string mst_item_code;
				
				private int item_type;
				
				private string owner_type;
				
				private int owner_id;
				
				private int equip_type;
				
				private int accessory_type;
				
				private int parts_type;
				
				private int weapon_type;
				
				private int rarity;
				
				private int lv;
				
				private int ext_lv;
				
				private int ext_lv_count;
				
				private int exp;
				
				private int attack;
				
				private int element_type;
				
				private int element_lv;
				
				private string mst_skill_code1;
				
				private string mst_skill_code2;
				
				private string mst_skill_code3;
				
				private string mst_skill_code4;
				
				private string mst_skill_code5;
				
				private string created_at;
				
				private string updated_at;
			}
		}

	}
}
