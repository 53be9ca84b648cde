/*
 * Maps the mst_growths SQLite table, whose only column is the text primary key code, to MstGrowth
 * objects. The static constructor builds the column list once, and CreateTable, DropTable,
 * ImportTable and FindByCode all go through that shared m_table, so its column order governs both
 * imported rows and lookups.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// mst_growthテーブル
public class MstGrowth
{
	public static readonly string PluralName = "MstGrowths";
	private string code;
	// table
	private static SQLiteTableUtil<MstGrowth> m_table;

	public MstGrowth(string code)
	{
		this.code = code;
	}

	static MstGrowth()
	{
		string tableName = "mst_growths";
		List<SQLiteTableUtil<MstGrowth>.ColumnInfo> columns = new List<SQLiteTableUtil<MstGrowth>.ColumnInfo>();
		//                      カラム名,         カラム型,SQLiteTableUtil<MstGrowth>.ColType.Integer, 主キー,  not null
		columns.Add(new SQLiteTableUtil<MstGrowth>.ColumnInfo {Name = "code", ColumnType = SQLiteTableUtil<MstGrowth>.ColType.Text, IsPrimaryKey = true});
		m_table = new SQLiteTableUtil<MstGrowth>(tableName, columns);
	}

	/// <summary>
	/// Gets the code.
	/// </summary>
	/// <value>The code.</value>
	public string Code {
		get { return this.code; }
	}

	public override string ToString()
	{
		return string.Format("[MstGrowth: code={0}]", code);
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
	 * @param MstGrowth[]
	 */
	public static void ImportTable(MstGrowth[] masterData, System.Action<float> progressFunc)
	{
		m_table.ImportTable(masterData, (mst) => {
			// Each object array supplies values in the column order declared in the static
			// constructor; here that is code alone.
			return new object[] { mst.Code };
		}, progressFunc);
	}

	/**
	 * findCodeで検索
	 * Idで検索する場合は戻り値の配列数が0であれば見つからなかったことになる。
	 * 1つ以上あやしかった場合は最初の1つに絞る。
	 * @param Code
	 * @return Code
	 */
	public static MstGrowth FindByCode(string code)
	{
		// Only the first row the lookup returns is kept, through the [0] index.
		return m_table.FindByCode(code, (qr) => {
			return new MstGrowth(
				SQLiteTableUtil<MstGrowth>.GetString(qr, "code")
			);
		})[0];
	}
}
