/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class BtnStart : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	}
}
