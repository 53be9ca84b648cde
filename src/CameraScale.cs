/*
 * Letterboxes or pillarboxes a camera's viewport to keep a 1136:640 aspect ratio. When no camera
 * is assigned, it polls each frame for the main camera, then applies the rect once.
 */
using System;
using UnityEngine;

public class CameraScale : MonoBehaviour {
	[SerializeField] private Camera m_Camera;
	Action m_state;
	float width = 1136f; // Game resolution width for background
	float height = 640f; // Maintain ratio because it has BG and background model distortion occurs

	private void Start() {
		if (null == m_Camera) {
			m_state = GetMainCamera;
		} else {
			SetScale();
		}
	}


	private void Update() {
		if (null != m_state) {
			m_state();
		}
	}

	private void GetMainCamera() {
		if (null != Camera.main) {
			m_Camera = Camera.main;
			m_state = SetScale;
		}
	}

	private void SetScale() {
		float targeteRatio = width / height;
		float windowRatio = Screen.width * 1.0f / Screen.height;

		// On a 4:3 screen, 1.333 / 1.775 gives about 0.75, so the rect is full width and 75% high,
		// offset about 0.125 from the bottom.
		float scaleHeight = windowRatio / targeteRatio;
		if (1.0f > scaleHeight) {
			m_Camera.rect = new Rect(0f, (1.0f - scaleHeight) / 2.0f, 1.0f, scaleHeight);
		} else {
			scaleHeight = 1.0f / scaleHeight;
			m_Camera.rect = new Rect((1.0f - scaleHeight) / 2.0f, 0f, scaleHeight, 1.0f);
		}
		m_state = null;
	}
}
