/*
 * Fades a colour's alpha from 0 to 1 when covering, or from 1 to 0 when uncovering, over the given
 * time after a delay. Update drives the fade, and the callback is invoked once at the end.
 */
using System;
using UnityEngine;

/// <summary>
/// The mask that Fade draws over the screen; its colour's alpha is 1 when the screen is covered.
/// </summary>
public class ColorMask : MonoBehaviour
{
	public enum ColorFrons
	{
		Back = 0,
	}

	private Color m_color = Color.clear;
	private float m_from;
	private float m_to;
	private float m_time;
	private float m_delay;
	private float m_elapsed;
	private Action m_callback;
	private bool m_isEnd = true;

	public bool IsEnd
	{
		get { return m_isEnd; }
	}

	public void Play(Color color, bool cover, float time, float delay, Action callback)
	{
		m_from = cover ? 0f : 1f;
		m_to = cover ? 1f : 0f;
		m_color = new Color(color.r, color.g, color.b, m_from);
		m_time = time;
		m_delay = delay;
		m_elapsed = 0f;
		m_callback = callback;
		m_isEnd = false;
	}

	void Update()
	{
		if (m_isEnd)
		{
			return;
		}
		if (m_delay > 0f)
		{
			m_delay -= Time.deltaTime;
			return;
		}
		m_elapsed += Time.deltaTime;
		// A zero or negative time jumps straight to the target. Otherwise, with time 0.5 and 0.25
		// s elapsed, t is 0.5, so a covering fade reaches alpha 0.5.
		float t = m_time > 0f ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
		m_color.a = Mathf.Lerp(m_from, m_to, t);
		if (t < 1f)
		{
			return;
		}
		m_isEnd = true;
		// The callback is cleared before it runs, so a Play started inside it keeps its own
		// callback.
		Action callback = m_callback;
		m_callback = null;
		if (callback != null)
		{
			callback();
		}
	}
}
