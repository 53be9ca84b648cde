/*
 * Holds one row of the mst_unit master table: unit names, stats, skill codes, and references to
 * job, growth and asset-bundle data. The static side owns a single SQLiteTableUtil table.
 * ImportTable flattens each unit into an object array whose order must match the column list of
 * that table, and QueryToMstUnit rebuilds a unit from a query row by column name. Job and growth
 * records are looked up by code on first access and cached. Textures, prefab and battle text are
 * fetched from PersistentAssetLoader by bundle name on every call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The icon interfaces let list and icon code show a unit the same way it shows an OtherItem.
/// </summary>
public class MstUnit : UnityAssetBundleBase, INamable, IIconSource, IIconTexture
{
    /// <summary>
    /// Uses the same public static PluralName convention that PeriodMasterManager.LoadAll reads by
    /// reflection to pick a property of the unzipped master data.
    /// </summary>
    public static readonly string PluralName = "MstUnits";

    /// <summary>
    /// Leaves every field at its default (null strings, zero ints) through the base's protected
    /// parameterless constructor.
    /// </summary>
    public MstUnit() {}

    /// <summary>
    /// The four bundle arguments go to the base class; every other argument is stored unchanged,
    /// with no validation.
    /// </summary>
    public MstUnit(string code,
                   string first_name,
                   string last_name,
                   string eponym,
                   string profile,
                   int bundle_category,
                   string bundle_name,
                   int bundle_version,
                   string bundle_url,
                   string mst_job_code,
                   string battle_ai_code,
                   int rarity,
                   int sp_gauge,
                   int retire_exp,
                   int retire_gold,
                   int cost,
                   int element_type,
                   int hp,
                   int attack,
                   AttackSkillCodes attack_skill_codes,
                   DefenseSkillCodes defense_skill_codes,
                   string mst_growth_code)
        : base(bundle_category, bundle_name, bundle_version, bundle_url)
    {
        this.code = code;
        this.first_name = first_name;
        this.last_name = last_name;
        this.eponym = eponym;
        this.profile = profile;
        this.mst_job_code = mst_job_code;
        this.battle_ai_code = battle_ai_code;
        this.rarity = rarity;
        this.sp_gauge = sp_gauge;
        this.retire_exp = retire_exp;
        this.retire_gold = retire_gold;
        this.cost = cost;
        this.element_type = element_type;
        this.hp = hp;
        this.attack = attack;
        this.attack_skill_codes = attack_skill_codes;
        this.defense_skill_codes = defense_skill_codes;
        this.mst_growth_code = mst_growth_code;
    }

    /* properties */
    public string Code { get { return code; } }
    public string FirstName { get { return first_name; } }
    public string LastName { get { return last_name; } }
    public string Eponym { get { return eponym; } }
    public string Profile { get { return profile; } }
    public string MstJobCode { get { return mst_job_code; } }
    public string BattleAICode { get { return battle_ai_code; } }
    /// <summary>
    /// Rarity, RetireExp, Cost, ElementType and Job are virtual. ImportTable reads values through
    /// these properties, so a subclass override would change what gets written to the table.
    /// </summary>
    public virtual int Rarity { get { return rarity; } }
    public int SpGauge { get { return sp_gauge; } }
    public virtual int RetireExp { get { return retire_exp; } }
    public int RetireGold { get { return retire_gold; } }
    public virtual int Cost { get { return cost; } }
    public virtual int ElementType { get { return element_type; } }
    public int Hp { get { return hp; } }
    public int Attack { get { return attack; } }
    public AttackSkillCodes AttackSkillCodes { get { return attack_skill_codes; } }
    public DefenseSkillCodes DefenseSkillCodes { get { return defense_skill_codes; } }
    public string MstGrowthCode { get { return mst_growth_code; } }

    /// <summary>
    /// Looked up once by mst_growth_code and cached; a null lookup result is not cached, so the
    /// next access queries again.
    /// </summary>
    public MstGrowth MstGrowth {
        get {
            if (m_mstGrowth == null) {
                m_mstGrowth = MstGrowth.FindByCode(mst_growth_code);
            }
            return m_mstGrowth;
        }
    }

    /// <summary>
    /// Looked up once by MstJobCode and cached the same way as MstGrowth; Job below reads its Id,
    /// which triggers this lookup.
    /// </summary>
    public MstJob MstJob {
        get {
            if (mJob == null) {
                mJob = MstJob.FindByCode(this.MstJobCode);
            }
            return mJob;
        }
    }

    /* methods */
    public string FullName {
        // Joins the two names with "=", e.g. FirstName "A" and LastName "B" give "A=B"; Name
        // returns this same string.
        get {
            return String.Format("{0}={1}", FirstName, LastName);
        }
    }

    /// <summary>
    /// Nothing is cached here, unlike OtherItem's textures: each call, and each read of FaceIcon,
    /// Image or BattleText, asks PersistentAssetLoader again using the base class's bundle_name.
    /// </summary>
    public GameObject GetUICharacterPrefab() {
        GameObject obj = PersistentAssetLoader.GetUICharacter(bundle_name);
        return obj;
    }

    public Texture FaceIcon {
        get {
            return PersistentAssetLoader.GetFaceIcon(bundle_name);
        }
    }

    public Texture Image {
        get {
            return PersistentAssetLoader.GetCharacterImage(bundle_name);
        }
    }

    public string BattleText {
        get {
            string txt = PersistentAssetLoader.GetBattleText(bundle_name);
            return txt;
        }
    }

    /// <summary>
    /// Maps the five known job codes to three-letter directory names. Any other code, including
    /// null, reaches default and throws InvalidMasterSettingError with the code appended to the
    /// message.
    /// </summary>
    private string GetJobDirectory() {
        switch (MstJobCode) {
        case "JOB_FIGHTER":
            return "FIG";
        case "JOB_ARCHER":
            return "ARC";
        case "JOB_KNIGHT":
            return "KNI";
        case "JOB_MAGICIAN":
            return "MAG";
        case "JOB_CLERIC":
            return "CLE";
            
        default:
            throw new Belrador.System.Exception.InvalidMasterSettingError( "未定義のジョブ種別:" + MstJobCode );
        }
    }

    /// <summary>
    /// Lists only part of the fields; profile, eponym, sp_gauge, hp, attack, retire_gold, growth
    /// code and bundle data are left out.
    /// </summary>
    public override string ToString() {
        return string.Format("[MstUnit: code={0}, first_name={1}, last_name={2}, mst_job_code={3}, battle_ai_code={4}, rarity={5}, retire_exp={6}, cost={7}, element_type={8}, attack_skill_codes={9}, defense_skill_code={10}]",
                             code, first_name, last_name, mst_job_code, battle_ai_code, rarity, retire_exp, cost, element_type, attack_skill_codes, defense_skill_codes);
    }

    /// <summary>
    /// Fixed values that satisfy the icon interfaces for a master record: level 0 and never
    /// protected.
    /// </summary>
    public int Level { get { return 0; } }
    public virtual int Job { get { return this.MstJob.Id; } }
    public bool IsProtected { get { return false; } }
    public Texture IconTexture { get { return FaceIcon; } }
    public string Name { get { return FullName; } }

    /* static methods */
    public static void CreateTable() {
        m_table.CreateTable();
    }

    public static void DropTable() {
        m_table.DropTable();
    }

    /// <summary>
    /// The lambda's 25 values must follow the exact column order of m_table: the two skill-code
    /// objects expand into five columns (default, combo, run, then default, cure), and
    /// mst_growth_code comes last. progressFunc is passed through to the table's import.
    /// </summary>
    public static void ImportTable(MstUnit[] masterData, Action<float> progressFunc) {
        m_table.ImportTable(masterData, (mst => {
            return new object[] {
                mst.Code,
                mst.FirstName,
                mst.LastName,
                mst.Eponym,
                mst.Profile,
                mst.BundleCategory,
                mst.BundleName,
                mst.BundleVersion,
                mst.BundleUrl,
                mst.MstJobCode,
                mst.BattleAICode,
                mst.Rarity,
                mst.SpGauge,
                mst.RetireExp,
                mst.RetireGold,
                mst.Cost,
                mst.ElementType,
                mst.Hp,
                mst.Attack,
                mst.AttackSkillCodes.Default,
                mst.AttackSkillCodes.Combo,
                mst.AttackSkillCodes.Run,
                mst.DefenseSkillCodes.Default,
                mst.DefenseSkillCodes.Cure,
                mst.MstGrowthCode
            };
        }), progressFunc, false);
    }

    public static MstUnit FindByCode(string code) {
        // Takes the first row FindByCode returns; code is the table's primary key, so at most one
        // row can match.
        return m_table.FindByCode(code, QueryToMstUnit)[0];
    }

    /// <summary>
    /// Reads each column by name, so unlike ImportTable this does not depend on column order. The
    /// five skill columns are regrouped into the two skill-code objects.
    /// </summary>
    private static MstUnit QueryToMstUnit(SQLiteQuery qr) {
        return new MstUnit(SQLiteTableUtil<MstUnit>.GetString(qr, "code"),
                           SQLiteTableUtil<MstUnit>.GetString(qr, "first_name"),
                           SQLiteTableUtil<MstUnit>.GetString(qr, "last_name"),
                           SQLiteTableUtil<MstUnit>.GetString(qr, "eponym"),
                           SQLiteTableUtil<MstUnit>.GetString(qr, "profile"),
                           SQLiteTableUtil<MstUnit>.GetInteger(qr, "bundle_category"),
                           SQLiteTableUtil<MstUnit>.GetString(qr, "bundle_name"),
                           SQLiteTableUtil<MstUnit>.GetInteger(qr, "bundle_version"),
                           SQLiteTableUtil<MstUnit>.GetString(qr, "bundle_url"),
                           SQLiteTableUtil<MstUnit>.GetString(qr, "mst_job_code"),
                           SQLiteTableUtil<MstUnit>.GetString(qr, "battle_ai_code"),
                           SQLiteTableUtil<MstUnit>.GetInteger(qr, "rarity"),
                           SQLiteTableUtil<MstUnit>.GetInteger(qr, "sp_gauge"),
                           SQLiteTableUtil<MstUnit>.GetInteger(qr, "retire_exp"),
                           SQLiteTableUtil<MstUnit>.GetInteger(qr, "retire_gold"),
                           SQLiteTableUtil<MstUnit>.GetInteger(qr, "cost"),
                           SQLiteTableUtil<MstUnit>.GetInteger(qr, "element_type"),
                           SQLiteTableUtil<MstUnit>.GetInteger(qr, "hp"),
                           SQLiteTableUtil<MstUnit>.GetInteger(qr, "attack"),
                           new AttackSkillCodes(
                    SQLiteTableUtil<MstUnit>.GetString(qr, "attack_skill_code_default"),
                    SQLiteTableUtil<MstUnit>.GetString(qr, "attack_skill_code_combo"),
                    SQLiteTableUtil<MstUnit>.GetString(qr, "attack_skill_code_run")),
                           new DefenseSkillCodes(
                    SQLiteTableUtil<MstUnit>.GetString(qr, "defense_skill_code_default"),
                    SQLiteTableUtil<MstUnit>.GetString(qr, "defense_skill_code_cure")),
                           SQLiteTableUtil<MstUnit>.GetString(qr, "mst_growth_code"));
    }

    public static MstUnit[] FindByBundleName(string bundleName) {
        // Only the table name is formatted into the SQL text; the bundle name is bound to the ?
        // placeholder. Several units can share a bundle name, so an array is returned.
        string query = string.Format("SELECT * FROM {0} WHERE bundle_name = ?", m_table.TableName);
        object[] prms = new object[1];
        prms[0] = bundleName;
        var result = SQLiteUtil.Find<MstUnit>(query, prms, QueryToMstUnit);
        return result.ToArray();
    }

    public static MstUnit[] FindAll() {
        return m_table.All(QueryToMstUnit);
    }

    /* fields */

    private string code;
    private string first_name;
    private string last_name;
    private string eponym;
    private string profile;
    private string mst_job_code;
    private string battle_ai_code;
    private int rarity;
    private int sp_gauge;
    private int retire_exp;
    private int retire_gold;
    private int cost;
    private int element_type;
    private int hp;
    private int attack;
    private AttackSkillCodes attack_skill_codes;
    private DefenseSkillCodes defense_skill_codes;
    private string mst_growth_code;

    /// <summary>
    /// Caches for the MstGrowth and MstJob properties; both stay null until first access.
    /// </summary>
    private MstGrowth m_mstGrowth = null;
    private MstJob mJob = null;
    
    /* static fields */
    private static SQLiteTableUtil<MstUnit> m_table = new SQLiteTableUtil<MstUnit>("mst_unit",
        new List<SQLiteTableUtil<MstUnit>.ColumnInfo>() {
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text, IsPrimaryKey = true },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "first_name", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "last_name", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "eponym", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "profile", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "bundle_category", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "bundle_name", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "bundle_version", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "bundle_url", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "mst_job_code", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "battle_ai_code", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "rarity", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "sp_gauge", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "retire_exp", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "retire_gold", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "cost", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "element_type", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "hp", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "attack", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Integer },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "attack_skill_code_default", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "attack_skill_code_combo", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "attack_skill_code_run", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "defense_skill_code_default", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "defense_skill_code_cure", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text },
            new SQLiteTableUtil<MstUnit>.ColumnInfo { Name = "mst_growth_code", ColumnType = SQLiteTableUtil<MstUnit>.ColType.Text }
    },
    null);
}
