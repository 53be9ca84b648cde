using System;
using System.IO;
using System.Collections;
using System.Collections.Generic; // List

public class SQLiteUtil
{
	#region public methods
	/// <summary>
	/// The key must be set before any connection is opened, so it is assigned once when the class
	/// is first used.
	/// </summary>
	static SQLiteUtil() {
		EncryptedDataStore.key = EncryptKey.Instance.Key;
	}

    /// <summary>
    /// Init. DBは起動中に作られていないと機能しないため
    /// </summary>
    public static void Init ()
    {
        // ここで一時的にDBを起動している
        OpenDB ((db) =>
        {
            UnityEngine.Debug.Log ("*** init SQLiteUtil : " + writableDatabase);
        });
    }

	/// <summary>
	/// DBファイルのパス
	/// </summary>
	public static string writableDatabase{

        get{ 
			// The path is resolved lazily and cached, so the Unity persistent data path is read
			// only on first access.
			if (m_databasePath == null) {
				m_databasePath = Path.Combine(UnityEngine.Application.persistentDataPath, "belrador.db");
			}
            return m_databasePath;
        }
        // Assigning the path always throws.
        set {
            throw new InvalidOperationException ("DBの参照先変更はEditor上でのみ有効");
        }
    }

	/// <summary>
	/// SQL文を実行する
	/// </summary>
	public static void Execute (string sqlStatement, params object[] bindings)
	{
		OpenDB ((db) => {
			Execute (db, sqlStatement, bindings);
		});
	}

	/// <summary>
	/// 開いているDBに対してSQL文を実行する
	/// </summary>
	public static void Execute (SQLiteDB db, string sqlStatement, object[] bindings = null)
	{
		var qr = new SQLiteQuery (db, sqlStatement);
		try {
		BindParams (qr, bindings);
		qr.Step ();
		} finally {
		qr.Release ();
		}
	}

	/// <summary>
	/// SQL文をくくって実行する
	/// </summary>
	public static void WithTransaction (Action<SQLiteDB> callback)
	{
		// The transaction is committed only if the callback completes; on an exception a ROLLBACK
		// is issued and the exception is rethrown to the caller.
		OpenDB ((db) => {
            try {
                Execute (db, "BEGIN TRANSACTION");
                UnityEngine.Debug.Log("begin trans");

                callback (db);

                Execute (db, "COMMIT TRANSACTION");
                UnityEngine.Debug.Log ("commit");
            } catch {
                UnityEngine.Debug.Log ("rollback");
                Execute (db, "ROLLBACK");
                throw;
            }
            
		});
	}


	/// <summary>
	/// データが存在するかを調査する
	/// </summary>
	public static bool IsExists (string sqlStatement, params object[] bindings)
	{
		var isExists = false;
		OpenDB ((db) => {
			var qr2 = new SQLiteQuery (db, sqlStatement);
			BindParams(qr2, bindings);
			// Step returns true when the statement produces at least one row, which is taken as
			// existence.
			isExists = qr2.Step ();
			qr2.Release ();
		});

		return isExists;
	}

	/// <summary>
	/// データが存在しないか調査する
	/// </summary>
	public static bool IsNotExists (string sqlStatement, params object[] bindings)
	{
		return !IsExists (sqlStatement, bindings);
	}

	/// <summary>
	/// Query from sqlite database specified by sql parameter and converts results to any records <br />
	/// iterator version
	/// </summary>
	/// <returns>an iterator of any record</returns>
	/// <param name="sqlStatement">Sql statement.</param>
	/// <param name="func">Conversion function.</param>
	public static IEnumerable< T > Find <T> (
		string sqlStatement, 
		object[] bindings, 
		Func< SQLiteQuery, T > func)
	{
		// The connection stays open while the caller enumerates and is closed after the last
		// row or when the enumeration is disposed early.
		SQLiteDB db = new SQLiteDB ();
		db.Open (writableDatabase);

		var qr = new SQLiteQuery (db, sqlStatement);
		BindParams(qr, bindings);

		try {
		while (qr.Step ()) {

			T record = func(qr);
			yield return record;
		}
		} finally {
		qr.Release ();

		db.Close ();
		}
	}

	#endregion

	#region private methods
    /// <summary>
    /// DBを開いて処理を実行してから閉じる
    /// </summary>
    public static void OpenDB (Action<SQLiteDB> procedure)
    {
        // Each call opens and closes its own connection, so Execute statements outside a shared db
        // run independently.
        SQLiteDB db = new SQLiteDB ();
		db.Open (writableDatabase);

        try {
        procedure (db);
        } finally {
        db.Close ();
        }
    }

	/// <summary>
	/// SQLiteQuery にクエリ実行の前に値を Bind する
	/// </summary>
	/// <remarks>
	/// - Bindとは差し込みの意味
	/// - cf. https://sqlite.org/c3ref/bind_blob.html
	/// - p.s.) SQLiteQueryの仕様を隠蔽するためにライブラリとCSの間にブリッジとして介在している
	/// </remarks>
	private static void BindParams (SQLiteQuery query, object[] bindings)
	{
		if (bindings != null) {
			for(int i = 0; i < bindings.Length; i++) {
				// SQLite parameter indexes start at 1, so element 0 binds to the first
				// placeholder.
				int index = i + 1;
				// All integer kinds are bound through a 32-bit int.
				if (bindings[i] is short || bindings[i] is int || bindings[i] is long) {
					query.BindAt (Convert.ToInt32 (bindings [i]), index);

				} else if (bindings [i] is string) {
					query.BindAt ((string)bindings [i], index);

				} else if (bindings [i] is byte[]) {
					query.BindAt ((byte[])bindings [i], index);

				} else if (bindings [i] is double || bindings [i] is float) {
					query.BindAt (Convert.ToDouble (bindings [i]), index);

				} else if (bindings [i] is bool) {
					// Stored as 0/1, as BoolToInt writes and GetBoolean reads.
					query.BindAt ((bool)bindings [i] ? 1 : 0, index);
				}
			}
		}
	}

	#endregion

	private static string m_databasePath;
}
