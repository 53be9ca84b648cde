// Stand-in for the SQLite plug-in's SQLiteDB (a database connection) on Microsoft.Data.Sqlite.
// Key encrypts the file through SQLite3 Multiple Ciphers (package SQLite3MC.PCLRaw.bundle).
using System;
using System.Text;
using Microsoft.Data.Sqlite;
using SQLitePCL;

public class SQLiteDB
{
    private SqliteConnection m_connection;

    internal sqlite3 Handle
    {
        get { return m_connection.Handle; }
    }

    public void Open(string path)
    {
        m_connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
        m_connection.Open();
    }

    public void Key(string key)
    {
        if (raw.sqlite3_key(Handle, Encoding.UTF8.GetBytes(key)) != raw.SQLITE_OK)
        {
            throw new InvalidOperationException(raw.sqlite3_errmsg(Handle).utf8_to_string());
        }
    }

    public void Close()
    {
        m_connection.Dispose();
    }
}
