/*
 * Converts stage records to and from rows of the SQLite table mst_stage through one shared
 * SQLiteTableUtil, built by the static constructor from four stage columns plus the four
 * base-class bundle columns; ImportTable writes records in that column order and FindByCode
 * rebuilds a record by column name.
 */
using System.Collections.Generic;


/// <summary>
/// Fields are assigned only in the constructor, and the bundle data stays in UnityAssetBundleBase.
/// </summary>
public class MstStage : UnityAssetBundleBase
{
    public static readonly string PluralName = "MstStages";


	/// <summary>
	/// ステージコード
	/// </summary>
	private string		code;

	/// <summary>
	/// ステージ名
	/// </summary>
	private string		name;

	/// <summary>
	/// ステージタイムラインタイプ
	/// </summary>
	private int		timeline_type;

	/// <summary>
	/// 天気
	/// </summary>
	private int		weather_type;


	#region テーブル定義

	private static SQLiteTableUtil<MstStage>		m_table;

	/// <summary>
	/// Runs once before any static member is used, so m_table is set before any table operation.
	/// </summary>
	static MstStage()
	{
		string tableName = "mst_stage";

		// Column order here must match the array order in ImportTable.
		List<SQLiteTableUtil<MstStage>.ColumnInfo> columnInfoList = new List<SQLiteTableUtil<MstStage>.ColumnInfo>();
		// code is the only primary-key column and is the value FindByCode searches by.
		columnInfoList.Add(new SQLiteTableUtil<MstStage>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<MstStage>.ColType.Text, IsPrimaryKey = true });
		columnInfoList.Add(new SQLiteTableUtil<MstStage>.ColumnInfo { Name = "name", ColumnType = SQLiteTableUtil<MstStage>.ColType.Text });
		columnInfoList.Add(new SQLiteTableUtil<MstStage>.ColumnInfo { Name = "timeline_type", ColumnType = SQLiteTableUtil<MstStage>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstStage>.ColumnInfo { Name = "weather_type", ColumnType = SQLiteTableUtil<MstStage>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstStage>.ColumnInfo { Name = "bundle_category", ColumnType = SQLiteTableUtil<MstStage>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstStage>.ColumnInfo { Name = "bundle_name", ColumnType = SQLiteTableUtil<MstStage>.ColType.Text });
		columnInfoList.Add(new SQLiteTableUtil<MstStage>.ColumnInfo { Name = "bundle_version", ColumnType = SQLiteTableUtil<MstStage>.ColType.Integer });
		columnInfoList.Add(new SQLiteTableUtil<MstStage>.ColumnInfo { Name = "bundle_url", ColumnType = SQLiteTableUtil<MstStage>.ColType.Text });

		m_table = new SQLiteTableUtil<MstStage>(tableName, columnInfoList, null);
	}

	#endregion // テーブル定義
	#region プロパティ

	/// <summary>
	/// ステージコード
	/// </summary>
	public string Code
	{
		get { return this.code; }
	}

	/// <summary>
	/// ステージ名
	/// </summary>
	public string Name
	{
		get { return this.name; }
	}

	/// <summary>
	/// ステージタイムラインタイプ
	/// </summary>
	public int TimelineType
	{
		get { return this.timeline_type; }
	}

	/// <summary>
	/// 天気
	/// </summary>
	public int Weather_type
	{
		// The property name keeps an underscore, unlike TimelineType; ImportTable reads it under
		// this name.
		get { return this.weather_type; }
	}

	#endregion // プロパティ

	#region テーブル関連操作

	/// <summary>
	/// テーブルを作成する
	/// </summary>
	public static void CreateTable()
	{
		m_table.CreateTable();
	}

	/// <summary>
	/// テーブルを削除する
	/// </summary>
	public static void DropTable()
	{
		m_table.DropTable();
	}

	/// <summary>
	/// テーブルにデータをインポートする
	/// </summary>
	public static void ImportTable(MstStage[] masterData, System.Action<float> progressFunc)
	{
		// Each record becomes eight values in column order, and progressFunc and a false flag are
		// passed through unchanged.
		m_table.ImportTable(masterData, (MstStage mst) =>
		{
			return new object[] {
				mst.Code,
				mst.Name,
				mst.TimelineType,
				mst.Weather_type,
				mst.BundleCategory,
				mst.BundleName,
				mst.BundleVersion,
				mst.BundleUrl
			};
		}, progressFunc, false);
	}

	public static MstStage FindByCode(string code)
	{
		// Reads columns by name and returns element 0 of the helper's result, the first matching
		// row.
		return m_table.FindByCode(code, (SQLiteQuery qr) =>
		{
			return new MstStage(
				SQLiteTableUtil<MstStage>.GetString(qr, "code"),
				SQLiteTableUtil<MstStage>.GetString(qr, "name"),
				SQLiteTableUtil<MstStage>.GetInteger(qr, "timeline_type"),
				SQLiteTableUtil<MstStage>.GetInteger(qr, "weather_type"),
				SQLiteTableUtil<MstStage>.GetInteger(qr, "bundle_category"),
				SQLiteTableUtil<MstStage>.GetString(qr, "bundle_name"),
				SQLiteTableUtil<MstStage>.GetInteger(qr, "bundle_version"),
				SQLiteTableUtil<MstStage>.GetString(qr, "bundle_url")
			);
		})[0];
	}

	#endregion // テーブル関連操作

	/// <summary>
	/// The bundle values go to the base constructor, and the four stage values are copied into
	/// fields.
	/// </summary>
	public MstStage(string code, string name, int timeline_type, int weather_type, int bundle_category, string bundle_name, int bundle_version, string bundle_url) : base(bundle_category, bundle_name, bundle_version, bundle_url)
	{
		this.code = code;
		this.name = name;
		this.timeline_type = timeline_type;
		this.weather_type = weather_type;
	}
}
