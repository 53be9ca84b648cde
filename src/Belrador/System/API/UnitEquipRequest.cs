/*
 * Builds the signed request that equips a unit. SetParam sets the unit id and the single weapon
 * slot of the nested Equipment object. RequestData creates that object up front so the slot can be
 * written straight away.
 */
using Belrador.System.API.Internal;
using Belrador.System.API.Common;

namespace Belrador.System.API
{
	/// <summary>
	/// ユニット装備
	/// </summary>
	public class UnitEquipRequest : APIRequestWithSign
	{
		private RequestData data = new RequestData();
		
		#region プロパティ
		
		public RequestData Data {
			get { return this.data;}
			set { this.data = value;}
		}
		
		#endregion
		#region implemented abstract members of Request
		public override void SetParam (params object[] requestParams)
		{
			// Index 0 must be a boxed int. A boxed long or any other non-int value at index 1
			// throws InvalidCastException on the int? cast.
			this.data.UnitId = (int)requestParams[0];
			// 武器は Null可能
			this.data.EquipItems.Weapon = (int?)requestParams[1];
			// サポートは削除されました。
			// 装備解除は　ＮＵＬＬ
			
		}

		public class RequestData{
			private int unit_id;

			/// <summary>
			/// Created eagerly so SetParam can write EquipItems.Weapon without a null check. If
			/// null is assigned through EquipItems, the next SetParam throws
			/// NullReferenceException.
			/// </summary>
			private Equipment equip_items = new Equipment();
			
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
			/// equip_itemsの取得、設定
			/// </summary>
			public Equipment EquipItems {
				get {
					return this.equip_items;
				}
				set {
					equip_items = value;
				}
			}


			#endregion
			#region ToString
			public override string ToString ()
			{
				return string.Format ("[RequestData: unit_id={0}, equip_items={1}]", unit_id, equip_items);
			}
			#endregion
			public class Equipment{
				private int? weapon;
				#region プロパティ
				/// <summary>
				/// weaponの取得、設定
				/// </summary>
				public int? Weapon {
					get {
						return this.weapon;
					}
					set {
						weapon = value;
					}
				}
                #endregion
                #region ToString
                public override string ToString ()
                {
                    // A Weapon with no value formats as empty text, giving "[Equipment: weapon=]".
                    // Weapon 12 gives "[Equipment: weapon=12]".
                    return string.Format("[Equipment: weapon={0}]", weapon);
                }
                #endregion
                
			}
		}
		#endregion
	}
}
