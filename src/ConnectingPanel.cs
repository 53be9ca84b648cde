/*
 * Shows a connecting indicator. Update spins a texture one full turn per second, and a coroutine
 * started in Start redraws the label every half second with zero to three trailing dots. Start
 * also stores this object in a static so other code can ask whether it is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConnectingPanel : MonoBehaviour
{
	private const string LABEL_TEXT = "Connecting";
	private const int DOT_MAX_LENGTH = 3;

	[SerializeField]
	private GameObject m_camera = null;
	[SerializeField]
	private UILabel m_label = null;
	[SerializeField]
	private UITexture m_rollingIndicator = null;

	private int m_dotLength = 0;
	private static GameObject m_ConnectObject = null;

	public static bool GetConnectObjectEnd () 
	{
		// Returns false when no panel has started yet, or when the last one was destroyed, because
		// Unity objects test false after destruction.
		return m_ConnectObject ? m_ConnectObject.activeSelf : false;
	}

	private void Start()
	{
		m_ConnectObject = gameObject;

		StartCoroutine(UpdateLabel());
	}

	private void Update()
	{
		m_rollingIndicator.transform.Rotate(0.0f, 0.0f, Time.deltaTime * 360.0f);
	}

	private IEnumerator UpdateLabel()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);

				// The count runs 1, 2, 3 and then wraps to 0, so the label reads "Connecting.",
				// "Connecting..", "Connecting..." and then "Connecting".
				m_dotLength++;
			if (m_dotLength > DOT_MAX_LENGTH)
			{
				m_dotLength = 0;
			}

			string labelText = LABEL_TEXT;
			for (int i = 0; i < m_dotLength; ++i)
			{
				labelText += ".";
			}
			m_label.text = labelText;
		}
	}
}
