/*
 * Component whose Start is empty; it does nothing.
 */
using UnityEngine;

public class HomeCharacterUnitMain : MonoBehaviour 
{

	void Start () 
	{

	}
}
