using UnityEngine;

/// <summary>
/// Keeps the manualWidth x manualHeight design inside the screen: on a screen narrower than the
/// design, the scaling targets are shrunk so the full width shows.
/// </summary>
public class UIRootScale : MonoBehaviour
{
	public int manualHeight;
	public int manualWidth;
	public GameObject[] scalingTargets;
	public bool dontShowBlind;

	void Update()
	{
		if (scalingTargets == null || manualWidth <= 0 || manualHeight <= 0)
		{
			return;
		}
		float screenAspect = (float)Screen.width / Screen.height;
		float designAspect = (float)manualWidth / manualHeight;
		float scale = Mathf.Min(1f, screenAspect / designAspect);
		foreach (GameObject target in scalingTargets)
		{
			if (target != null)
			{
				target.transform.localScale = new Vector3(scale, scale, 1f);
			}
		}
	}
}
