// Stand-in for Input.Touches' gesture events, SwipeInfo and SwipeDetector: no touches arrive here.
using UnityEngine;

public static class Gesture
{
	public delegate void SwipeEndHandler(SwipeInfo info);

	public static event SwipeEndHandler onSwipeE;
	public static event SwipeEndHandler onSwipeStartE;
	public static event SwipeEndHandler onSwipingE;
	public static event SwipeEndHandler onSwipeEndE;
}

public class SwipeInfo
{
	public Vector2 startPoint;
	public Vector2 direction;
}

public class SwipeDetector : MonoBehaviour
{
	public float minDistance;
}
