/*
 * Declares a 0.5-second interval and timing fields, with no methods.
 */
using UnityEngine;

public class FPS : MonoBehaviour {

	private const float INTERVAL = 0.5f;

	private float oldTime;
	private int frame;
	private float frameRate;
}
