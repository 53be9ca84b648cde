/*
 * Holds one enemy's master record, including the asset bundle fields passed to the base class, and
 * maps it to the mst_enemy SQLite table keyed by code. ImportTable flattens each record into
 * sixteen values, splitting AttackSkillCodes into its default, combo and run codes. FindByCode
 * reads one row back and rebuilds those three columns into a new AttackSkillCodes. Family,
 * species, enemy type and element type are kept as raw integers, and only FamilyName interprets
 * one of them.
 */
using System;
using System.Collections.Generic;

public class MstEnemy : UnityAssetBundleBase
{
	public static readonly string PluralName = "MstEnemies";

	private string code;

	private string name;

	/// <summary>
	/// Read as a DefineList.ENEMY_KIND_LIST value by FamilyName.
	/// </summary>
	private int family;

	private int species;

	private int enemy_type;

	private int element_type;

	private string battle_ai_code;

	private string mst_skill_code;

	/// <summary>
	/// Stored as three separate text columns, for default, combo and run, rather than as one
	/// column.
	/// </summary>
	private AttackSkillCodes attack_skill_codes;

	private string defense_skill_code;

	/// <summary>
	/// Columns are declared in the same order in which ImportTable supplies values; code is the
	/// primary key.
	/// </summary>
	private static SQLiteTableUtil<MstEnemy> m_table = new SQLiteTableUtil<MstEnemy>("mst_enemy", new List<SQLiteTableUtil<MstEnemy>.ColumnInfo>
	{
		new SQLiteTableUtil<MstEnemy>.ColumnInfo
		{
			Name = "code",
			ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text,
			IsPrimaryKey = true
		},
		new SQLiteTableUtil<MstEnemy>.ColumnInfo
		{
			Name = "name",
			ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text
		},
		new SQLiteTableUtil<MstEnemy>.ColumnInfo
		{
			Name = "bundle_category",
			ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Integer
		},
		new SQLiteTableUtil<MstEnemy>.ColumnInfo
		{
			Name = "bundle_name",
			ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text
		},
		new SQLiteTableUtil<MstEnemy>.ColumnInfo
		{
			Name = "bundle_version",
			ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Integer
		},
		new SQLiteTableUtil<MstEnemy>.ColumnInfo
		{
			Name = "bundle_url",
			ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text
		},
		new SQLiteTableUtil<MstEnemy>.ColumnInfo
		{
			Name = "family",
			ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Integer
		},
		new SQLiteTableUtil<MstEnemy>.ColumnInfo
		{
			Name = "species",
			ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Integer
		},
		new SQLiteTableUtil<MstEnemy>.ColumnInfo
		{
			Name = "enemy_type",
			ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Integer
		},
		new SQLiteTableUtil<MstEnemy>.ColumnInfo
		{
			Name = "element_type",
			ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Integer
		},
		new SQLiteTableUtil<MstEnemy>.ColumnInfo
		{
			Name = "battle_ai_code",
			ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text
		},
		new SQLiteTableUtil<MstEnemy>.ColumnInfo
		{
			Name = "mst_skill_code",
			ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text
		},
		new SQLiteTableUtil<MstEnemy>.ColumnInfo
		{
			Name = "attack_skill_code_default",
			ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text
		},
		new SQLiteTableUtil<MstEnemy>.ColumnInfo
		{
			Name = "attack_skill_code_combo",
			ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text
		},
		new SQLiteTableUtil<MstEnemy>.ColumnInfo
		{
			Name = "attack_skill_code_run",
			ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text
		},
		new SQLiteTableUtil<MstEnemy>.ColumnInfo
		{
			Name = "defense_skill_code",
			ColumnType = SQLiteTableUtil<MstEnemy>.ColType.Text
		}
	}, null);

	public string Code
	{
		get
		{
			return this.code;
		}
	}

	public string Name
	{
		get
		{
			return this.name;
		}
	}

	public int Family
	{
		get
		{
			return this.family;
		}
	}

	public int Species
	{
		get
		{
			return this.species;
		}
	}

	public int EnemyType
	{
		get
		{
			return this.enemy_type;
		}
	}

	public int ElementType
	{
		get
		{
			return this.element_type;
		}
	}

	public string BattleAiCode
	{
		get
		{
			return this.battle_ai_code;
		}
	}

	public string MstSkillCode
	{
		get
		{
			return this.mst_skill_code;
		}
	}

	public AttackSkillCodes AttackSkillCodes
	{
		get
		{
			return this.attack_skill_codes;
		}
	}

	public string DefenseSkillCode
	{
		get
		{
			return this.defense_skill_code;
		}
	}

