/*
 * Copies the unitSortField enum chosen in the inspector into the inherited integer SortField each
 * time the inspector values are validated.
 */
using UnityEngine;

public class UnitSortField : SortFieldBase {
    public UnitSorter.Field unitSortField;

    void OnValidate()
    {
        SortField = (int)unitSortField;
    }
}
