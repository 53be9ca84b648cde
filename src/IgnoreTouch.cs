using UnityEngine;

/// <summary>
/// On a widget over a Live2D model: while it is pressed the model ignores touches.
/// </summary>
public class IgnoreTouch : MonoBehaviour
{
	public bool IsPressed { get; private set; }

	void OnPress(bool isPressed)
	{
		IsPressed = isPressed;
	}
}
