/*
 * Component that holds a single public url string set on its object.
 */
using UnityEngine;

public class URLParam : MonoBehaviour {

	public string url;
}
