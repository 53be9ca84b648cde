/*
 * Converts records to and from rows of the SQLite table mst_skill_specials. The static constructor
 * builds one shared SQLiteTableUtil from an ordered list of 32 column definitions: 28 record
 * fields, then the four bundle columns held by UnityAssetBundleBase. ImportTable flattens each
 * record into an object array in that same column order, and FindByCode rebuilds a record from a
 * query row through the constructor. Only the constructor assigns the fields, so a record does not
 * change after it is built. Adding or moving a column means editing the column list, the import
 * array, the row reader, the constructor and ToString together.
 */
using System.Collections.Generic;


/// <summary>
/// Each instance is one table row; the bundle category, name, version and URL live in the base
/// class and are passed up by the constructor.
/// </summary>
public class MstSkillSpecial : UnityAssetBundleBase
{
    public static readonly string PluralName = "MstSkillSpecials";


	/// <summary>
	/// スキル代用特性コード
	/// </summary>
	private string		code;

	/// <summary>
	/// スキル代用特性名
	/// </summary>
	private string		name;

	/// <summary>
	/// スキル代用特性の説明
	/// </summary>
	private string		description;

	/// <summary>
	/// スキル代用特性効果のタイプ
	/// </summary>
	private int		effect_type;

	/// <summary>
	/// スキル代用特性追加効果のタイプ
	/// </summary>
	private int		add_effect_type;

	/// <summary>
	/// 持続ターン数
	/// </summary>
	private double		duration;

	/// <summary>
	/// 発動率
	/// </summary>
	private double		probability;

	/// <summary>
	/// 効果の効果対象タイプ
	/// </summary>
	private int		target;

	/// <summary>
	/// 代替スキル起動ターン(開始)
	/// </summary>
	private string		invoke_start_at;

	/// <summary>
	/// 代替スキル起動ターン(終了)
	/// </summary>
	private string		invoke_end_at;

	/// <summary>
	/// スキル代用の対象の敵の族
	/// </summary>
	private int		target_enemy_family;

	/// <summary>
	/// スキル代用の対象の敵の種族
	/// </summary>
	private int		target_enemy_species;

	/// <summary>
	/// スキル代用の対象の敵
	/// </summary>
	private string		target_enemy_code;

	/// <summary>
	/// 効果が適用されるバトルのタイミング
	/// </summary>
	private int		target_timeline_type;

	/// <summary>
	/// 効果が適用される属性
	/// </summary>
	private int		target_element_type;

	/// <summary>
	/// 効果が適用される状態異常
	/// </summary>
	private int		target_effect_type;

	/// <summary>
	/// 引数タイプ(1)
	/// </summary>
	private int		param_type1;

	/// <summary>
	/// スキル代用値の引数値
	/// </summary>
	private string		param_value1;

	/// <summary>
	/// 引数タイプ(2)
	/// </summary>
	private int		param_type2;

	/// <summary>
	/// スキル代用値の引数値
	/// </summary>
	private string		param_value2;

	/// <summary>
	/// 引数タイプ(3)
	/// </summary>
	private int		param_type3;

	/// <summary>
	/// スキル代用値の引数値
	/// </summary>
	private string		param_value3;

	/// <summary>
	/// 引数タイプ(4)
	/// </summary>
	private int		param_type4;

	/// <summary>
	/// スキル代用値の引数値
	/// </summary>
	private string		param_value4;

	/// <summary>
	/// 引数タイプ(5)
	/// </summary>
	private int		param_type5;

	/// <summary>
	/// スキル代用値の引数値
	/// </summary>
	private string		param_value5;

	/// <summary>
	/// 引数タイプ(6)
	/// </summary>
	private int		param_type6;

	/// <summary>
	/// スキル代用値の引数値
	/// </summary>
	private string		param_value6;


	#region テーブル定義

	/// <summary>
	/// Shared by every static table operation in this class and assigned once, by the static
	/// constructor.
	/// </summary>
	private static SQLiteTableUtil<MstSkillSpecial>		m_table;

