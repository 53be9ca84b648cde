using System;
using UnityEngine;

/// <summary>
/// Full-screen colour fade. The direction is 0 (ColorMask.ColorFrons.Back) to cover the screen
/// with the colour and 1 to uncover it; the callback runs when the fade ends.
/// </summary>
public static class Fade
{
	private static ColorMask s_mask;

	public static void StartAlphaFade(Color color, ColorMask.ColorFrons type, float time, float delay = 0f, Action callback = null)
	{
		StartAlphaFade(color, (int)type, time, delay, callback);
	}

	public static void StartAlphaFade(Color color, int type, float time, float delay = 0f, Action callback = null)
	{
		if (s_mask == null)
		{
			var go = new GameObject("Fade");
			UnityEngine.Object.DontDestroyOnLoad(go);
			s_mask = go.AddComponent<ColorMask>();
		}
		s_mask.Play(color, type == 0, time, delay, callback);
	}

	public static bool FadeEnd()
	{
		return s_mask == null || s_mask.IsEnd;
	}
}
