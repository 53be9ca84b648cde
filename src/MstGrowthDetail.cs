/*
 * Maps rows of the mst_growth_details table, keyed by growth code plus level, to read-only
 * MstGrowthDetail objects holding each level's required and next experience. The static
 * constructor registers the four columns in m_table once. ImportTable writes rows in that column
 * order, FindByCode returns the level rows for one growth code, and FindByUserExp picks the one
 * user level whose experience band contains a given total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using System.Collections;

// mst_growth_detailsテーブル
public class MstGrowthDetail
{
	public static readonly string PluralName = "MstGrowthDetails";
	private string mst_growth_code;
	private int lv;
	private int require_exp;
	private int next_exp;
	// table
	private static SQLiteTableUtil<MstGrowthDetail> m_table;

	public MstGrowthDetail(string mst_growth_code, int lv, int require_exp, int next_exp)
	{
		this.mst_growth_code = mst_growth_code;
		this.lv = lv;
		this.require_exp = require_exp;
		this.next_exp = next_exp;
	}

	static MstGrowthDetail()
	{
		string tableName = "mst_growth_details";
		List<SQLiteTableUtil<MstGrowthDetail>.ColumnInfo> columns = new List<SQLiteTableUtil<MstGrowthDetail>.ColumnInfo>();
		//                      カラム名,         カラム型,SQLiteTableUtil<MstGrowthDetail>.ColType.Integer, 主キー,  not null
		columns.Add(new SQLiteTableUtil<MstGrowthDetail>.ColumnInfo {Name = "mst_growth_code", ColumnType = SQLiteTableUtil<MstGrowthDetail>.ColType.Text, IsPrimaryKey = true});
		// The primary key is composite with mst_growth_code, so each growth code holds at most one
		// row per lv.
		columns.Add(new SQLiteTableUtil<MstGrowthDetail>.ColumnInfo {Name = "lv", ColumnType = SQLiteTableUtil<MstGrowthDetail>.ColType.Integer, IsPrimaryKey = true});
		columns.Add(new SQLiteTableUtil<MstGrowthDetail>.ColumnInfo {Name = "require_exp", 			 ColumnType = SQLiteTableUtil<MstGrowthDetail>.ColType.Integer});
		columns.Add(new SQLiteTableUtil<MstGrowthDetail>.ColumnInfo {Name = "next_exp", 						 ColumnType = SQLiteTableUtil<MstGrowthDetail>.ColType.Integer});
		m_table = new SQLiteTableUtil<MstGrowthDetail>(tableName, columns);
	}

	/// <summary>
	/// Gets the mst_growth_code.
	/// </summary>
	/// <value>The mst_growth_code.</value>
	public string MstGrowthCode {
		get { return this.mst_growth_code; }
	}
	/// <summary>
	/// Gets the lv.
	/// </summary>
	/// <value>The lv.</value>
	public int Lv {
		get { return this.lv; }
	}
	/// <summary>
	/// Gets the require_exp.
	/// </summary>
	/// <value>The require_exp.</value>
	public int RequireExp {
		get { return this.require_exp; }
	}
	/// <summary>
	/// Gets the next_exp.
	/// </summary>
	/// <value>The next_exp.</value>
	public int NextExp {
		get { return this.next_exp; }
	}

	public override string ToString()
	{
		return string.Format("[MstGrowthDetail: mst_growth_code={0}, lv={1}, require_exp={2}, next_exp={3}]", mst_growth_code, lv, require_exp, next_exp);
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
	 * @param MstGrowthDetail[]
	 */
	public static void ImportTable(MstGrowthDetail[] masterData, System.Action<float> progressFunc)
	{
		Debug.Log ("MstGrowthDetail[] length : " + masterData.Length);
		m_table.ImportTable(masterData, (mst) => {
			// Values are listed in the column order registered in the static constructor.
			return new object[]{ (object)mst.MstGrowthCode, (object)mst.Lv, (object)mst.RequireExp, (object)mst.NextExp };
		}, progressFunc);
	}

	/**
	 * findCodeで検索
	 * Idで検索する場合は戻り値の配列数が0であれば見つからなかったことになる。
	 * @param code
	 * @return code[]
	 */
	public static MstGrowthDetail[] FindByCode(string code)
	{
		// Matches on the mst_growth_code column, so the returned array can hold one row per lv of
		// that code.
		return m_table.FindByCode(code, "mst_growth_code", (qr) => {
			return new MstGrowthDetail(
				SQLiteTableUtil<MstGrowthDetail>.GetString(qr, "mst_growth_code"),
				SQLiteTableUtil<MstGrowthDetail>.GetInteger(qr, "lv"),
				SQLiteTableUtil<MstGrowthDetail>.GetInteger(qr, "require_exp"),
				SQLiteTableUtil<MstGrowthDetail>.GetInteger(qr, "next_exp")
			);
		});
	}

	/**
	 * userのexpから現在のlvを取得
	 * @param exp
	 * @return MstGrowthDetail
	 */
	public static MstGrowthDetail FindByUserExp(int exp)
	{
		// A row matches when require_exp <= exp < require_exp + next_exp; for example a row with
		// require_exp 100 and next_exp 50 covers exp 100 through 149, and exp 150 falls to the
		// next row. exp is bound twice because each ? placeholder takes one value in order.
		IEnumerable<MstGrowthDetail> detail = SQLiteUtil.Find<MstGrowthDetail>(

			string.Format (@"select *
				from {0}
				where mst_growth_code = 'user'
				  and require_exp <= ?
					  and (require_exp + next_exp) > ?", m_table.TableName),
			new object[] { exp,
				exp },
			(qr) => {
				return new MstGrowthDetail(
					SQLiteTableUtil<MstGrowthDetail>.GetString (qr, "mst_growth_code"),
					SQLiteTableUtil<MstGrowthDetail>.GetInteger (qr, "lv"),
					SQLiteTableUtil<MstGrowthDetail>.GetInteger (qr, "require_exp"),
					SQLiteTableUtil<MstGrowthDetail>.GetInteger (qr, "next_exp")
				);
			}
		);

		MstGrowthDetail[] ret = detail.ToArray ();
		// Only the first match is returned; if no band contains exp, ret is empty and indexing it
		// throws IndexOutOfRangeException, whereas MstGrowthDetailExtensions.FindByExp falls back
		// to the last row instead.
		return ret [0];
	}
}
