/*
 * Keeps a character image turned to the camera's orientation, darkens it with distance from the
 * camera, and offers touch detection on its "Touch" child and an optional sound effect.
 */
using UnityEngine;

public class PrincessImage : MonoBehaviour
{
	public string PrincessCode;

	[SerializeField]
	private Camera m_camera;

	private float m_minFadeDistance = 12.0f;
	private float m_maxFadeDistance = 20.0f;
	private Texture2D m_cover;
	private GameObject m_touch;
	private SoundEffect m_se;

	private void Awake()
	{
		m_touch = transform.FindChild("Touch").gameObject;
		m_se = this.gameObject.GetComponentInChildren<SoundEffect>();
	}

	void Start()
	{

	}

	void Update()
	{
		m_camera.transform.forward.Normalize();
		// Points the image along the camera's forward with the camera's up, so it stays parallel
		// to the view plane.
		transform.LookAt(transform.position + m_camera.transform.rotation * Vector3.forward, m_camera.transform.rotation * Vector3.up);

		HandleFading();
	}

	public bool IsTouch()
	{
		if (GameTouch.ObjectTouchCameraSet(m_camera, m_touch, 1)) { return true; }
		return false;
	}

	public void PlaySE()
	{
		if (m_se != null)
		{
			m_se.PlaySE();
		}
	}

	private void HandleFading()
	{
		float fadeRange = m_maxFadeDistance - m_minFadeDistance;
		float delta;
		float cameraDistanceSq = (transform.position - m_camera.transform.position).sqrMagnitude;

		// White below the lower bound, black above the upper, linear gray between with alpha kept
		// at 1; e.g. a squared distance of 16 gives delta (16 − 12) / 8 = 0.5, a half-gray color.
		if (cameraDistanceSq < m_minFadeDistance)
		{
			renderer.material.color = Color.white;
			return;
		}

		if (cameraDistanceSq > m_maxFadeDistance)
		{
			renderer.material.color = Color.black;
			return;
		}

		delta = (cameraDistanceSq - m_minFadeDistance) / fadeRange;
		delta = Mathf.Min(delta, 1.0f);

		var color = Color.white * (1.0f - delta);

		color.a = 1.0f;

		renderer.material.color = color;
	}
}
