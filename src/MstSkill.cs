/*
 * Holds one skill master record as read-only values and keeps such records in the SQLite table
 * mst_skills through one static SQLiteTableUtil that every instance shares. ImportTable turns each
 * record into an array of values in column order and hands the batch, with a progress callback, to
 * that helper. FindByCode asks the helper for rows with a given code and rebuilds a record from
 * named columns. The four bundle fields are passed to the UnityAssetBundleBase constructor and
 * read back through its properties. The linked MstSkillSpecial record is not loaded with the skill
 * but fetched the first time its property is read.
 */
using System;

public class MstSkill : UnityAssetBundleBase
{
	public static readonly string PluralName = "MstSkills";

	/// <summary>
	/// Slots of EntrySkill.
	/// </summary>
	public static class EntryPosition
	{
		public const int JOB = 5;
		public const int LEADER = 6;
	}

	/// <summary>
	/// Every field is assigned only in the constructor, so a record does not change after it is
	/// built. Each field maps to the column of the same name, except lv, which is stored in the
	/// level column.
	/// </summary>
	string code;
	string name;
	string description;
	int skill_type;
	int lv;
	string bind_skill_code;
	int effect_type;
	int add_effect_type;
	/// <summary>
	/// Both values are held as doubles. ImportTable writes them to the table as text, and
	/// FindByCode reads them back with GetDouble.
	/// </summary>
	double duration;
	double probability;
	int target;
	/// <summary>
	/// Lookup key for the MstSkillSpecial property below.
	/// </summary>
	string mst_skill_special_code;
	int cond_who;
	int cond_what;
	/// <summary>
	/// The only double among the cond fields; it takes the same text-in, GetDouble-out path as
	/// duration and probability.
	/// </summary>
	double cond_value;
	int cond_compare;
	string cond_reserve;
	/// <summary>
	/// Six pairs, each of an integer type and a string value. Each value is stored and read as text
	/// whatever its paired type is.
	/// </summary>
	int param_type1;
	string param_value1;
	int param_type2;
	string param_value2;
	int param_type3;
	string param_value3;
	int param_type4;
	string param_value4;
	int param_type5;
	string param_value5;
	int param_type6;
	string param_value6;

	/// <summary>
	/// Cache behind the MstSkillSpecial property. It stays null until that property is first read
	/// and is set nowhere else.
	/// </summary>
	MstSkillSpecial m_mstSkillSpecial;

	/// <summary>
	/// Placeholder record with an empty code and "---" as its name and description. Every other
	/// number or string is zero or empty, bundle fields included. All callers share this one
	/// instance, and nothing in this class writes it to the table.
	/// </summary>
	public static MstSkill NULL = new MstSkill(string.Empty, "---", "---", 0, 0, string.Empty, 0, 0, 0, 0, 0, string.Empty, 0, 0, 0, 0, string.Empty, 0, string.Empty, 0, string.Empty, 0, string.Empty, 0, string.Empty, 0, string.Empty, 0, string.Empty, 0, string.Empty, 0, string.Empty);

	/// <summary>
	/// Parameters follow the column order of m_table, except that level is kept in the field lv.
	/// FindByCode and NULL both call this constructor positionally, so inserting a parameter means
	/// updating both calls.
	/// </summary>
	public MstSkill(string code,
		string name, string description, int skill_type, int level,
		string bind_skill_code, int effect_type, int add_effect_type,
		double duration, double probability, int target,
		string mst_skill_special_code,
		int cond_who, int cond_what, double cond_value, int cond_compare, string cond_reserve,
		int param_type1, string param_value1,
		int param_type2, string param_value2,
		int param_type3, string param_value3,
		int param_type4, string param_value4,
		int param_type5, string param_value5,
		int param_type6, string param_value6,
		int bundle_category, string bundle_name, int bundle_version, string bundle_url):base(bundle_category, bundle_name, bundle_version, bundle_url)
	{
		this.code = code;
		this.name = name;
		this.description = description;
		this.skill_type = skill_type;
		this.lv = level;
		this.bind_skill_code = bind_skill_code;
		this.effect_type = effect_type;
		this.add_effect_type = add_effect_type;
		this.duration = duration;
		this.probability = probability;
		this.target = target;
		this.mst_skill_special_code = mst_skill_special_code;
		this.cond_who = cond_who;
		this.cond_what = cond_what;
		this.cond_value = cond_value;
		this.cond_compare = cond_compare;
		this.cond_reserve = cond_reserve;
		this.param_type1 = param_type1;
		this.param_value1 = param_value1;
		this.param_type2 = param_type2;
		this.param_value2 = param_value2;
		this.param_type3 = param_type3;
		this.param_value3 = param_value3;
		this.param_type4 = param_type4;
		this.param_value4 = param_value4;
		this.param_type5 = param_type5;
		this.param_value5 = param_value5;
		this.param_type6 = param_type6;
		this.param_value6 = param_value6;
	}

