/*
 * Stores per-quest progress in the local quest_status table, one row per quest code with its
 * chapter, section, new flag and clear count. A static constructor defines the columns and an
 * index on chapter and section. Static methods then insert, update and query rows with SQL built
 * around m_table.TableName, and FindOrCreate combines the existence check, lookup and insert. An
 * instance mirrors one row, and its IsNew and ClearedTimes setters write to the database before
 * updating the field, keeping the object and its row in step.
 */
using System.Collections.Generic;

public class QuestStatus
{
    private string m_mstQuestCode;
    private int m_chapter;
    private int m_section;
    private bool m_isNew;
    private int m_clearedTimes;

    /// <summary>
    /// Shared table description; its TableName is used to build every SQL statement below.
    /// </summary>
    private static SQLiteTableUtil<QuestStatus> m_table;

    public QuestStatus( string mst_quest_code,
                       int chapter,
                       int section,
                       bool is_new,
                       int cleared_times )
    {
        m_mstQuestCode = mst_quest_code;
        m_chapter = chapter;
        m_section = section;
        m_isNew = is_new;
        m_clearedTimes = cleared_times;
    }

    #region Static method

    static QuestStatus()
    {
        string tableName = "quest_status";
        List<SQLiteTableUtil<QuestStatus>.ColumnInfo> columns = new List<SQLiteTableUtil<QuestStatus>.ColumnInfo>();
        {
            // mst_quest_code is the only primary key column, matching the WHERE clauses of the
            // lookup and update statements.
            columns.Add( new SQLiteTableUtil<QuestStatus>.ColumnInfo(){
                Name = "mst_quest_code",
                ColumnType = SQLiteTableUtil<QuestStatus>.ColType.Text,
                IsPrimaryKey = true
                } );
            columns.Add( new SQLiteTableUtil<QuestStatus>.ColumnInfo(){
                Name = "chapter",
                ColumnType = SQLiteTableUtil<QuestStatus>.ColType.Integer
                } );
            columns.Add( new SQLiteTableUtil<QuestStatus>.ColumnInfo(){
                Name = "section",
                ColumnType = SQLiteTableUtil<QuestStatus>.ColType.Integer
                } );
            // Booleans are stored as integers: BoolToInt on write, GetBoolean on read, and
            // IsExistNew compares the column with 1.
            columns.Add( new SQLiteTableUtil<QuestStatus>.ColumnInfo(){
                Name = "is_new",
                ColumnType = SQLiteTableUtil<QuestStatus>.ColType.Integer
                } );
            columns.Add( new SQLiteTableUtil<QuestStatus>.ColumnInfo(){
                Name = "cleared_times",
                ColumnType = SQLiteTableUtil<QuestStatus>.ColType.Integer
                } );
        }
        List<SQLiteTableUtil<QuestStatus>.IndexInfo> indexes =
            new List<SQLiteTableUtil<QuestStatus>.IndexInfo>();
        {
            // Index over (chapter, section), the pair filtered by the IsExist, IsExistNew and
            // IsAllCleared queries.
            indexes.Add( new SQLiteTableUtil<QuestStatus>.IndexInfo()
            {
                Columns = new string[] { "chapter", "section" }
            } );
        }
        m_table =
            new SQLiteTableUtil<QuestStatus> ( tableName, columns, indexes );
    }

    public static void CreateTable()
    {
        m_table.CreateTable();
    }

    public static void DropTable()
    {
        m_table.DropTable();
    }

    public static QuestStatus FindByCode( string code )
    {
        // Unlike MstBattleAI, this call passes the key column name explicitly.
        QuestStatus[] qs = m_table.FindByCode( code, "mst_quest_code",
                                            qr => new QuestStatus
                                            ( SQLiteTableUtil<QuestStatus>.GetString( qr,
                                                                     "mst_quest_code" ),
                                              SQLiteTableUtil<QuestStatus>.GetInteger( qr, "chapter" ),
                                              SQLiteTableUtil<QuestStatus>.GetInteger( qr, "section" ),
                                              SQLiteTableUtil<QuestStatus>.GetBoolean( qr, "is_new" ),
                                              SQLiteTableUtil<QuestStatus>.GetInteger( qr, "cleared_times" )
                                              )
                                              );
        // Returns the first match only; FindOrCreate checks IsExist before calling this.
        return qs[0];
    }

