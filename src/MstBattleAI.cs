/*
 * Holds one row of battle AI master data: a code plus eight integer pattern values, each kept as a
 * read-only field. The static constructor describes the mst_battle_ai table once. The static
 * methods then create, drop, bulk-import and look up rows through that shared SQLiteTableUtil,
 * mapping records to column arrays on import and query rows back to objects on lookup.
 * GetAIPattern turns a looked-up row into an AIPatten. MasterManager reaches CreateTable,
 * DropTable, ImportTable, PluralName and m_table by reflection, so their names and static form
 * must stay as they are.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// BattleAIマスターデータ
/// </summary>
public class MstBattleAI
{
    /// <summary>
    /// MasterManager reads this to find the property on MasterUnzippedData that holds the array
    /// passed to ImportTable.
    /// </summary>
    public static readonly string PluralName = "MstBattleAIs";

    private string code;
    private int normal_type;
    private int attack_type;
    private int defense_type;
    private int help_type;
    private int evasional_type;
    private int heal_type;
    private int search_type;
    private int sp_skill_type;

    /// <summary>
    /// Private and static; MasterManager reads it by name through reflection with the NonPublic and
    /// Static flags.
    /// </summary>
    private static SQLiteTableUtil<MstBattleAI> m_table;

    /// <summary>
    /// Parameters follow the column order of the table.
    /// </summary>
    public MstBattleAI( string code, int normal_type, int attack_type, int defense_type, int help_type, int evasional_type, int heal_type, int search_type, int sp_skill_type )
    {
        this.code = code;
        this.normal_type = normal_type;
        this.attack_type = attack_type;
        this.defense_type = defense_type;
        this.help_type = help_type;
        this.evasional_type = evasional_type;
        this.heal_type = heal_type;
        this.search_type = search_type;
        this.sp_skill_type = sp_skill_type;
    }

    #region Static method

    /// <summary>
    /// Runs before the first use of any static member, so m_table is ready by the time CreateTable,
    /// ImportTable or FindByCode is called.
    /// </summary>
    static MstBattleAI()
    {
        string tableName = "mst_battle_ai";
        List<SQLiteTableUtil<MstBattleAI>.ColumnInfo> columns = new List<SQLiteTableUtil<MstBattleAI>.ColumnInfo>();
        {
            // code is the only primary key column, so each code identifies one row. The other
            // eight columns are integers in the same order as the constructor parameters.
            columns.Add( new SQLiteTableUtil<MstBattleAI>.ColumnInfo(){Name = "code", ColumnType = SQLiteTableUtil<MstBattleAI>.ColType.Text, IsPrimaryKey = true} );
            columns.Add( new SQLiteTableUtil<MstBattleAI>.ColumnInfo(){Name = "normal_type", ColumnType = SQLiteTableUtil<MstBattleAI>.ColType.Integer} );
            columns.Add( new SQLiteTableUtil<MstBattleAI>.ColumnInfo(){Name = "attack_type", ColumnType = SQLiteTableUtil<MstBattleAI>.ColType.Integer} );
            columns.Add( new SQLiteTableUtil<MstBattleAI>.ColumnInfo(){Name = "defense_type", ColumnType = SQLiteTableUtil<MstBattleAI>.ColType.Integer} );
            columns.Add( new SQLiteTableUtil<MstBattleAI>.ColumnInfo(){Name = "help_type", ColumnType = SQLiteTableUtil<MstBattleAI>.ColType.Integer} );
            columns.Add( new SQLiteTableUtil<MstBattleAI>.ColumnInfo(){Name = "evasional_type", ColumnType = SQLiteTableUtil<MstBattleAI>.ColType.Integer} );
            columns.Add( new SQLiteTableUtil<MstBattleAI>.ColumnInfo(){Name = "heal_type", ColumnType = SQLiteTableUtil<MstBattleAI>.ColType.Integer} );
            columns.Add( new SQLiteTableUtil<MstBattleAI>.ColumnInfo(){Name = "search_type", ColumnType = SQLiteTableUtil<MstBattleAI>.ColType.Integer} );
            columns.Add( new SQLiteTableUtil<MstBattleAI>.ColumnInfo(){Name = "sp_skill_type", ColumnType = SQLiteTableUtil<MstBattleAI>.ColType.Integer} );
        }

        m_table = new SQLiteTableUtil<MstBattleAI> ( tableName, columns );
    }

    public static void CreateTable()
    {
        m_table.CreateTable();
    }

    public static void DropTable()
    {
        m_table.DropTable();
    }

    public static void ImportTable( MstBattleAI[] masterData, Action<float> progressFunc )
    {
        // The array built for each record must list values in the same order as the columns
        // defined in the static constructor, since the two are paired by position.
        m_table.ImportTable( masterData,
                            mst => new object[]
                            {
                                mst.Code,
                                mst.NormalType,
                                mst.AttackType,
                                mst.DefenseType,
                                mst.HelpType,
                                mst.EvasionalType,
                                mst.HealType,
                                mst.SearchType,
                                mst.SpSkillType
                            }, progressFunc );
    }

    public static MstBattleAI FindByCode( string code )
    {
        // Each result row is rebuilt by reading columns by name, so this mapping does not depend
        // on column order.
        MstBattleAI[] mst = m_table.FindByCode( code,
                                               qr => new MstBattleAI
                                               ( SQLiteTableUtil<MstBattleAI>.GetString( qr, "code" ),
                                                SQLiteTableUtil<MstBattleAI>.GetInteger( qr, "normal_type" ),
                                                SQLiteTableUtil<MstBattleAI>.GetInteger( qr, "attack_type" ),
                                                SQLiteTableUtil<MstBattleAI>.GetInteger( qr, "defense_type" ),
                                                SQLiteTableUtil<MstBattleAI>.GetInteger( qr, "help_type" ),
                                                SQLiteTableUtil<MstBattleAI>.GetInteger( qr, "evasional_type" ),
                                                SQLiteTableUtil<MstBattleAI>.GetInteger( qr, "heal_type" ),
                                                SQLiteTableUtil<MstBattleAI>.GetInteger( qr, "search_type" ),
                                                SQLiteTableUtil<MstBattleAI>.GetInteger( qr, "sp_skill_type" )
                                                )
                                               );
        // Only the first match is returned, and the call relies on at least one row existing for
        // the code.
        return mst[0];
    }

    /// <summary>
    /// Argument order into AIPatten differs from the column order: search comes second.
    /// </summary>
    public static AIPatten GetAIPattern( string code )
    {
        // FindByCode runs a fresh query on every call; nothing is cached here.
        MstBattleAI mstBattleAi = FindByCode( code );
        // The code passed in, not the one read from the row, becomes the pattern's code.
        AIPatten aiPatten =
            new AIPatten( code,
                         mstBattleAi.NormalType,
                         mstBattleAi.SearchType,
                         mstBattleAi.AttackType,
                         mstBattleAi.HelpType,
                         mstBattleAi.DefenseType,
                         mstBattleAi.EvasionalType,
                         mstBattleAi.HealType,
                         mstBattleAi.SpSkillType );

        return aiPatten;
    }
    #endregion

    #region Getter/Setter

    /// <summary>
    /// 識別コード取得
    /// </summary>
    /// <value>The code.</value>
    public string Code
    {
        get
        {
            return this.code;
        }
    }

    /// <summary>
    /// 通常行動パターン取得
    /// </summary>
    /// <value>The normal type.</value>
    public int NormalType
    {
        get
        {
            return this.normal_type;
        }
    }

    /// <summary>
    /// 攻撃行動パターン取得
    /// </summary>
    /// <value>The attack type.</value>
    public int AttackType
    {
        get
        {
            return this.attack_type;
        }
    }

    /// <summary>
    /// 防御行動パターン取得
    /// </summary>
    /// <value>The defense type.</value>
    public int DefenseType
    {
        get
        {
            return this.defense_type;
        }
    }

    /// <summary>
    /// 救援行動パターン取得
    /// </summary>
    /// <value>The help type.</value>
    public int HelpType
    {
        get
        {
            return this.help_type;
        }
    }

    /// <summary>
    /// 回避行動パターン取得
    /// </summary>
    /// <value>The evasional type.</value>
    public int EvasionalType
    {
        get
        {
            return this.evasional_type;
        }
    }

    /// <summary>
    /// 治癒行動パターン取得
    /// </summary>
    /// <value>The heal type.</value>
    public int HealType
    {
        get
        {
            return this.heal_type;
        }
    }

    /// <summary>
    /// 敵を探すパターン取得
    /// </summary>
    /// <value>The search type.</value>
    public int SearchType
    {
        get
        {
            return this.search_type;
        }
    }

    /// <summary>
    /// SPスキルの行動パターン取得
    /// </summary>
    /// <value>The sp skill type.</value>
    public int SpSkillType
    {
        get
        {
            return this.sp_skill_type;
        }
    }

    #endregion

    public override string ToString()
    {
        // Lists code and the types through heal_type; search_type and sp_skill_type are not part
        // of the text.
        return string.Format( "[MstBattleAI: code={0}, normal_type={1}, attack_type={2}, defense_type={3}, help_type={4}, evasional_type={5}, heal_type={6}]",
                             code,
                             normal_type,
                             attack_type,
                             defense_type,
                             help_type,
                             evasional_type,
                             heal_type );
    }

}
