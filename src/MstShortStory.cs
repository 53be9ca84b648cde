/*
 * Describes one short-story entry, which holds only a code plus the asset-bundle fields kept by
 * UnityAssetBundleBase. Entries are stored in the SQLite table mst_short_stories through one
 * static SQLiteTableUtil that the whole class shares. ImportTable flattens each entry into five
 * values in column order, and FindByCode rebuilds an entry from the named columns of a matching
 * row.
 */
using System;

public class MstShortStory : UnityAssetBundleBase
{
	public static readonly string PluralName = "MstShortStories";
	string code;

	public MstShortStory(string code, int bundle_category, string bundle_name, int bundle_version, string bundle_url):base(bundle_category, bundle_name, bundle_version, bundle_url)
	{
		this.code = code;
	}

	public string Code { get { return this.code; } }

	public override string ToString()
	{
		return string.Format("[MstShortStory: code={0}, base={1}]", code, base.ToString());
	}

	/// <summary>
	/// Defines five columns, with code declared as the primary key. ImportTable's value array
	/// follows the same order as this list, so the two should change together.
	/// </summary>
	private static SQLiteTableUtil<MstShortStory> m_table = new SQLiteTableUtil<MstShortStory>(
		"mst_short_stories",
		new System.Collections.Generic.List<SQLiteTableUtil<MstShortStory>.ColumnInfo>
		{
			new SQLiteTableUtil<MstShortStory>.ColumnInfo { Name = "code", ColumnType = SQLiteTableUtil<MstShortStory>.ColType.Text, IsPrimaryKey = true },
			new SQLiteTableUtil<MstShortStory>.ColumnInfo { Name = "bundle_category", ColumnType = SQLiteTableUtil<MstShortStory>.ColType.Integer },
			new SQLiteTableUtil<MstShortStory>.ColumnInfo { Name = "bundle_name", ColumnType = SQLiteTableUtil<MstShortStory>.ColType.Text },
			new SQLiteTableUtil<MstShortStory>.ColumnInfo { Name = "bundle_version", ColumnType = SQLiteTableUtil<MstShortStory>.ColType.Integer },
			new SQLiteTableUtil<MstShortStory>.ColumnInfo { Name = "bundle_url", ColumnType = SQLiteTableUtil<MstShortStory>.ColType.Text },
		});

	public static string TableName { get { return m_table.TableName; } }
	public static void CreateTable()
	{
		m_table.CreateTable();
	}
	public static void DropTable()
	{
		m_table.DropTable();
	}
	public static bool IsTableExists()
	{
		return m_table.IsTableExists();
	}

	public static void ImportTable(MstShortStory[] masterData, Action<float> progressFunc)
	{
		m_table.ImportTable(masterData, mst => new object[]{
			mst.Code, mst.BundleCategory, mst.BundleName, mst.BundleVersion, mst.BundleUrl,
		}, progressFunc);
	}

	/// <summary>
	/// Returns the first entry the helper yields for the code. Each column is read by name, so only
	/// the constructor's parameter order matters here, not the column order.
	/// </summary>
	public static MstShortStory FindByCode(string code)
	{
		return m_table.FindByCode(code, qr => new MstShortStory(
			SQLiteTableUtil<MstShortStory>.GetString(qr, "code"),
			SQLiteTableUtil<MstShortStory>.GetInteger(qr, "bundle_category"),
			SQLiteTableUtil<MstShortStory>.GetString(qr, "bundle_name"),
			SQLiteTableUtil<MstShortStory>.GetInteger(qr, "bundle_version"),
			SQLiteTableUtil<MstShortStory>.GetString(qr, "bundle_url")))[0];
	}
}
