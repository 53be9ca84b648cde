/*
 * Holds an integer sort field, hidden from the Inspector and set from code.
 */
using UnityEngine;

public class SortFieldBase : MonoBehaviour {

    [HideInInspector]
    public int SortField;

}
