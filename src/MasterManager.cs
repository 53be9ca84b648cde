/*
 * Rebuilds the master-data tables from an unzipped master bundle and reports progress while doing
 * so. Load drops every table in m_tablesClasses, then LoadAll recreates each one in turn and
 * imports its records. It finds those records by reading the class's static PluralName and then
 * the property of that name on MasterUnzippedData. Two closures share a completed-table counter:
 * one advances it after each table, and the other reports fractional progress inside the current
 * table. Table access goes through reflection on a single lazily created manager.
 */
using System;
using System.Reflection;
using UnityEngine;
using Belrador.System.API;

/// <summary>
/// マスターデータテーブルマネージャ
/// </summary>
public class MasterManager
{
    // table class list
    System.Type[] m_tablesClasses = new System.Type[]
    {
        typeof(MstUnit),
        typeof(MstEnemy),
        typeof(MstPrincess),
        typeof(MstQuest),
        typeof(MstContent),
        typeof(MstGimmick),
        typeof(MstGacha),
        typeof(MstBattleAI),
        typeof(MstGrowth),
        typeof(MstGrowthDetail), typeof(MstShop), typeof(MstStage),
        typeof(MstSkill), typeof(MstSkillSpecial), typeof(MstItem),
        typeof(MstPrincessWord), typeof(MstPrincessWordDetail), typeof(MstShortStory),
        typeof(MstEvolveMaterial), typeof(MstEvolveRecipe), typeof(MstLoginBonus)
    };

    private MasterManager()
    {
    }

    private static MasterManager m_instance = null;

    /// <summary>
    /// インスタンス取得
    /// </summary>
    /// <value>The instance.</value>
    public static MasterManager Instance
    {
        get
        {
            if( m_instance == null )
            {
                m_instance = new MasterManager();
            }

            return m_instance;
        }
    }

    /// <summary>
    /// マスターテーブルを作成
    /// </summary>
    public void CreateAllTables()
    {
        foreach (var tableClass in m_tablesClasses)
        {
            Debug.Log( "create table: " + tableClass.Name );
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
            SQLiteUtil.writableDatabase = null;

            string fistLine = GetTableName( tableClass );
            string[] lines = LoadAsLTSV( tableClass );

            ltsvProcessor( fistLine, lines );
        }
    }

    public void Load( MasterUnzippedData masterData, Action<string, float> progressFunc = null )
    {
        // Declared as float so that count/maxCount divides as floating point rather than as
        // integers.
        float count = 0;
        float maxCount = m_tablesClasses.Length;
        // Called once per finished table: with 21 tables, the fifth call gives 5/21 ≈ 0.238 and
        // the message shows "(5/21)".
        Action progress1 = () =>
        {
            ++count;
            float progress = count/maxCount;
            if( progress > 1 )
            {
                progress = 1;
            }

            Debug.Log( "progress: " + progress );

            if( progressFunc != null )
            {
                progressFunc( string.Format( "データ読み込み中...({0}/{1})", count, maxCount ), progress );
            }
        };
        // Reports progress within the current table, where addProgress is that table's own
        // fraction. With 4 tables done and the fifth half imported, the result is 4/21 + 0.5 ×
        // 1/21 ≈ 0.214. The clamp keeps the result at 1 if addProgress goes above 1 on the last
        // table.
        Action<float> progress2 = (addProgress) =>
        {
            float basePorgress = count / maxCount;
            float segment = 1.0f / (float)maxCount;
            float progress = basePorgress + segment * addProgress;
            if( progress > 1 )
            {
                progress = 1;
            }

            Debug.Log( "progress: " + progress );

            if( progressFunc != null )
            {
                progressFunc( string.Format( "データ読み込み中...({0}/{1})", count, maxCount ), progress );
            }
        };
        // Dropping first means each table is rebuilt from empty; LoadAll creates each table again
        // just before importing it.
        DropAllTables();
        LoadAll( masterData, progress1, progress2 );
    }

    private void LoadAll( MasterUnzippedData masterData, Action progress1, Action<float> progress2 )
    {
        foreach (var tableClass in m_tablesClasses)
        {
            tableClass.InvokeMember( "CreateTable",
                                     BindingFlags.InvokeMethod,
                                     null, null, null );

            // PluralName links the table class to the property on masterData; for example,
            // MstBattleAI's value is "MstBattleAIs".
            System.Reflection.FieldInfo field = tableClass.GetField( "PluralName",
                                                                     BindingFlags.Public | BindingFlags.Static );
            if( field == null )
            {
                // Any of these exceptions stops the loop partway, so tables before it are imported
                // and tables after it stay dropped.
                throw new System.InvalidProgramException( "Static field not found: PluralName in class : " + tableClass );
            }
            string propertyName = field.GetValue( null ) as string;
            if( propertyName == null )
            {
                throw new System.InvalidProgramException( "propertyName is null" );
            }

            System.Reflection.PropertyInfo property = masterData.GetType().GetProperty( propertyName );
            if( property == null )
            {
                throw new System.InvalidProgramException( "property not found: " + propertyName );
            }
            object masterObject = property.GetValue( masterData, null );
            // The property value is handed over untyped, so its runtime type must match the first
            // parameter of that class's ImportTable, such as MstBattleAI[].
            tableClass.InvokeMember( "ImportTable",
                                     BindingFlags.InvokeMethod,
                                     null, null, new object[] { masterObject, progress2 } );
            // Advanced only after ImportTable returns, so count equals the number of fully
            // imported tables while progress2 runs.
            progress1();
        }
    }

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

        PropertyInfo pi = tableClazz.GetProperty( "TableName" );
        return (string)pi.GetValue( o, null );
    }
}
