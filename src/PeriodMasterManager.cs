/*
 * Manages the SQLite tables for three period master classes through reflection. Each listed class
 * must expose static CreateTable, DropTable and ImportTable methods, a public static PluralName
 * string and a private static m_table field. Load drops all tables, then recreates and imports
 * each table in turn while reporting progress. DecryptDb exports each table as LTSV lines to a
 * callback. A single instance is created on first Instance access.
 */
using System;
using System.Reflection;
using Belrador.System.API;
using UnityEngine;

public class PeriodMasterManager
{
    /// <summary>
    /// This order sets the order of creation and import, and its length of 3 is the progress
    /// denominator.
    /// </summary>
    private Type[] m_tablesClasses = new Type[] {
        typeof(MstQuestEventTerm),
        typeof(MstQuestCampaign),
        typeof(MstGachaCampaign)
    };

    private static PeriodMasterManager m_instance = null;

    public static PeriodMasterManager Instance {
        get {
            if (m_instance == null) {
                m_instance = new PeriodMasterManager();
            }
            return m_instance;
        }
    }

    private PeriodMasterManager()
    {
    }

    /// <summary>
    /// A download is needed when the client has no stored version or its version differs from the
    /// server's.
    /// </summary>
    public static bool IsNeedDownload {
        get {
            return (ClientInfo.PeriodMasterVersion.Value == null ||
                ClientInfo.PeriodMasterVersion.Value != ServerInfo.PeriodMasterVersion);
        }
    }

    public void CreateAllTables()
    {
        foreach (Type clazz in m_tablesClasses) {
            Debug.Log("create table: " + clazz.Name);
            clazz.InvokeMember("CreateTable", BindingFlags.InvokeMethod, null, null, null);
        }
    }

    public void DropAllTables()
    {
        foreach (Type clazz in m_tablesClasses) {
            clazz.InvokeMember("DropTable", BindingFlags.InvokeMethod, null, null, null);
        }
    }

    public void DecryptDb(Action<string, string[]> ltsvProcessor)
    {
        foreach (Type clazz in m_tablesClasses) {
            // Clears the writable database reference before each table is read.
            SQLiteUtil.writableDatabase = null;
            string tableName = GetTableName(clazz);
            var ltsvData = LoadAsLTSV(clazz);
            ltsvProcessor(tableName, ltsvData);
        }
    }

    public void Load(PeriodMasterUnzippedData masterData, Action<string, float> progressFunc = null)
    {
        float count = 0;
        float maxCount = m_tablesClasses.Length;

        // Called once a table finishes: e.g. after 2 of 3 tables it reports 2/3 ≈ 0.67, clamped to
        // at most 1.
        Action progress1 = () => {
            ++count;
            float progress = count / maxCount;
            if (progress > 1f) {
                progress = 1f;
            }
            Debug.Log("progress: " + progress);

            if (progressFunc != null) {
                progressFunc((string.Format("データ読み込み中...({0}/{1})", count, maxCount)), progress);
            }
        };

        // Reports progress inside the current table without moving count: with count 1 of 3 and
        // addProgress 0.5, it reports 1/3 + 0.5 × 1/3 = 0.5.
        Action<float> progress2 = (addProgress) => {
            float progress = count / maxCount;
            float eachProgress = (1f / maxCount);
            progress += eachProgress * addProgress;
            if (progress > 1f) {
                progress = 1f;
            }
            Debug.Log("progress: " + progress);

            if (progressFunc != null) {
                progressFunc((string.Format("データ読み込み中...({0}/{1})", count, maxCount)), progress);
            }
        };

        // Dropping first means each import starts from an empty table; LoadAll recreates every
        // table just before importing into it.
        DropAllTables();
        LoadAll(masterData, progress1, progress2);
    }

    private void LoadAll(PeriodMasterUnzippedData masterData, Action progress1, Action<float> progress2)
    {
        foreach (Type clazz in m_tablesClasses) {
            clazz.InvokeMember("CreateTable", BindingFlags.InvokeMethod, null, null, null);

            // The PluralName value is the name of the property read from masterData. A missing
            // field, a null value or a missing property each throws InvalidProgramException before
            // that table is imported.
            var pluralNameInfo = clazz.GetField("PluralName", (BindingFlags.Static | BindingFlags.Public));
            if (pluralNameInfo == null) {
                throw new InvalidProgramException("Static field not found: PluralName in class : " + clazz);
            }

            var propertyName = pluralNameInfo.GetValue(null) as string;
            if (propertyName == null) {
                throw new InvalidProgramException("propertyName is null");
            }

            var masterDataProperty = masterData.GetType().GetProperty(propertyName);
            if (masterDataProperty == null) {
                throw new InvalidProgramException("property not found: " + clazz.Name + "s");
            }

            var data = masterDataProperty.GetValue(masterData, null);
            // ImportTable gets progress2 for progress within the table, and progress1 runs only
            // after it returns.
            clazz.InvokeMember("ImportTable", BindingFlags.InvokeMethod, null, null, new object[] {data, progress2});
            progress1();
        }
    }

    private string[] LoadAsLTSV(Type clazz)
    {
        Type baseType = typeof(SQLiteTableUtil<>);
        Type generic = baseType.MakeGenericType(clazz);
        // Reads the private static m_table by reflection and calls ToLTSV on it through the closed
        // type SQLiteTableUtil<clazz>.
        object obj = clazz.InvokeMember("m_table", (BindingFlags.Static | BindingFlags.GetField | BindingFlags.NonPublic), null, null, null);
        var ltsvData = (string[])generic.InvokeMember("ToLTSV", BindingFlags.InvokeMethod, null, obj, null);
        return ltsvData;
    }

    private string GetTableName(Type clazz)
    {
        Type baseType = typeof(SQLiteTableUtil<>);
        Type generic = baseType.MakeGenericType(clazz);
        object obj = clazz.InvokeMember("m_table", (BindingFlags.Static | BindingFlags.GetField | BindingFlags.NonPublic), null, null, null);
        // Uses the same m_table lookup as LoadAsLTSV and then reads its TableName property.
        PropertyInfo pi = generic.GetProperty("TableName");
        return (string)pi.GetValue(obj, null);
    }
}
