/*
 * Keeps one SQLite row per downloaded asset bundle, keyed by its path, with a version, a timestamp
 * text, a hash and a corrupt flag. The static constructor builds the column schema once. Every
 * static member then goes through that shared table helper, or through SQLiteUtil using its table
 * name. FindByPath and FindAll turn rows back into instances by reading each column by name.
 * SetDownloaded writes a fresh row from a master content entry, and UpdateVersionByName changes
 * only the version of a row. Reading or writing needs the table, which CreateTable makes and
 * IsTableExists checks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DownloadedAsset
{
    private string m_assetPath;
    private int m_version;
    private string m_timestamp;
    private string m_hash;
    private bool m_corrupt;

    /// <summary>
    /// Shared schema helper built once by the static constructor; the order of its columns is the
    /// order in which SetDownloaded supplies values.
    /// </summary>
    private static SQLiteTableUtil<DownloadedAsset> m_table;

    static DownloadedAsset()
    {
        string tableName = "downloaded_assets";

        var columns = new List<SQLiteTableUtil<DownloadedAsset>.ColumnInfo>();
        // asset_path is declared the primary key, so a lookup by path expects at most one row.
        columns.Add(new SQLiteTableUtil<DownloadedAsset>.ColumnInfo()
        { Name = "asset_path", ColumnType = SQLiteTableUtil<DownloadedAsset>.ColType.Text, IsPrimaryKey = true });
        columns.Add(new SQLiteTableUtil<DownloadedAsset>.ColumnInfo()
        { Name = "version", ColumnType = SQLiteTableUtil<DownloadedAsset>.ColType.Integer });
        columns.Add(new SQLiteTableUtil<DownloadedAsset>.ColumnInfo()
        { Name = "timestamp", ColumnType = SQLiteTableUtil<DownloadedAsset>.ColType.Text });
        columns.Add(new SQLiteTableUtil<DownloadedAsset>.ColumnInfo()
        { Name = "hash", ColumnType = SQLiteTableUtil<DownloadedAsset>.ColType.Text });
        // The flag is stored as an integer column and read back through GetBoolean; SetDownloaded
        // writes 0 for a new row, which reads back as false.
        columns.Add(new SQLiteTableUtil<DownloadedAsset>.ColumnInfo()
        { Name = "corrupt", ColumnType = SQLiteTableUtil<DownloadedAsset>.ColType.Integer });
        
        m_table = new SQLiteTableUtil<DownloadedAsset>(tableName, columns);
    }

    public string AssetPath
    {
        get
        {
            return this.m_assetPath;
        }
        set
        {
            this.m_assetPath = value;
        }
    }

    public int Version
    {
        get
        {
            return this.m_version;
        }
        set
        {
            this.m_version = value;
        }
    }

    public string Timestamp
    {
        get
        {
            return this.m_timestamp;
        }
        set
        {
            this.m_timestamp = value;
        }
    }

    public string Hash
    {
        get
        {
            return this.m_hash;
        }
        set
        {
            this.m_hash = value;
        }
    }

    public bool Corrupt
    {
        get
        {
            return this.m_corrupt;
        }
        set
        {
            this.m_corrupt = value;
        }
    }

    public static string TableName
    {
        get { return m_table.TableName; }
    }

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

    public static DownloadedAsset FindByPath(string path)
    {
        // The table name is spliced into the SQL text, while the path is bound to the single ?
        // placeholder.
        var result = SQLiteUtil.Find(
            @"SELECT
				  *
				FROM
				  " + m_table.TableName + @"
				WHERE
				  asset_path = ?
				",
            new object[] { path },
            q => new DownloadedAsset
            {
                AssetPath   = SQLiteTableUtil<DownloadedAsset>.GetString(q, "asset_path"),
                Version     = SQLiteTableUtil<DownloadedAsset>.GetInteger(q, "version"),
                Timestamp   = SQLiteTableUtil<DownloadedAsset>.GetString(q, "timestamp"),
                Hash        = SQLiteTableUtil<DownloadedAsset>.GetString(q, "hash"),
                Corrupt     = SQLiteTableUtil<DownloadedAsset>.GetBoolean(q, "corrupt"),
            }
        );
        var arr = result.ToArray();
        // Returns the first mapped row, or null when no row has this path.
        return (arr.Length == 0) ? null : arr[0];
    }

    public static DownloadedAsset[] FindAll()
    {
        return m_table.All(
            q => new DownloadedAsset
            {
                AssetPath   = SQLiteTableUtil<DownloadedAsset>.GetString(q, "asset_path"),
                Version     = SQLiteTableUtil<DownloadedAsset>.GetInteger(q, "version"),
                Timestamp   = SQLiteTableUtil<DownloadedAsset>.GetString(q, "timestamp"),
                Hash        = SQLiteTableUtil<DownloadedAsset>.GetString(q, "hash"),
                Corrupt     = SQLiteTableUtil<DownloadedAsset>.GetBoolean(q, "corrupt"),
            }
        );
    }

    public static void SetDownloaded(MstContent content, string hash)
    {
        // The delegate yields one row whose values follow the column order: the bundle name as the
        // path, the bundle version, the current local time as culture-formatted text, the given
        // hash, and 0 for not corrupt.
        m_table.ImportTable(() =>
            {
                return new object[]
                    {
                        content.BundleName,
                        content.BundleVersion,
                        DateTime.Now.ToString(),
                        hash,
                        0,
                    };
            }
        );
    }

    public static void UpdateVersionByName(string name, int version)
    {
        // Values are bound in placeholder order, version first and name second; a name with no row
        // updates nothing.
        SQLiteUtil.Execute(String.Format("UPDATE {0} SET version = ? WHERE asset_path = ?", m_table.TableName), new object[] {version, name});
    }
}
