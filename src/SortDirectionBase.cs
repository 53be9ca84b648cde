/*
 * Holds an integer sort direction, hidden from the Inspector and set from code.
 */
using UnityEngine;

public class SortDirectionBase : MonoBehaviour {

    [HideInInspector]
    public int SortDirection;

}
