/*
 * Holds one owned unit as received and converts it into the game's Unit. The master record is
 * looked up by mst_unit_code the first time MstUnit is read, and then cached. ToUnit takes skills,
 * cost, job, rarity and names from that record. Level, stats, element level and the limit fields
 * come from this object, and any weapon is converted along with the unit.
 */
namespace Belrador.System.API.Common
{
	/// <summary>
	/// サーバーから届く所持ユニットの情報
	/// </summary>
	public class UnitInfo
	{
		private int id;
		private string mst_unit_code;
		private int lv;
		private int exp;
		private int hp;
		private int attack;
		private int defense;
		private float speed;
		private int element_lv;
		private int real_max_lv;
		private int ext_lv_count;
		private string job_skill_code;
		private string leader_skill_code;
		private bool protect;
		private string created_at;
		private WeaponInfo weapon;

		/// <summary>
		/// Stays null until MstUnit is first read; if the lookup itself gives null, the next read
		/// searches again.
		/// </summary>
		private MstUnit m_mstUnit;

		public int Id { get { return this.id; } }
		public string MstUnitCode { get { return this.mst_unit_code; } }
		public int Lv { get { return this.lv; } }
		public int Hp { get { return this.hp; } }
		public int Attack { get { return this.attack; } }
		public int Defense { get { return this.defense; } }
		public float Speed { get { return this.speed; } }
		public int ElementLv { get { return this.element_lv; } }
		public int RealMaxLv { get { return this.real_max_lv; } }
		public int ExtLvCount { get { return this.ext_lv_count; } }
		public string JobSkillCode { get { return this.job_skill_code; } }
		public string LeaderSkillCode { get { return this.leader_skill_code; } }

		/// <summary>
		/// 武器を装備していなければ WeaponInfo.NULL
		/// </summary>
		public WeaponInfo WeaponInfo
		{
			// With no weapon this returns the shared WeaponInfo.NULL, so ToUnit can read
			// MstItemCode without a null check and passes a null code.
			get { return this.weapon ?? WeaponInfo.NULL; }
		}

		public MstUnit MstUnit
		{
			get
			{
				if (m_mstUnit == null)
				{
					m_mstUnit = MstUnit.FindByCode(mst_unit_code);
				}
				return m_mstUnit;
			}
		}

		public Unit ToUnit()
		{
			var skill = new EntrySkill(MstUnit.AttackSkillCodes.Default, MstUnit.AttackSkillCodes.Combo, MstUnit.AttackSkillCodes.Run,
			                           MstUnit.DefenseSkillCodes.Default, MstUnit.DefenseSkillCodes.Cure, job_skill_code, leader_skill_code);
			var param = new Parameter(lv, MstUnit.Cost, attack, defense, hp, speed, MstUnit.SpGauge);
			var attr = new AttributeData(MstUnit.MstJob.Id, 8, 10, MstUnit.Rarity, MstUnit.ElementType, element_lv, 1);

			var unit = new Unit(MstUnit.FirstName, MstUnit.LastName, MstUnit.BundleName, mst_unit_code, WeaponInfo.MstItemCode,
			                    MstUnit.BattleAICode, skill, param, attr, id, protect, real_max_lv, ext_lv_count);
			unit.Exp = exp;
			unit.CreatedAt = created_at.ToDateTime();
			// Only a real weapon is converted; with none, unit.Weapon keeps whatever the
			// constructor gave it.
			if (weapon != null)
			{
				unit.Weapon = weapon.ToWeapon();
			}
			return unit;
		}

		public override string ToString()
		{
			return string.Format("[UnitInfo: id={0}, mst_unit_code={1}, lv={2}, exp={3}, hp={4}, attack={5}, defense={6}, speed={7}, element_lv={8}, real_max_lv={9}, ext_lv_count={10}, protect={11}, weapon={12}]", id, mst_unit_code, lv, exp, hp, attack, defense, speed, element_lv, real_max_lv, ext_lv_count, protect, weapon);
		}
	}
}
