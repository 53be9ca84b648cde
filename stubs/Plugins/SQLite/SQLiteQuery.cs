// Stand-in for the SQLite plug-in's SQLiteQuery: one prepared statement on a SQLiteDB, with `?`
// parameters bound by 1-based index, stepped row by row and read by column name.
using System;
using SQLitePCL;

public class SQLiteQuery
{
    public const int FIELD_TYPE_INTEGER = raw.SQLITE_INTEGER;
    public const int FIELD_TYPE_FLOAT = raw.SQLITE_FLOAT;
    public const int FIELD_TYPE_BLOB = raw.SQLITE_BLOB;

    private readonly SQLiteDB m_db;
    private readonly sqlite3_stmt m_stmt;
    private readonly string[] m_names;

    public SQLiteQuery(SQLiteDB db, string sql)
    {
        m_db = db;
        Check(raw.sqlite3_prepare_v2(db.Handle, sql, out m_stmt));
        m_names = new string[m_stmt.IsInvalid ? 0 : raw.sqlite3_column_count(m_stmt)];
        for (int i = 0; i < m_names.Length; i++)
        {
            m_names[i] = raw.sqlite3_column_name(m_stmt, i).utf8_to_string();
        }
    }

    public string[] Names
    {
        get { return m_names; }
    }

    public void BindAt(int value, int index)
    {
        Check(raw.sqlite3_bind_int(m_stmt, index, value));
    }

    public void BindAt(double value, int index)
    {
        Check(raw.sqlite3_bind_double(m_stmt, index, value));
    }

    public void BindAt(string value, int index)
    {
        Check(raw.sqlite3_bind_text(m_stmt, index, value));
    }

    public void BindAt(byte[] value, int index)
    {
        Check(raw.sqlite3_bind_blob(m_stmt, index, value));
    }

    /// <summary>
    /// Runs the statement up to its next row: true while a row is there. SQL with no statement
    /// in it gives false.
    /// </summary>
    public bool Step()
    {
        if (m_stmt.IsInvalid)
        {
            return false;
        }
        int rc = raw.sqlite3_step(m_stmt);
        if (rc != raw.SQLITE_ROW && rc != raw.SQLITE_DONE)
        {
            Check(rc);
        }
        return rc == raw.SQLITE_ROW;
    }

    public void Release()
    {
        m_stmt.Dispose();
    }

    public bool IsNULL(string column)
    {
        return GetFieldType(column) == raw.SQLITE_NULL;
    }

    public int GetFieldType(string column)
    {
        return raw.sqlite3_column_type(m_stmt, IndexOf(column));
    }

    public int GetInteger(string column)
    {
        return raw.sqlite3_column_int(m_stmt, IndexOf(column));
    }

    public double GetDouble(string column)
    {
        return raw.sqlite3_column_double(m_stmt, IndexOf(column));
    }

    public string GetString(string column)
    {
        return raw.sqlite3_column_text(m_stmt, IndexOf(column)).utf8_to_string();
    }

    public byte[] GetBlob(string column)
    {
        return raw.sqlite3_column_blob(m_stmt, IndexOf(column)).ToArray();
    }

    private int IndexOf(string column)
    {
        int i = Array.IndexOf(m_names, column);
        if (i < 0)
        {
            throw new ArgumentException("no such column: " + column);
        }
        return i;
    }

    private void Check(int rc)
    {
        if (rc != raw.SQLITE_OK)
        {
            throw new InvalidOperationException(raw.sqlite3_errmsg(m_db.Handle).utf8_to_string());
        }
    }
}
