using UnityEngine;

/// <summary>
/// Depth and size helpers for NGUI panels and widgets.
/// </summary>
public static class NGUIUtility
{
	/// <summary>
	/// Raises the panels under go above every other panel, keeping their order among themselves,
	/// and returns the depth of the lowest of them.
	/// </summary>
	public static int MoveToTop(GameObject go)
	{
		UIPanel[] own = go.GetComponentsInChildren<UIPanel>(true);
		int top = 0;
		foreach (UIPanel panel in Object.FindObjectsOfType<UIPanel>())
		{
			if (System.Array.IndexOf(own, panel) < 0 && panel.depth > top)
			{
				top = panel.depth;
			}
		}
		if (own.Length > 0)
		{
			int lowest = int.MaxValue;
			foreach (UIPanel panel in own)
			{
				lowest = Mathf.Min(lowest, panel.depth);
			}
			foreach (UIPanel panel in own)
			{
				panel.depth += top + 1 - lowest;
			}
		}
		return top + 1;
	}

	/// <summary>
	/// Adds to the depth of every widget under go.
	/// </summary>
	public static void AddDepth(GameObject go, int add)
	{
		foreach (UIWidget widget in go.GetComponentsInChildren<UIWidget>(true))
		{
			widget.depth += add;
		}
	}

	/// <summary>
	/// Stretches the widget over the whole screen, in the UI root's units.
	/// </summary>
	public static void ExpandScreenSize(UIWidget widget)
	{
		UIRootScale rootScale = Object.FindObjectOfType<UIRootScale>();
		int height = rootScale != null ? rootScale.manualHeight : Screen.height;
		widget.height = height;
		widget.width = height * Screen.width / Screen.height;
	}
}