	public string Code { get { return this.code; } }
	public string Name { get { return this.name; } }
	public string Description { get { return this.description; } }
	public int SkillType { get { return this.skill_type; } }
	public int Level { get { return this.lv; } }
	public string BindSkillCode { get { return this.bind_skill_code; } }
	public int EffectType { get { return this.effect_type; } }
	public int AddEffectType { get { return this.add_effect_type; } }
	public double Duration { get { return this.duration; } }
	public double Probability { get { return this.probability; } }
	public int Target { get { return this.target; } }
	public string MstSkillSpecialCode { get { return this.mst_skill_special_code; } }
	public int CondWho { get { return this.cond_who; } }
	public int CondWhat { get { return this.cond_what; } }
	public double CondValue { get { return this.cond_value; } }
	public int CondCompare { get { return this.cond_compare; } }
	public string CondReserve { get { return this.cond_reserve; } }
	public int ParamType1 { get { return this.param_type1; } }
	public string ParamValue1 { get { return this.param_value1; } }
	public int ParamType2 { get { return this.param_type2; } }
	public string ParamValue2 { get { return this.param_value2; } }
	public int ParamType3 { get { return this.param_type3; } }
	public string ParamValue3 { get { return this.param_value3; } }
	public int ParamType4 { get { return this.param_type4; } }
	public string ParamValue4 { get { return this.param_value4; } }
	public int ParamType5 { get { return this.param_type5; } }
	public string ParamValue5 { get { return this.param_value5; } }
	public int ParamType6 { get { return this.param_type6; } }
	public string ParamValue6 { get { return this.param_value6; } }

	/// <summary>
	/// On the first read, this calls MstSkillSpecial.FindByCode with the stored code and keeps the
	/// result, so later reads on the same instance skip the query. If the lookup yields null,
	/// nothing is cached and each later read queries again.
	/// </summary>
	public MstSkillSpecial MstSkillSpecial { get	{
			if(this.m_mstSkillSpecial == null)
			{
				this.m_mstSkillSpecial = MstSkillSpecial.FindByCode(this.mst_skill_special_code);
			}
			return this.m_mstSkillSpecial;
		}}

	/// <summary>
	/// Lists only the skill's own values. mst_skill_special_code and the four bundle fields are
	/// left out, and unlike MstShortStory, the base ToString is not appended.
	/// </summary>
	public override string ToString()
	{
		return string.Format("[MstSkill: code={0}, name={1}, description={2}, skill_type={3}, level={4}, bind_skill_code={5}, effect_type={6}, add_effect_type={7}, duration={8}, probability={9}, target={10}, cond_who={11}, cond_what={12}, cond_value={13}, cond_compare={14}, cond_reserve={15}, param_type1={16}, param_value1={17}, param_type2={18}, param_value2={19}, param_type3={20}, param_value3={21}, param_type4={22}, param_value4={23}, param_type5={24}, param_value5={25}, param_type6={26}, param_value6={27}]", code, name, description, skill_type, lv, bind_skill_code, effect_type, add_effect_type, duration, probability, target, cond_who, cond_what, cond_value, cond_compare, cond_reserve, param_type1, param_value1, param_type2, param_value2, param_type3, param_value3, param_type4, param_value4, param_type5, param_value5, param_type6, param_value6);
	}

