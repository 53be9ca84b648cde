/*
 * Turns a draggable UI object into a pull rope. Dragging is clamped between its starting height
 * and m_limitLength units below it, and reaching the bottom marks the rope as pulled. On release
 * the rope springs back and toggles the parent HomeMain's banner once per pull.
 */
using UnityEngine;

public class RopeController : MonoBehaviour
{
	HomeMain	m_main;
	Vector3		m_position;
	UIDragObject m_drag;
	float		m_minY;
	float		m_maxY;
	bool		m_isPulled;
	public float m_spring = 8.0f;
	public int  m_limitLength = 100;

	void Awake()
	{
		m_main = gameObject.GetComponentInParent<HomeMain>();
		m_drag = gameObject.GetComponent<UIDragObject>();
	}

	// Use this for initialization
	void Start ()
	{
		m_position = transform.localPosition;
	}
	
	public void OnDrag()
	{
		// With a rest y of 0 and the default limit of 100, the allowed range is -100 to 0.
		m_minY = m_position.y - m_limitLength;
		m_maxY = m_position.y;
		if (transform.localPosition.y < m_minY)
		{
			transform.localPosition = new Vector3(m_position.x,  m_minY, m_position.z);
			m_drag.CancelMovement();
			m_isPulled = true;
		}
		else if (transform.localPosition.y > m_maxY)
		{
			transform.localPosition = new Vector3(m_position.x,  m_maxY, m_position.z);
			m_drag.CancelMovement();
		}
	}

	public void OnDragEnd()
	{
		SpringPosition.Begin(gameObject, m_position, m_spring);
		// バナー表示
		if (m_isPulled)
		{
			m_main.BannerToggle();
			m_isPulled = false;
		}
	}
}
