using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


/// <summary>
/// mst_gimmick
/// </summary>
public class MstGimmick : UnityAssetBundleBase
{
	/// <summary>
	/// Bundle columns come from UnityAssetBundleBase; only the three gimmick fields are kept here.
	/// </summary>
	public static readonly string PluralName = "MstGimmicks";
	private string code;
	private string name;
	private int gimmick_type;
	// table
	private static SQLiteTableUtil<MstGimmick> m_table;

	public MstGimmick(string code, string name, int gimmick_type, int bundle_category, string bundle_name, int bundle_version, string bundle_url) : base(bundle_category, bundle_name, bundle_version, bundle_url)
	{
		this.code = code;
		this.name = name;
		this.gimmick_type = gimmick_type;
	}

	static MstGimmick()
	{
		string tableName = "mst_gimmick";
		List<SQLiteTableUtil<MstGimmick>.ColumnInfo> columns = new List<SQLiteTableUtil<MstGimmick>.ColumnInfo>();
		//                      カラム名,         カラム型,SQLiteTableUtil<MstGimmick>.ColType.Integer, 主キー,  not null
		columns.Add(new SQLiteTableUtil<MstGimmick>.ColumnInfo {Name = "code", ColumnType = SQLiteTableUtil<MstGimmick>.ColType.Text, IsPrimaryKey = true});
		columns.Add(new SQLiteTableUtil<MstGimmick>.ColumnInfo {Name = "name", ColumnType = SQLiteTableUtil<MstGimmick>.ColType.Text});
		columns.Add(new SQLiteTableUtil<MstGimmick>.ColumnInfo {Name = "gimmick_type", ColumnType = SQLiteTableUtil<MstGimmick>.ColType.Integer});

		// These four bundle columns line up with the base constructor arguments and with the last
		// four values in ImportTable.
		columns.Add(new SQLiteTableUtil<MstGimmick>.ColumnInfo {Name = "bundle_category", ColumnType = SQLiteTableUtil<MstGimmick>.ColType.Integer});
		columns.Add(new SQLiteTableUtil<MstGimmick>.ColumnInfo {Name = "bundle_name", ColumnType = SQLiteTableUtil<MstGimmick>.ColType.Text});
		columns.Add(new SQLiteTableUtil<MstGimmick>.ColumnInfo {Name = "bundle_version", ColumnType = SQLiteTableUtil<MstGimmick>.ColType.Integer});
		columns.Add(new SQLiteTableUtil<MstGimmick>.ColumnInfo {Name = "bundle_url", ColumnType = SQLiteTableUtil<MstGimmick>.ColType.Text});
		m_table = new SQLiteTableUtil<MstGimmick>(tableName, columns);
	}

	/// <summary>
	/// Gets the code.
	/// </summary>
	/// <value>The code.</value>
	public string Code {
		get { return this.code; }
	}
	/// <summary>
	/// Gets the name.
	/// </summary>
	/// <value>The name.</value>
	public string Name {
		get { return this.name; }
	}
	/// <summary>
	/// Gets the gimmick_type.
	/// </summary>
	/// <value>The gimmick_type.</value>
	public int GimmickType {
		get { return this.gimmick_type; }
	}

	public override string ToString()
	{
		return string.Format("[MstGimmick: code={0}, name={1}, gimmick_type={2}]", code, name, gimmick_type);
	}
	/* base methods below */

	/**
	 * テーブルCreate
	 */
	public static void CreateTable()
	{
		m_table.CreateTable();
	}

	/**
	 * テーブルDrop
	 */
	public static void DropTable()
	{
		m_table.DropTable();
	}

	/**
	 * テーブルインポート
	 * @param MstGimmick[]
	 */
	public static void ImportTable(MstGimmick[] masterData, System.Action<float> progressFunc)
	{
		// Value order must follow the column list in the static constructor.
		m_table.ImportTable(masterData, (mst) => {
			return new object[] { mst.Code, mst.Name, mst.GimmickType, mst.BundleCategory, mst.BundleName, mst.BundleVersion, mst.BundleUrl };
		}, progressFunc);
	}

	/**
	 * findCodeで検索
	 * Idで検索する場合は戻り値の配列数が0であれば見つからなかったことになる。
	 * 1つ以上あやしかった場合は最初の1つに絞る。
	 * @param code
	 * @return code
	 */
	public static MstGimmick FindByCode(string code)
	{
		// SQLiteTableUtil.FindByCode throws MasterRecordNotFoundError when no row has the code, so
		// [0] always finds a row; the comment above, about a 0-length array, does not hold here.
		return m_table.FindByCode(code, (qr) => {
			return new MstGimmick(

				qr.GetString("code"),
				qr.GetString("name"),
				qr.GetInteger("gimmick_type"),
				qr.GetInteger("bundle_category"),
				qr.GetString("bundle_name"),
				qr.GetInteger("bundle_version"),
				qr.GetString("bundle_url")
			);
		})[0];
	}
}
