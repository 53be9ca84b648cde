/*
 * Records the equipment codes already seen in a one-column SQLite table keyed by code. It answers
 * whether a list of owned codes holds any code not yet recorded. Codes are added singly or in bulk
 * through the shared table helper.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class EquipmentHistory
{
    private string code;

    private static SQLiteTableUtil<EquipmentHistory> m_table;

    static EquipmentHistory()
    {
        var tableName = "equipment_history";
        var columns = new List<SQLiteTableUtil<EquipmentHistory>.ColumnInfo>();
        columns.Add(new SQLiteTableUtil<EquipmentHistory>.ColumnInfo()
        { Name = "code", ColumnType = SQLiteTableUtil<EquipmentHistory>.ColType.Text, IsPrimaryKey = true });
        
        m_table = new SQLiteTableUtil<EquipmentHistory>(tableName, columns);
    }

    public string Code
    {
        get { return this.code; }
        set { this.code = value; }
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

    public static EquipmentHistory[] FindAll()
    {
        return m_table.All(
            q => new EquipmentHistory
            {
                Code  = SQLiteTableUtil<EquipmentHistory>.GetString(q, "code"),
            }
        );
    }

    public static int Count
    {
        get
        {
            // Loads every row and then counts them, so the cost grows with the table.
            return FindAll().Count();
        }
    }

    public static void AddEquipped(string[] codes)
    {
        Debug.Log("AddEquipped: " + codes.ToStrings().Join(","));
        // The object initializer sets the private field directly; each record carries only the
        // code that ImportTable reads back out.
        var records = codes.Select(c => new EquipmentHistory{ code = c }).ToArray();
        m_table.ImportTable(records, rec => { return new object[] { rec.Code }; });
    }
    public static void AddEquipped(string code)
    {
        m_table.ImportTable(() =>
            {
                return new object[]
                    {
                        code,
                    };
            }
        );
    }

    public static bool HasNewItem(string[] ownedCodes)
    {
        var existCodes = SQLiteUtil.Find(
            String.Format(@"SELECT DISTINCT code FROM {0} WHERE code in ({1})", m_table.TableName, ownedCodes.Select(x => "?").Join(",")),
            ownedCodes,
            q => q.GetString("code"));

        Debug.Log("[HasNewItem] ownedCodes: " + ownedCodes.Join(","));
        Debug.Log("[HasNewItem] existCodes: " + existCodes.ToArray().Join(","));

        // Except keeps the owned codes missing from the table, without duplicates; for owned A, B,
        // C with A and C stored, it yields B and the method returns true.
        var newItems = ownedCodes.Except(existCodes.ToArray());
        Debug.Log("[HasNewItem] newItems: " + newItems.ToArray().ToStrings().Join(","));

        return newItems.Count() > 0;
    }
}
