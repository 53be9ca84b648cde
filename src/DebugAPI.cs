/*
 * Loads MessagePack-encoded API responses from disk and lays objects out as NGUI tables of labels
 * for debug scenes. TableView creates one table per object through CreateTable, which reads each
 * field or plain property by reflection and passes the name and value strings to AddLabel.
 * AddLabel stacks each pair on a row spaced by ROW_HEIGHT. Every table and label is a Resources
 * prefab instantiated through InstantiateWithName.
 */
using System;
using System.IO;
using System.Reflection;
using MsgPack;
using UnityEngine;

/// <summary>
/// Helpers of the API viewer debug scenes: read a saved response, show an object as a table of
/// member names and values.
/// </summary>
public static class DebugAPI
{
    /// <summary>
    /// Vertical step between label rows in the table's local units; row 3 sits at y = -90.
    /// </summary>
    private const float ROW_HEIGHT = 30f;

    public static T ReadAPIFileData<T>(string path)
    {
        return new ObjectPacker(true).Unpack<T>(File.ReadAllBytes(path));
    }

    public static string Index(int index)
    {
        // D4 pads to at least four digits: 7 gives "0007", while 12345 stays "12345".
        return index.ToString("D4");
    }

    /// <summary>
    /// Instantiates the prefab of Resources under the given name.
    /// </summary>
    public static GameObject InstantiateWithName(string prefabName, string name)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>(prefabName));
        go.name = name;
        return go;
    }

    /// <summary>
    /// One table per element, named tableName_index under parent; only the first one is shown.
    /// </summary>
    public static void TableView<T>(Type type, MemberInfo[] members, T[] data, int size, string tableName, string tablePrefab, string attrLabelPrefab, string valueLabelPrefab, GameObject parent)
    {
        // data must hold at least size elements; a size below data.Length leaves the remaining
        // elements without a table.
        for (int i = 0; i < size; i++)
        {
            var table = CreateTable(members, data[i], tablePrefab, attrLabelPrefab, valueLabelPrefab, parent);
            table.name = tableName + "_" + i;
            table.SetActive(i == 0);
        }
    }

    public static void TableView<T>(Type type, MemberInfo[] members, T data, string tablePrefab, string attrLabelPrefab, string valueLabelPrefab, GameObject parent)
    {
        CreateTable(members, data, tablePrefab, attrLabelPrefab, valueLabelPrefab, parent);
    }

    private static GameObject CreateTable(MemberInfo[] members, object data, string tablePrefab, string attrLabelPrefab, string valueLabelPrefab, GameObject parent)
    {
        var table = InstantiateWithName(tablePrefab, tablePrefab);
        // With no parent the table stays at the scene root and keeps the prefab's scale.
        if (parent != null)
        {
            table.transform.parent = parent.transform;
            table.transform.localScale = Vector3.one;
        }
        int row = 0;
        foreach (var member in members)
        {
            object value;
            // Fields and properties without index parameters are read; indexers and every other
            // member kind are skipped without using up a row, so the rows stay contiguous.
            if (member is FieldInfo)
            {
                value = ((FieldInfo)member).GetValue(data);
            }
            else if (member is PropertyInfo && ((PropertyInfo)member).GetIndexParameters().Length == 0)
            {
                value = ((PropertyInfo)member).GetValue(data, null);
            }
            else
            {
                continue;
            }
            AddLabel(table, attrLabelPrefab, member.Name, row);
            AddLabel(table, valueLabelPrefab, value == null ? "null" : value.ToString(), row);
            row++;
        }
        return table;
    }

    private static void AddLabel(GameObject table, string prefabName, string text, int row)
    {
        var label = InstantiateWithName(prefabName, prefabName + "_" + row);
        label.transform.parent = table.transform;
        label.transform.localScale = Vector3.one;
        // Keeps the prefab's own x so the name and value labels stay in their columns while
        // sharing the row's y.
        label.transform.localPosition = new Vector3(label.transform.localPosition.x, -row * ROW_HEIGHT, 0);
        label.GetComponent<UILabel>().text = text;
    }
}
