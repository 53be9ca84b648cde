/*
 * Copies the weaponSortField enum chosen in the inspector into the inherited integer SortField
 * each time the inspector values are validated.
 */
using UnityEngine;

public class WeaponSortField : SortFieldBase {
    public WeaponSorter.Field weaponSortField;

    void OnValidate()
    {
        SortField = (int)weaponSortField;
    }
}
