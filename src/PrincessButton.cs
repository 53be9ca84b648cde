/*
 * A MonoBehaviour that carries only a public PrincessType string.
 */
using UnityEngine;

public class PrincessButton : MonoBehaviour
{
	public string PrincessType;
}
