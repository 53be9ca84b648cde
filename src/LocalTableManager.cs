/*
 * Manages the local tables for downloaded assets, purchase state and equipment history by calling
 * static members of each class in m_tablesClasses through reflection. Every listed class must
 * therefore provide static CreateTable and DropTable methods and a private static m_table field
 * holding its SQLiteTableUtil. Instance hands out one shared manager. DecryptDb walks the same
 * list and, for each table, passes the table name and the table's LTSV lines to a callback the
 * caller supplies.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// ダウンロード済みアセット情報テーブルマネージャ
/// </summary>
public class LocalTableManager
{
    // table class list
    System.Type[] m_tablesClasses = new System.Type[]
    {
        typeof(DownloadedAsset),
        typeof(PurchaseState),
        typeof(EquipmentHistory),
    };

    private LocalTableManager()
    {
    }

    private static LocalTableManager m_instance = null;

    /// <summary>
    /// インスタンス取得
    /// </summary>
    /// <value>The instance.</value>
    public static LocalTableManager Instance
    {
        get
        {
            // Created on first access; later calls return the same object.
            if( m_instance == null )
            {
                m_instance = new LocalTableManager();
            }

            return m_instance;
        }
    }

    public void CreateAllTables()
    {
        foreach (var tableClass in m_tablesClasses)
        {
            Debug.Log( "create table: " + tableClass.Name );
            // The target is null, so CreateTable must be static; a missing method makes
            // InvokeMember throw and stops the loop, leaving later tables uncreated.
            tableClass.InvokeMember( "CreateTable",
                                     BindingFlags.InvokeMethod,
                                     null, null, null );
        }
    }

    public void DropAllTables()
    {
        foreach (var tableClass in m_tablesClasses)
        {
            tableClass.InvokeMember( "DropTable",
                                     BindingFlags.InvokeMethod,
                                     null, null, null );
        }
    }

    public void DecryptDb( Action<string, string[]> ltsvProcessor )
    {
        foreach (var tableClass in m_tablesClasses)
        {
            // Cleared before each table is read, so every table starts from this reset state.
            SQLiteUtil.writableDatabase = null;

            string fistLine = GetTableName( tableClass );
            string[] lines = LoadAsLTSV( tableClass );

            ltsvProcessor( fistLine, lines );
        }
    }

    /// <summary>
    /// Closes SQLiteTableUtil over the table type so that ToLTSV can be called on the private
    /// static m_table instance read by reflection.
    /// </summary>
    private string[] LoadAsLTSV( System.Type clazz )
    {
        Type genericType = typeof ( SQLiteTableUtil<> );

        Type tbl = genericType.MakeGenericType( new Type[] { clazz } );
        object o = clazz.InvokeMember( "m_table",
                                       BindingFlags.Static |
                                       BindingFlags.NonPublic |
                                       BindingFlags.GetField, null, null, null );

        return (string[])tbl.InvokeMember( "ToLTSV",
                                                          BindingFlags.InvokeMethod,
                                                          null, o, null );
    }

    private string GetTableName( System.Type clazz )
    {
        Type genericType = typeof ( SQLiteTableUtil<> );

        Type tableClazz = genericType.MakeGenericType( new Type[] { clazz } );
        object o = clazz.InvokeMember( "m_table",
                                       BindingFlags.Static |
                                       BindingFlags.NonPublic |
                                       BindingFlags.GetField, null, null, null );

        // TableName is read as an instance property of the m_table object, not from the table
        // class itself.
        PropertyInfo pi = tableClazz.GetProperty( "TableName" );
        return (string)pi.GetValue( o, null );
    }
}
