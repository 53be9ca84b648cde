/*
 * Holds one owned weapon as received and converts it into the game's Weapon. The item record is
 * looked up by mst_item_code on first use and cached. ToWeapon takes the name, bundle and cost
 * from that record and everything else from this object. A shared empty instance stands in for
 * units that have no weapon.
 */
namespace Belrador.System.API.Common
{
	/// <summary>
	/// サーバーから届く武器の情報
	/// </summary>
	public class WeaponInfo
	{
		/// <summary>
		/// 武器を持たないときの代わり。MstItemCode は null。
		/// </summary>
		public static readonly WeaponInfo NULL = new WeaponInfo();

		private int id;
		private int unit_id;
		private string mst_item_code;
		private int lv;
		private int exp;
		private int attack;
		private int element_type;
		private int element_lv;
		private int real_max_lv;
		private int ext_lv_count;
		private string mst_skill_code1;
		private string created_at;

		/// <summary>
		/// Stays null until MstItem is first read; a null lookup result is retried on the next
		/// read.
		/// </summary>
		private MstItem m_mstItem;

		public int ItemId { get { return this.id; } }
		public int UnitId { get { return this.unit_id; } }
		public string MstItemCode { get { return this.mst_item_code; } }
		public int ItemLv { get { return this.lv; } }
		public int WeaponLv { get { return this.lv; } }
		public int Real_max_lv { get { return this.real_max_lv; } }
		public int Ext_lv_count { get { return this.ext_lv_count; } }

		public MstItem MstItem
		{
			get
			{
				if (m_mstItem == null)
				{
					m_mstItem = MstItem.FindByCode(mst_item_code);
				}
				return m_mstItem;
			}
		}

		/// <summary>
		/// The only member that changes state after construction; it rewrites unit_id, and ToWeapon
		/// passes that value for two constructor arguments.
		/// </summary>
		public void UpdateUnitId(int unitId)
		{
			this.unit_id = unitId;
		}

		public Weapon ToWeapon()
		{
			var weapon = new Weapon(id, MstItem.Name, MstItem.BundleName, mst_item_code, element_type, element_lv, lv, attack,
			                        mst_skill_code1, MstItem.Cost, unit_id, unit_id, real_max_lv, ext_lv_count);
			weapon.Exp = exp;
			weapon.TakenAt = created_at.ToDateTime();
			return weapon;
		}

		public override string ToString()
		{
			return string.Format("[WeaponInfo: id={0}, unit_id={1}, mst_item_code={2}, lv={3}, exp={4}, attack={5}, element_type={6}, element_lv={7}, real_max_lv={8}, ext_lv_count={9}]", id, unit_id, mst_item_code, lv, exp, attack, element_type, element_lv, real_max_lv, ext_lv_count);
		}
	}
}
