/*
 * Component holding an integer sort direction, hidden in the inspector, and a Sorter.Direction
 * value.
 */
using UnityEngine;

public class CommonSortDirection : MonoBehaviour {
	[HideInInspector]
	public
	int SortDirection;

	public Sorter.Direction SortDirectionEnum;
}
