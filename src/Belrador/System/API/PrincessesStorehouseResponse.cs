/*
 * Response listing the items in a princess storehouse. Data is an array of PrincessItemInfo
 * records, and each record holds an item id, item and skill codes, and the id of the princess
 * equipping the item. ToItem converts one record into an Item, and ToString joins the text of all
 * records with commas.
 */
using Belrador.System.API.Internal;
using System.Linq;

namespace Belrador.System.API
{
	public class PrincessesStorehouseResponse : Belrador.System.API.Internal.APIResponse
	{
		public class PrincessItemInfo
		{
			private int item_id;
			private string mst_item_code;
			private string mst_skill_code;
			private int equip_princess_id;
			public int ItemId
			{
				get
				{
					return this.item_id;
				}
				set
				{
					this.item_id = value;
				}
			}
			public string MstItemCode
			{
				get
				{
					return this.mst_item_code;
				}
				set
				{
					this.mst_item_code = value;
				}
			}
			public string MstSkillCode
			{
				get
				{
					return this.mst_skill_code;
				}
				set
				{
					this.mst_skill_code = value;
				}
			}
			public int Equip_princess_id
			{
				get
				{
					return this.equip_princess_id;
				}
				set
				{
					this.equip_princess_id = value;
				}
			}
			public PrincessItemInfo()
			{
			}
			public override string ToString()
			{
				return string.Format("[PrincessItemInfo: item_id={0}, mst_item_code={1}, mst_skill_code={2}, equip_princess_id={3}]", new object[]
				{
					this.item_id, 
					this.mst_item_code, 
					this.mst_skill_code, 
					this.equip_princess_id
				});
			}
			/// <summary>
			/// Builds a new Item from the id and the two codes only. equip_princess_id is not
			/// copied, so the converted Item has no link to the equipping princess.
			/// </summary>
			public Item ToItem()
			{
				return new Item
				{
					Id = this.ItemId,
					MstItemCode = this.MstItemCode,
					MstSkillCode = this.MstSkillCode
				};
			}
		}
		private PrincessesStorehouseResponse.PrincessItemInfo[] data;
		public PrincessesStorehouseResponse.PrincessItemInfo[] Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}
		public PrincessesStorehouseResponse()
		{
		}
		public override string ToString()
		{
			return string.Format("[PrincessesStorehouseResponse: data={0}]", global::Extensions.Join(global::Extensions.ToStrings((object[])this.data), ","));
		}
	}
}