	/// <summary>
	/// C# runs a static constructor once, before the first access to any static member, so m_table
	/// is ready before CreateTable, DropTable, ImportTable or FindByCode uses it.
	/// </summary>
	static MstSkillSpecial()
	{
		string tableName = "mst_skill_specials";

		// The order of entries here is the column order; ImportTable builds each row's values by
		// position, so its array must list values in exactly this order.
		List<SQLiteTableUtil<MstSkillSpecial>.ColumnInfo> columnInfoList = new List<SQLiteTableUtil<MstSkillSpecial>.ColumnInfo>();
		// Only this column sets IsPrimaryKey, so code alone is the row key, and it is the value
		// FindByCode is called with.
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text, IsPrimaryKey = true });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "name", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "description", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "effect_type", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "add_effect_type", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer });
		// Declared Double and read back with GetDouble, but ImportTable writes Duration and
		// Probability as invariant-culture strings rather than as doubles.
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "duration", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Double });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "probability", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Double });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "target", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer });
		// Both invocation bounds are stored and returned as text, so any conversion to numbers has
		// to happen in the caller.
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "invoke_start_at", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "invoke_end_at", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "target_enemy_family", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "target_enemy_species", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "target_enemy_code", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "target_timeline_type", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "target_element_type", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "target_effect_type", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer });
		// Six type/value pairs follow, each an Integer type column followed by its Text value
		// column; a pair number must match between the two names.
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_type1", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_value1", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_type2", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_value2", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_type3", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_value3", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_type4", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_value4", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_type5", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_value5", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_type6", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "param_value6", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text });
		// These four bundle columns come last and are filled from the base-class properties
		// BundleCategory, BundleName, BundleVersion and BundleUrl.
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "bundle_category", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "bundle_name", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "bundle_version", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstSkillSpecial>.ColumnInfo { Name = "bundle_url", ColumnType = SQLiteTableUtil<MstSkillSpecial>.ColType.Text });

		// Binds the table name to the column list; the third argument is passed as null.
		m_table = new SQLiteTableUtil<MstSkillSpecial>(tableName, columnInfoList, null);
	}

	#endregion // テーブル定義
	#region プロパティ

	/// <summary>
	/// スキル代用特性コード
	/// </summary>
	public string Code
	{
		// Each property has only a getter, so these values are set once through the constructor;
		// ImportTable reads records through these properties.
		get { return this.code; }
	}

	/// <summary>
	/// スキル代用特性名
	/// </summary>
	public string Name
	{
		get { return this.name; }
	}

	/// <summary>
	/// スキル代用特性の説明
	/// </summary>
	public string Description
	{
		get { return this.description; }
	}

	/// <summary>
	/// スキル代用特性効果のタイプ
	/// </summary>
	public int EffectType
	{
		get { return this.effect_type; }
	}

	/// <summary>
	/// スキル代用特性追加効果のタイプ
	/// </summary>
	public int AddEffectType
	{
		get { return this.add_effect_type; }
	}

	/// <summary>
	/// 持続ターン数
	/// </summary>
	public double Duration
	{
		// A double, although it counts turns; it is read from the table with GetDouble.
		get { return this.duration; }
	}

	/// <summary>
	/// 発動率
	/// </summary>
	public double Probability
	{
		get { return this.probability; }
	}

	/// <summary>
	/// 効果の効果対象タイプ
	/// </summary>
	public int Target
	{
		get { return this.target; }
	}

	/// <summary>
	/// 代替スキル起動ターン(開始)
	/// </summary>
	public string InvokeStartAt
	{
		// Returned as the raw stored string with no parsing.
		get { return this.invoke_start_at; }
	}

	/// <summary>
	/// 代替スキル起動ターン(終了)
	/// </summary>
	public string InvokeEndAt
	{
		get { return this.invoke_end_at; }
	}

	/// <summary>
	/// スキル代用の対象の敵の族
	/// </summary>
	public int TargetEnemyFamily
	{
		get { return this.target_enemy_family; }
	}

	/// <summary>
	/// スキル代用の対象の敵の種族
	/// </summary>
	public int TargetEnemySpecies
	{
		get { return this.target_enemy_species; }
	}

	/// <summary>
	/// スキル代用の対象の敵
	/// </summary>
	public string TargetEnemyCode
	{
		get { return this.target_enemy_code; }
	}

	/// <summary>
	/// 効果が適用されるバトルのタイミング
	/// </summary>
	public int TargetTimelineType
	{
		get { return this.target_timeline_type; }
	}

	/// <summary>
	/// 効果が適用される属性
	/// </summary>
	public int TargetElementType
	{
		get { return this.target_element_type; }
	}

	/// <summary>
	/// 効果が適用される状態異常
	/// </summary>
	public int TargetEffectType
	{
		get { return this.target_effect_type; }
	}

	/// <summary>
	/// 引数タイプ(1)
	/// </summary>
	public int ParamType1
	{
		// Pairs with ParamValue1; the same numbering links ParamType2 to ParamValue2 and so on up
		// to 6.
		get { return this.param_type1; }
	}

	/// <summary>
	/// スキル代用値の引数値
	/// </summary>
	public string ParamValue1
	{
		get { return this.param_value1; }
	}

	/// <summary>
	/// 引数タイプ(2)
	/// </summary>
	public int ParamType2
	{
		get { return this.param_type2; }
	}

	/// <summary>
	/// スキル代用値の引数値
	/// </summary>
	public string ParamValue2
	{
		get { return this.param_value2; }
	}

	/// <summary>
	/// 引数タイプ(3)
	/// </summary>
	public int ParamType3
	{
		get { return this.param_type3; }
	}

	/// <summary>
	/// スキル代用値の引数値
	/// </summary>
	public string ParamValue3
	{
		get { return this.param_value3; }
	}

	/// <summary>
	/// 引数タイプ(4)
	/// </summary>
	public int ParamType4
	{
		get { return this.param_type4; }
	}

	/// <summary>
	/// スキル代用値の引数値
	/// </summary>
	public string ParamValue4
	{
		get { return this.param_value4; }
	}

	/// <summary>
	/// 引数タイプ(5)
	/// </summary>
	public int ParamType5
	{
		get { return this.param_type5; }
	}

	/// <summary>
	/// スキル代用値の引数値
	/// </summary>
	public string ParamValue5
	{
		get { return this.param_value5; }
	}

	/// <summary>
	/// 引数タイプ(6)
	/// </summary>
	public int ParamType6
	{
		get { return this.param_type6; }
	}

	/// <summary>
	/// スキル代用値の引数値
	/// </summary>
	public string ParamValue6
	{
		get { return this.param_value6; }
	}

	#endregion // プロパティ


	public override string ToString()
	{
		// Placeholders {0} to {27} cover the 28 record fields in column order; the four bundle
		// values are not included, and each index must stay aligned with the argument list below.
		return string.Format("[MstSkillSpecial: code={0}, name={1}, description={2}, effect_type={3}, " +
			"add_effect_type={4}, duration={5}, probability={6}, target={7}, invoke_start_at={8}, " +
			"invoke_end_at={9}, target_enemy_family={10}, target_enemy_species={11}, target_enemy_code={12}, " +
			"target_timeline_type={13}, target_element_type={14}, target_effect_type={15}, param_type1={16}, " +
			"param_value1={17}, param_type2={18}, param_value2={19}, param_type3={20}, " +
			"param_value3={21}, param_type4={22}, param_value4={23}, param_type5={24}, " +
			"param_value5={25}, param_type6={26}, param_value6={27}]",
			this.code, this.name, this.description, this.effect_type,
			this.add_effect_type, this.duration, this.probability, this.target, this.invoke_start_at,
			this.invoke_end_at, this.target_enemy_family, this.target_enemy_species, this.target_enemy_code,
			this.target_timeline_type, this.target_element_type, this.target_effect_type, this.param_type1,
			this.param_value1, this.param_type2, this.param_value2, this.param_type3,
			this.param_value3, this.param_type4, this.param_value4, this.param_type5,
			this.param_value5, this.param_type6, this.param_value6);
	}


	#region テーブル関連操作

	/// <summary>
	/// テーブルを作成する
	/// </summary>
	public static void CreateTable()
	{
		// Delegates to the shared table helper, using the columns defined in the static
		// constructor.
		m_table.CreateTable();
	}

	/// <summary>
	/// テーブルを削除する
	/// </summary>
	public static void DropTable()
	{
		// Delegates to the shared table helper for mst_skill_specials.
		m_table.DropTable();
	}

	/// <summary>
	/// テーブルにデータをインポートする
	/// </summary>
	public static void ImportTable(MstSkillSpecial[] masterData, System.Action<float> progressFunc)
	{
		// The lambda is called for each record to produce its column values, and progressFunc is
		// passed through unchanged to the helper together with a false flag.
		m_table.ImportTable(masterData, (MstSkillSpecial mst) =>
		{
			// Values follow the column-list order, 32 in all. Duration and Probability are
			// formatted with InvariantCulture so the decimal separator is always a dot: a Duration
			// of 2.5 becomes "2.5", whereas a culture such as French would produce "2,5".
			return new object[] {
				mst.Code,
				mst.Name,
				mst.Description,
				mst.EffectType,
				mst.AddEffectType,
				mst.Duration.ToString(System.Globalization.CultureInfo.InvariantCulture),
				mst.Probability.ToString(System.Globalization.CultureInfo.InvariantCulture),
				mst.Target,
				mst.InvokeStartAt,
				mst.InvokeEndAt,
				mst.TargetEnemyFamily,
				mst.TargetEnemySpecies,
				mst.TargetEnemyCode,
				mst.TargetTimelineType,
				mst.TargetElementType,
				mst.TargetEffectType,
				mst.ParamType1,
				mst.ParamValue1,
				mst.ParamType2,
				mst.ParamValue2,
				mst.ParamType3,
				mst.ParamValue3,
				mst.ParamType4,
				mst.ParamValue4,
				mst.ParamType5,
				mst.ParamValue5,
				mst.ParamType6,
				mst.ParamValue6,
				mst.BundleCategory,
				mst.BundleName,
				mst.BundleVersion,
				mst.BundleUrl
			};
		}, progressFunc, false);
	}

	/// <summary>
	/// Looks up rows whose primary key matches code and returns element 0 of the helper's result,
	/// so when several records come back only the first is used.
	/// </summary>
	public static MstSkillSpecial FindByCode(string code)
	{
		// The lambda turns one query row into a record and reads each column by name, so it does
		// not depend on the column positions set in the static constructor.
		return m_table.FindByCode(code, (SQLiteQuery qr) =>
		{
			// Arguments must follow the constructor's parameter order; the bundle values last go
			// to the base class.
			return new MstSkillSpecial(
				SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "code"),
				SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "name"),
				SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "description"),
				SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "effect_type"),
				SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "add_effect_type"),
				SQLiteTableUtil<MstSkillSpecial>.GetDouble(qr, "duration"),
				SQLiteTableUtil<MstSkillSpecial>.GetDouble(qr, "probability"),
				SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "target"),
				SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "invoke_start_at"),
				SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "invoke_end_at"),
				SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "target_enemy_family"),
				SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "target_enemy_species"),
				SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "target_enemy_code"),
				SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "target_timeline_type"),
				SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "target_element_type"),
				SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "target_effect_type"),
				SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "param_type1"),
				SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "param_value1"),
				SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "param_type2"),
				SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "param_value2"),
				SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "param_type3"),
				SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "param_value3"),
				SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "param_type4"),
				SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "param_value4"),
				SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "param_type5"),
				SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "param_value5"),
				SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "param_type6"),
				SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "param_value6"),
				SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "bundle_category"),
				SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "bundle_name"),
				SQLiteTableUtil<MstSkillSpecial>.GetInteger(qr, "bundle_version"),
				SQLiteTableUtil<MstSkillSpecial>.GetString(qr, "bundle_url")
			);
		})[0];
	}

	#endregion // テーブル関連操作

	/// <summary>
	/// The last four parameters go to the base constructor; every other parameter is copied into
	/// the field of the same name.
	/// </summary>
	public MstSkillSpecial(string code, string name, string description, int effect_type, int add_effect_type, double duration, double probability, int target, string invoke_start_at, string invoke_end_at, int target_enemy_family, int target_enemy_species, string target_enemy_code, int target_timeline_type, int target_element_type, int target_effect_type, int param_type1, string param_value1, int param_type2, string param_value2, int param_type3, string param_value3, int param_type4, string param_value4, int param_type5, string param_value5, int param_type6, string param_value6, int bundle_category, string bundle_name, int bundle_version, string bundle_url) : base(bundle_category, bundle_name, bundle_version, bundle_url)
	{
		this.code = code;
		this.name = name;
		this.description = description;
		this.effect_type = effect_type;
		this.add_effect_type = add_effect_type;
		this.duration = duration;
		this.probability = probability;
		this.target = target;
		this.invoke_start_at = invoke_start_at;
		this.invoke_end_at = invoke_end_at;
		this.target_enemy_family = target_enemy_family;
		this.target_enemy_species = target_enemy_species;
		this.target_enemy_code = target_enemy_code;
		this.target_timeline_type = target_timeline_type;
		this.target_element_type = target_element_type;
		this.target_effect_type = target_effect_type;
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
}