	/// <summary>
	/// Maps ten known kinds to fixed English names. Any other stored value, including one not
	/// defined in the enum, throws NotSupportedException instead of returning a fallback.
	/// </summary>
	public string FamilyName
	{
		get
		{
			switch ((DefineList.ENEMY_KIND_LIST)this.family)
			{
			case DefineList.ENEMY_KIND_LIST.Slime:
				return "Slime";
			case DefineList.ENEMY_KIND_LIST.Undead:
				return "Undead";
			case DefineList.ENEMY_KIND_LIST.DemiHuman:
				return "DemiHuman";
			case DefineList.ENEMY_KIND_LIST.Beast:
				return "Beast";
			case DefineList.ENEMY_KIND_LIST.Dragon:
				return "Dragon";
			case DefineList.ENEMY_KIND_LIST.MagicWeapon:
				return "MagicWeapon";
			case DefineList.ENEMY_KIND_LIST.Elemental:
				return "Elemental";
			case DefineList.ENEMY_KIND_LIST.Human:
				return "Human";
			case DefineList.ENEMY_KIND_LIST.Weapon:
				return "Weapon";
			case DefineList.ENEMY_KIND_LIST.Plant:
				return "Plant";
			default:
				throw new NotSupportedException();
			}
		}
	}

	public MstEnemy(string code, string name, int bundle_category, string bundle_name, int bundle_version, string bundle_url, int family, int species, int enemy_type, int element_type, string battle_ai_code, string mst_skill_code, AttackSkillCodes attack_skill_codes, string defense_skill_code) : base(bundle_category, bundle_name, bundle_version, bundle_url)
	{
		this.code = code;
		this.name = name;
		this.family = family;
		this.species = species;
		this.enemy_type = enemy_type;
		this.element_type = element_type;
		this.battle_ai_code = battle_ai_code;
		this.mst_skill_code = mst_skill_code;
		this.attack_skill_codes = attack_skill_codes;
		this.defense_skill_code = defense_skill_code;
	}

	public override string ToString()
	{
		return string.Format("[MstEnemy: code={0}, name={1}, family={2}, species={3}, enemy_type={4}, battle_ai_code={5}, mst_skill_codes={6}, attack_skill_codes={7}, defense_skill_code={8}]", new object[]
		{
			this.code,
			this.name,
			this.family,
			this.species,
			this.enemy_type,
			this.battle_ai_code,
			this.mst_skill_code,
			this.attack_skill_codes,
			this.defense_skill_code
		});
	}

	public static void CreateTable()
	{
		MstEnemy.m_table.CreateTable();
	}

	public static void DropTable()
	{
		MstEnemy.m_table.DropTable();
	}

	public static void ImportTable(MstEnemy[] masterData, Action<float> progressFunc)
	{
		// The three attack codes fill the attack_skill_code_default, _combo and _run columns in
		// that order, matching the column list.
		MstEnemy.m_table.ImportTable(masterData, (MstEnemy mst) => new object[]
		{
			mst.Code,
			mst.Name,
			mst.BundleCategory,
			mst.BundleName,
			mst.BundleVersion,
			mst.BundleUrl,
			mst.Family,
			mst.Species,
			mst.EnemyType,
			mst.ElementType,
			mst.BattleAiCode,
			mst.MstSkillCode,
			mst.AttackSkillCodes.Default,
			mst.AttackSkillCodes.Combo,
			mst.AttackSkillCodes.Run,
			mst.DefenseSkillCode
		}, progressFunc, false);
	}

	public static MstEnemy FindByCode(string code)
	{
		// Builds an MstEnemy from the row and keeps only the first element of the returned
		// collection; the result is indexed without being checked first.
		return MstEnemy.m_table.FindByCode(code, delegate(SQLiteQuery qr)
		{
			string enemyCode = qr.GetString("code");
			string enemyName = qr.GetString("name");
			int bundleCategory = qr.GetInteger("bundle_category");
			string bundleName = qr.GetString("bundle_name");
			int bundleVersion = qr.GetInteger("bundle_version");
			string bundleUrl = qr.GetString("bundle_url");
			int enemyFamily = qr.GetInteger("family");
			int enemySpecies = qr.GetInteger("species");
			int enemyType = qr.GetInteger("enemy_type");
			int elementType = qr.GetInteger("element_type");
			string battleAiCode = SQLiteTableUtil<MstEnemy>.GetString(qr, "battle_ai_code");
			string mstSkillCode = SQLiteTableUtil<MstEnemy>.GetString(qr, "mst_skill_code");
			// The three attack columns go to AttackSkillCodes in default, combo, run order,
			// mirroring how ImportTable wrote them.
			string defaultSkillCode = SQLiteTableUtil<MstEnemy>.GetString(qr, "attack_skill_code_default");
			string comboSkillCode = SQLiteTableUtil<MstEnemy>.GetString(qr, "attack_skill_code_combo");
			string runSkillCode = SQLiteTableUtil<MstEnemy>.GetString(qr, "attack_skill_code_run");
			string defenseSkillCode = SQLiteTableUtil<MstEnemy>.GetString(qr, "defense_skill_code");
			return new MstEnemy(enemyCode, enemyName, bundleCategory, bundleName, bundleVersion, bundleUrl, enemyFamily, enemySpecies, enemyType, elementType, battleAiCode, mstSkillCode, new AttackSkillCodes(defaultSkillCode, comboSkillCode, runSkillCode), defenseSkillCode);
		})[0];
	}
}