    /// <summary>
    /// A quest seen for the first time gets a row marked new with zero clears; later calls return
    /// the stored row.
    /// </summary>
    public static QuestStatus FindOrCreate( MstQuest mstQuest )
    {
        if( IsExist( mstQuest.Code ) )
        {
            return FindByCode( mstQuest.Code );
        }
        else
        {
            return AddRecord( mstQuest.Code, mstQuest.Chapter, mstQuest.Section, true, 0 );
        }
    }

    public static bool IsExist( string code )
    {
        return SQLiteUtil.IsExists( string.Format( "SELECT * FROM {0} WHERE mst_quest_code=?", m_table.TableName ), code );
    }

    public static bool IsExist( int chapter, int section )
    {
        return SQLiteUtil.IsExists( string.Format( "SELECT * FROM {0} WHERE chapter=? AND section=?", m_table.TableName ), chapter, section );
    }

    public static bool IsExistNew( int chapter, int section )
    {
        return SQLiteUtil.IsExists(
                                   string.Format( "SELECT * FROM {0} WHERE chapter=? AND section=? AND is_new = 1", m_table.TableName ),
                                   chapter, section );
    }

    /// <summary>
    /// True when no row in the section has zero clears, which also holds for a section with no rows
    /// at all. For example, clear counts 2 and 0 give false, while 2 and 1 give true.
    /// </summary>
    public static bool IsAllCleared( int chapter, int section )
    {
        return SQLiteUtil.IsNotExists(
                                      string.Format( "SELECT * FROM {0} WHERE chapter=? AND section=? AND cleared_times = 0", m_table.TableName ),
                                      chapter, section );
    }

    public static QuestStatus AddRecord( string code,
                                        int chapter,
                                        int section,
                                        bool is_new,
                                        int cleared_times )
    {
        // Values are bound by position, so their order must match the column order set in the
        // static constructor.
        SQLiteUtil.Execute( string.Format( "INSERT INTO {0} VALUES(?,?,?,?,?)", m_table.TableName ),
                          code, chapter, section, SQLiteTableUtil<QuestStatus>.BoolToInt(is_new), cleared_times );
        // The returned object is built from the arguments, not read back from the table.
        return new QuestStatus( code, chapter, section, is_new, cleared_times );
    }

    public static void UpdateRecord( string code, bool is_new )
    {
        SQLiteUtil.Execute( string.Format( "UPDATE {0} SET is_new = ? WHERE mst_quest_code=?", m_table.TableName ),
                          SQLiteTableUtil<QuestStatus>.BoolToInt(is_new), code );
    }

    /// <summary>
    /// The overload is chosen by argument type: an int sets cleared_times and a bool sets is_new.
    /// </summary>
    public static void UpdateRecord( string code, int cleared_times )
    {
        SQLiteUtil.Execute( string.Format( "UPDATE {0} SET cleared_times = ? WHERE mst_quest_code=?", m_table.TableName ),
                          cleared_times, code );
    }

    /// <summary>
    /// テーブルデータ全削除
    /// </summary>
    public static void DeleteAll()
    {
        m_table.DeleteAll();
    }
    #endregion

    #region Getter/Setter

    private string MstQuestCode
    {
        get
        {
            return this.m_mstQuestCode;
        }
        set
        {
            this.m_mstQuestCode = value;
        }
    }

    private int Chapter
    {
        get
        {
            return this.m_chapter;
        }
        set
        {
            this.m_chapter = value;
        }
    }

    private int Section
    {
        get
        {
            return this.m_section;
        }
        set
        {
            this.m_section = value;
        }
    }

    public bool IsNew
    {
        get
        {
            return this.m_isNew;
        }
        set
        {
            // The row is updated before the field, so if Execute throws, the object keeps its old
            // value.
            UpdateRecord( this.m_mstQuestCode, value );

            this.m_isNew = value;
        }
    }

    public int ClearedTimes
    {
        get
        {
            return this.m_clearedTimes;
        }
        set
        {
            // Same write-then-assign order as IsNew; the row is keyed by this instance's quest
            // code.
            UpdateRecord( this.m_mstQuestCode, value );

            this.m_clearedTimes = value;
        }
    }
    #endregion

}