	#region table
	/// <summary>
	/// Defines 33 columns, with code declared as the primary key. ImportTable's value arrays follow
	/// this order, and FindByCode reads by these names, so adding a column touches both methods and
	/// the constructor.
	/// </summary>
	private static SQLiteTableUtil<MstSkill> m_table = new SQLiteTableUtil<MstSkill>(
		"mst_skills",
		new System.Collections.Generic.List<SQLiteTableUtil<MstSkill>.ColumnInfo>
		{
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text, IsPrimaryKey = true },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "name", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "description", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "skill_type", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "level", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "bind_skill_code", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "effect_type", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "add_effect_type", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "duration", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Double },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "probability", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Double },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "target", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "mst_skill_special_code", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "cond_who", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "cond_what", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "cond_value", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Double },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "cond_compare", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "cond_reserve", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "param_type1", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "param_value1", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "param_type2", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "param_value2", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "param_type3", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "param_value3", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "param_type4", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "param_value4", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "param_type5", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "param_value5", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "param_type6", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "param_value6", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "bundle_category", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "bundle_name", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "bundle_version", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Integer },
			new SQLiteTableUtil<MstSkill>.ColumnInfo { Name = "bundle_url", ColumnType = SQLiteTableUtil<MstSkill>.ColType.Text },
		});

	/// <summary>
	/// These table calls pass straight through to the shared helper and change no state on MstSkill
	/// itself.
	/// </summary>
	public static void CreateTable()
	{
		m_table.CreateTable();
	}
	public static void DropTable()
	{
		m_table.DropTable();
	}

	/// <summary>
	/// Duration, Probability and CondValue are passed as strings from double.ToString(), unlike the
	/// int fields, which go in as numbers. That text uses the invariant culture, so 1.5 is written
	/// as "1.5" whatever the device locale.
	/// </summary>
	public static void ImportTable(MstSkill[] masterData, Action<float> progressFunc)
	{
		// Values are listed in the same order as the column definitions, 33 in all. For example,
		// Probability is the tenth value, matching the tenth column, probability. When a column is
		// added or moved, its entry here has to move to the same position.
		m_table.ImportTable(masterData, mst => new object[]{
			mst.Code, mst.Name, mst.Description, mst.SkillType, mst.Level, mst.BindSkillCode, mst.EffectType, mst.AddEffectType, mst.Duration.ToString(System.Globalization.CultureInfo.InvariantCulture), mst.Probability.ToString(System.Globalization.CultureInfo.InvariantCulture), mst.Target,
			mst.MstSkillSpecialCode, mst.CondWho, mst.CondWhat, mst.CondValue.ToString(System.Globalization.CultureInfo.InvariantCulture), mst.CondCompare, mst.CondReserve, mst.ParamType1, mst.ParamValue1, mst.ParamType2, mst.ParamValue2, mst.ParamType3, mst.ParamValue3, mst.ParamType4, mst.ParamValue4, mst.ParamType5, mst.ParamValue5, mst.ParamType6, mst.ParamValue6,
			mst.BundleCategory, mst.BundleName, mst.BundleVersion, mst.BundleUrl,
		}, progressFunc);
	}

	/// <summary>
	/// Builds the record from the first entry of the helper's result. Columns are read by name, so
	/// the mapping only has to match the constructor's parameter order. The three double columns
	/// are read with GetDouble even though ImportTable hands them over as invariant-culture text.
	/// </summary>
	public static MstSkill FindByCode(string code)
	{
		return m_table.FindByCode(code, qr => new MstSkill(
			SQLiteTableUtil<MstSkill>.GetString(qr, "code"), SQLiteTableUtil<MstSkill>.GetString(qr, "name"), SQLiteTableUtil<MstSkill>.GetString(qr, "description"), SQLiteTableUtil<MstSkill>.GetInteger(qr, "skill_type"), SQLiteTableUtil<MstSkill>.GetInteger(qr, "level"),
			SQLiteTableUtil<MstSkill>.GetString(qr, "bind_skill_code"), SQLiteTableUtil<MstSkill>.GetInteger(qr, "effect_type"), SQLiteTableUtil<MstSkill>.GetInteger(qr, "add_effect_type"),
			SQLiteTableUtil<MstSkill>.GetDouble(qr, "duration"), SQLiteTableUtil<MstSkill>.GetDouble(qr, "probability"), SQLiteTableUtil<MstSkill>.GetInteger(qr, "target"),
			SQLiteTableUtil<MstSkill>.GetString(qr, "mst_skill_special_code"),
			SQLiteTableUtil<MstSkill>.GetInteger(qr, "cond_who"), SQLiteTableUtil<MstSkill>.GetInteger(qr, "cond_what"), SQLiteTableUtil<MstSkill>.GetDouble(qr, "cond_value"), SQLiteTableUtil<MstSkill>.GetInteger(qr, "cond_compare"), SQLiteTableUtil<MstSkill>.GetString(qr, "cond_reserve"),
			SQLiteTableUtil<MstSkill>.GetInteger(qr, "param_type1"), SQLiteTableUtil<MstSkill>.GetString(qr, "param_value1"),
			SQLiteTableUtil<MstSkill>.GetInteger(qr, "param_type2"), SQLiteTableUtil<MstSkill>.GetString(qr, "param_value2"),
			SQLiteTableUtil<MstSkill>.GetInteger(qr, "param_type3"), SQLiteTableUtil<MstSkill>.GetString(qr, "param_value3"),
			SQLiteTableUtil<MstSkill>.GetInteger(qr, "param_type4"), SQLiteTableUtil<MstSkill>.GetString(qr, "param_value4"),
			SQLiteTableUtil<MstSkill>.GetInteger(qr, "param_type5"), SQLiteTableUtil<MstSkill>.GetString(qr, "param_value5"),
			SQLiteTableUtil<MstSkill>.GetInteger(qr, "param_type6"), SQLiteTableUtil<MstSkill>.GetString(qr, "param_value6"),
			SQLiteTableUtil<MstSkill>.GetInteger(qr, "bundle_category"), SQLiteTableUtil<MstSkill>.GetString(qr, "bundle_name"), SQLiteTableUtil<MstSkill>.GetInteger(qr, "bundle_version"), SQLiteTableUtil<MstSkill>.GetString(qr, "bundle_url")))[0];
	}
	#endregion
}
