/*
 * Builds and runs SQLite statements for one table that is described by a name, a column list and
 * an optional index list. It creates and drops the table and its indices, bulk-imports rows of T,
 * and reads rows back as T through caller-supplied mapping functions. Column definitions render
 * themselves into the CREATE TABLE text, and the same column list fixes the column order of INSERT
 * statements, so mapping functions must return values in that order. All database work goes
 * through SQLiteUtil, which opens a connection per call, except the bulk import, which reuses one
 * connection inside a single transaction. Static helpers read typed values from a query row and
 * turn NULL or a mismatched field type into a default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Belrador.System.Exception;

/// <summary>
/// SQLite向けテーブル作成・初期データインポートを行うユーティリティ
/// </summary>
public class SQLiteTableUtil<T>
{
	private string m_tableName;
	/// <summary>
	/// The order of this list fixes both the CREATE TABLE column order and the INSERT column and
	/// placeholder order, and the list passed in is kept by reference rather than copied.
	/// </summary>
	private List<ColumnInfo> m_columns;
	/// <summary>
	/// May be null, in which case CreateTable creates no indices.
	/// </summary>
	private List<IndexInfo> m_indices;

	/// <summary>
	/// SQLiteが扱う型
	/// </summary>
	public enum ColType
	{
		Text,
		Integer,
		Double,
		Blob,
        None,
	}

	/// <summary>
	/// SQLiteのカラム情報
	/// </summary>
	public class ColumnInfo
	{
		/***** required *****/
		public string Name; // カラム名
		public ColType ColumnType;	// SQLiteのカラムの型
		public bool IsPrimaryKey;

		/***** option *****/
		public bool IsAutoIncrement;

		public ColumnInfo ()
		{
		}

		public override string ToString ()
		{
			return ToColumnDeclaration ();
		}

		/// <summary>
		/// カラム定義文字列
		/// </summary>
		/// <returns>カラム定義を表した文字列</returns>
		public string ToColumnDeclaration ()
		{
			// Only an INTEGER primary key may auto-increment, and any other auto-increment column
			// throws; for example, Name "id" gives "id INTEGER PRIMARY KEY AUTOINCREMENT ". A
			// plain column yields only its name and type, because CreateTable declares the other
			// keys at table level.
			if (IsAutoIncrement) {
				if (ColumnType == ColType.Integer && IsPrimaryKey) {
					return string.Format ("{0} {1} PRIMARY KEY AUTOINCREMENT ", Name, GetTypeName (ColumnType));
				} else {
					throw new NotSupportedException ("AutoIncrement の PrimaryKey かつ Integer型 のカラムにのみ適用可能です");
				}
			} else {
				return string.Format ("{0} {1} ", Name, GetTypeName (ColumnType));
			}
		}

		/// <summary>
		/// Maps each ColType to its SQLite type name; the default branch is reached only by a value
		/// outside the enum, such as a cast integer.
		/// </summary>
		private string GetTypeName (ColType t)
		{
			switch (t) {
			case ColType.Integer:
				return "INTEGER";
			case ColType.Text:
				return "TEXT";
			case ColType.Double:
				return "REAL";
			case ColType.Blob:
				return "BLOB";
            case ColType.None:
                return "NONE";
			default:
				throw new ApplicationError ("DBがサポートしていない型です t=" + t);
			}
		}
	}

	/// <summary>
	/// IndexInfo
	/// </summary>
	public class IndexInfo
	{
		public bool IsUnique; // Uniqueを付けるか
		public string[] Columns = new string[]{ }; // カラム名
	}

	/// <summary>
	/// bool -> integer(SQLiteが対応していないため) の変換
	/// </summary>
	public static int BoolToInt (bool source)
	{
		return source ? 1 : 0;
	}

	/// <summary>
	/// SQLite QueryからBooleanデータを取り出す
	/// </summary>
	public static bool GetBoolean (SQLiteQuery qr, string colName)
	{
		// NULL and non-INTEGER values both read as false, and any nonzero integer is true, which
		// matches the 0/1 written by BoolToInt.
		if (qr.IsNULL (colName)) {
			return false;
		}

		if (qr.GetFieldType (colName) != SQLiteQuery.FIELD_TYPE_INTEGER) {
			UnityEngine.Debug.LogWarning (string.Format ("SQLite column `{0}` expected field type INTEGER(1) but `{1}`", colName, qr.GetFieldType (colName)));
			return false;
		}

		return qr.GetInteger (colName) != 0;
	}

	/// <summary>
	/// SQLite QueryからStringデータを取り出す
	/// </summary>
	public static string GetString (SQLiteQuery qr, string colName)
	{
		if (qr.IsNULL (colName)) {

			return null;
		}

		return qr.GetString (colName);
	}

	/// <summary>
	/// SQLite QueryからIntegerデータを取り出す
	/// </summary>
	public static int GetInteger (SQLiteQuery qr, string colName)
	{
		// NULL and non-INTEGER fields both give 0, so here a stored 0 cannot be told apart from a
		// missing value.
		if (qr.IsNULL (colName)) {

			return 0;
		}

		if (qr.GetFieldType (colName) != SQLiteQuery.FIELD_TYPE_INTEGER) {
			UnityEngine.Debug.LogWarning (string.Format ("SQLite column `{0}` expected field type INTEGER(1) but `{1}`, so return 0.", colName, qr.GetFieldType (colName)));
			return 0;
		}

		return qr.GetInteger (colName);
	}

	/// <summary>
	/// SQLite QueryからFloatデータを取り出す
	/// </summary>
	public static double GetDouble (SQLiteQuery qr, string colName)
	{
		if (qr.IsNULL (colName)) {

			return 0;
		}
		// Only a FLOAT field is read, so an INTEGER-typed value such as 3 returns 0 with a warning
		// rather than 3.0.
		if (qr.GetFieldType (colName) != SQLiteQuery.FIELD_TYPE_FLOAT) {
			UnityEngine.Debug.LogWarning (string.Format ("SQLite column `{0}` expected field type FLOAT but `{1}`, so return 0.", colName, qr.GetFieldType (colName)));
			return 0;
		}

		return (float)qr.GetDouble (colName);
	}

	/// <summary>
	/// SQLite QueryからByte[]データを取り出す
	/// </summary>
	public static byte[] GetByte (SQLiteQuery qr, string colName)
	{
		if (qr.IsNULL (colName)) {

			return null;
		}
		// NULL and non-BLOB fields both give null.
		if (qr.GetFieldType (colName) != SQLiteQuery.FIELD_TYPE_BLOB) {
			UnityEngine.Debug.LogWarning (string.Format ("SQLite column `{0}` expected field type BLOB but `{1}`, so return null.", colName, qr.GetFieldType (colName)));
			return null;
		}

		return qr.GetBlob (colName);
	}

	/// <summary>
	/// テーブル名
	/// </summary>
	public string TableName { get { return m_tableName; } }

	/// <summary>
	/// SQLiteTableUtil
	/// </summary>
	/// <param name="tableName">テーブル名</param>
	/// <param name="cols">カラム定義配列</param>
	public SQLiteTableUtil (string tableName, List<ColumnInfo> cols, List<IndexInfo> indices = null)
	{
		m_tableName = tableName;
		m_columns = cols;
		m_indices = indices;
	}

	/// <summary>
	/// テーブルを作成する
	/// </summary>
	public void CreateTable ()
	{
		// Auto-increment is detected across all columns, and the key names keep their column-list
		// order, which fixes the order inside the table-level PRIMARY KEY clause.
		var isAutoIncrement = m_columns.Exists( (c) => c.IsAutoIncrement );

		var primaryKeys = m_columns.FindAll( (c) => c.IsPrimaryKey).ConvertAll( (c) => c.Name).ToArray ();

		// AutoIncrementの場合はPrimaryKeyは1つのみなら良い
		if (isAutoIncrement && primaryKeys.Length > 1) {
			throw new NotSupportedException ("AutoIncrement使用時は主キーは1つのみ");
		}

		// For columns id INTEGER and kind TEXT, both keys and neither auto-increment, the
		// statement is "CREATE TABLE IF NOT EXISTS t (id INTEGER ,kind TEXT , PRIMARY KEY
		// (id,kind));". IF NOT EXISTS leaves the schema of an existing table unchanged.
		StringBuilder sb = new StringBuilder (256);
		sb.Append ("CREATE TABLE IF NOT EXISTS " + m_tableName + " (");

		/***** create column *****/
		sb.Append (m_columns.ToArray ().ToStrings ().Join(","));
		// With auto-increment the key is inline in the column declaration, and with no key columns
		// there is no key, so no table-level PRIMARY KEY clause is added; otherwise one is added.
		if (isAutoIncrement || primaryKeys.Length == 0) {
			sb.Append (");");
		} else {
			sb.Append (", PRIMARY KEY (");
			sb.Append (primaryKeys.ToStrings ().Join(","));
			sb.Append ("));");
		}

		UnityEngine.Debug.Log(sb.ToString());
		SQLiteUtil.Execute (sb.ToString());
		
		/***** create index *****/
		if (m_indices != null) {
			// All index statements go into one string, one per indexed column set, and each is run
			// by its own Execute, since a query runs only the first statement of its string.
			StringBuilder isb = new StringBuilder(200);

			foreach (IndexInfo info in m_indices) {
				isb.Append ("CREATE ");
				// A non-unique index leaves a double space, as in "CREATE  INDEX", which SQLite
				// accepts.
				if (info.IsUnique) {
					isb.Append ("UNIQUE");
				}
				
				isb.Append(" INDEX IF NOT EXISTS ");
				// The name is built from the table and its columns, so table items with columns
				// {a,b} gives index_items_a_b on items(a,b). IF NOT EXISTS makes a rerun skip an
				// index of the same name.
				isb.Append("index_" + m_tableName + "_" + info.Columns.Join ("_"));
				isb.Append(" ON ");
				isb.Append(m_tableName);
				isb.Append ("(" + info.Columns.Join(",") + ");\n");
			}
	
	        UnityEngine.Debug.Log(isb.ToString());
			foreach (string statement in isb.ToString ().Split (new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)) {
				SQLiteUtil.Execute (statement);
			}
		}
	}

	/// <summary>
	/// テーブルを削除する
	/// </summary>
	public void DropTable ()
	{
		// Dropping the table also removes its indices, and IF EXISTS makes this a no-op when the
		// table is absent.
		SQLiteUtil.Execute (string.Format ("DROP TABLE IF EXISTS {0};", m_tableName));
	}

	/// <summary>
	/// テーブルの存在判定
	/// </summary>
	/// <returns>true/false</returns>
	public bool IsTableExists ()
	{
		// The table name is bound as a parameter, and the result is true when sqlite_master holds
		// at least one table row with that name.
		return SQLiteUtil.IsExists ("SELECT name FROM sqlite_master WHERE type = 'table' AND name = ?", m_tableName);
	}

	/// <summary>
	/// テーブルの中身のすべてを削除する(DELETE文を実行する)
	/// </summary>
	public void DeleteAll ()
	{
		// Without a WHERE clause every row is removed, while the table and its indices stay.
		SQLiteUtil.Execute (
			string.Format ("DELETE FROM {0}", m_tableName));
	}

	/// <summary>
	/// マスタデータをインポートする
	/// </summary>
	public void ImportTable (T[] masterData, Func< T, object[] > mapFunc, Action< float > progressFunc = null, bool isDebug = false)
	{
		// A null array imports nothing and reports no progress.
		if (masterData == null) {
			return;
		}

		int total = masterData.Length;
		int count = 0;
		// All rows go through one connection and one transaction, so the inserts commit together.
		// If an insert throws, COMMIT is never reached and the exception leaves through OpenDB,
		// which closes the connection.
		SQLiteUtil.OpenDB ((db) => {
			SQLiteUtil.Execute (db, "BEGIN TRANSACTION");
			// For an empty array, total is 0 and step is infinite, but the loop never runs.
			// Progress is reported every 100th row, so 250 rows give calls of 0.4 and 0.8, then 1
			// after the commit.
			float step = 1.0f / total;
            foreach (var row in masterData) {
                count ++;
                if (count%100==0 && progressFunc!=null) {
                    progressFunc(count*step);
                }
				StringBuilder sb = new StringBuilder (256);
				sb.Append ("INSERT OR REPLACE INTO " + m_tableName + " (");
				// Auto-increment columns are left out so that SQLite assigns them, and mapFunc
				// must return exactly one value per remaining column, in column-list order. With
				// INSERT OR REPLACE, a row whose key matches an existing row replaces it.
				var effectiveColumns = m_columns.Where ((c) => !c.IsAutoIncrement).ToArray ();

				/***** create column *****/
				sb.Append (effectiveColumns.Convert ((c) => c.Name).Join (","));

				sb.Append (") VALUES (");
				sb.Append (Extensions.Repeat ("?", effectiveColumns.Length).Join (","));
				sb.Append (");");

				object[] values = mapFunc (row);

				if (isDebug) {
					UnityEngine.Debug.Log ("SQL statement: " + sb.ToString ());
					UnityEngine.Debug.Log ("SQL params: " + values.ToStrings ().Join (","));
				}

				SQLiteUtil.Execute (db, sb.ToString (), values);
			}
            
			SQLiteUtil.Execute (db, "COMMIT TRANSACTION");
		});
        if (progressFunc != null) {
            progressFunc(1f);
        }
	}

	/// <summary>
	/// マスタデータを投入する
	/// </summary>
	/// <remarks>
	/// 型安全な方法では無いので必要に応じて使用する
	/// </remarks>
	public void ImportTable (Func< object[] > mapFunc)
	{
		StringBuilder sb = new StringBuilder (256);
		sb.Append ("INSERT OR REPLACE INTO " + m_tableName + " (");

		/***** create column *****/
		sb.Append (m_columns.ToArray ().Convert (c => c.Name).Join (","));

		sb.Append (") VALUES (");
		sb.Append (m_columns.ToArray ().Convert (c => "?").Join (","));
		sb.Append (");");

		// Unlike the bulk import, every column gets a placeholder, auto-increment ones included,
		// and mapFunc is called once for a single row inserted on its own connection.
		SQLiteUtil.Execute (sb.ToString (), mapFunc ());
	}

	/// <summary>
	/// コードに対応したマスターレコードを取得する
	/// </summary>
	/// <returns>マスターデータの配列</returns>
	/// <param name="code">コード文字列</param>
	public T[] FindByCode (string code, Func< SQLiteQuery, T > mapFunc)
	{
		// Looks the value up in the column named "code".
		return FindByCode (
			code, "code", mapFunc);
	}

	/// <summary>
	/// コードに対応したマスターレコードを取得する(カラム名指定)
	/// </summary>
	/// <returns>マスターデータの配列</returns>
	/// <param name="code">コード文字列</param>
	/// <param name="codeColumnName">コードが格納されたカラムの名称</param>
	public T[] FindByCode (string code, string codeColumnName, Func< SQLiteQuery, T > mapFunc)
	{
		// 引数チェック
		if (code == null) {
			throw new ArgumentNullException ("code", "codeがNullです");
		}
		// Null or empty codes are rejected before any query runs.
		if (code.Length == 0) {
			throw new ArgumentException ("codeが空(\"\")です ");
		}

		// クエリ文字列作成
		string statement = string.Format (
			"SELECT * FROM {0} WHERE {1} = ?;",
			m_tableName, codeColumnName);

		// 実行
		var query = SQLiteUtil.Find (statement.ToString (), new object[] { code }, mapFunc);

		// 問い合わせ結果が無かった場合は例外を投げる
		var result = query.ToArray ();
		// The table and column names are formatted into the SQL text, while the code is bound as a
		// parameter. ToArray reads the whole enumeration, so the connection is already closed when
		// MasterRecordNotFoundError is thrown for no rows.
		if (result.Length == 0) {
			throw new MasterRecordNotFoundError (code);
		}

		return result;
	}

	/// <summary>
	/// 全件レコードを取得する
	/// </summary>
	/// <returns>マスターデータの配列</returns>
	public T[] All (Func< SQLiteQuery, T > mapFunc)
	{
		// クエリ文字列作成
		string statement = string.Format (
			"SELECT * FROM {0};",
			m_tableName);

		// 実行
		var query = SQLiteUtil.Find (statement.ToString (), null, mapFunc);

		// Reading every row here closes the connection, and an empty table gives an empty array
		// rather than an exception.
		var result = query.ToArray ();

		return result;
	}



	/// <summary>
	/// マスターデータをLTSV形式で全行ダンプする（パフォーマンス型デバッグ用）
	/// </summary>
	/// <returns>LTSVの行文字列ごとの配列</returns>
	public string[] ToLTSV ()
	{
		// クエリ文字列作成
		string statement = string.Format (
			"SELECT * FROM {0};",
			m_tableName);

		// 実行
		var query = SQLiteUtil.Find<string> (statement.ToString (), null, (qr) => {

			// Each row becomes one line of label:value pairs joined by tabs and headed by the
			// table name, for example table:items, id:3, name:<NULL>. NULL and BLOB values appear
			// as markers, and fields of any other type go through GetString.
			var kvpairs = new List<string> ();
			kvpairs.Add ("table:{0}".FormatWith(m_tableName));
			foreach( var colName in qr.Names) {
				if (qr.IsNULL (colName)) {
					kvpairs.Add("{0}:<NULL>".FormatWith(colName));
				} else {
					switch(qr.GetFieldType(colName)) {
					case SQLiteQuery.FIELD_TYPE_INTEGER:
						kvpairs.Add("{0}:{1}".FormatWith(colName, qr.GetInteger(colName)));
						break;
					case SQLiteQuery.FIELD_TYPE_FLOAT:
						kvpairs.Add("{0}:{1}".FormatWith(colName, qr.GetDouble(colName)));
						break;
					case SQLiteQuery.FIELD_TYPE_BLOB:
					    kvpairs.Add("{0}:<BLOB>".FormatWith(colName));
						break;
					default:
						kvpairs.Add("{0}:{1}".FormatWith(colName, qr.GetString(colName)));
						break;
					}
				}
			}
			return kvpairs.ToArray().Join ("\t");
		});

		// 1レコードずつLTSVで返す
		return query.ToArray ();
	}

}
