/*
 * Keeps a dragged object inside a vertical band and springs it back to its starting position on
 * release.
 */
using UnityEngine;


public class DragObjectTest : MonoBehaviour
{
	Vector3 m_position;

	float m_minY;
	float m_maxY;

	public float m_spring = 8f;

	// Use this for initialization
	void Start () 
	{
		m_position = transform.localPosition;
		// The band runs from the starting local y down 100 units; for example, a start at y 50
		// allows 50 down to -50.
		m_minY = m_position.y - 100f;
		m_maxY = m_position.y;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnDragStart()
	{
		Debug.Log("*** On Drag Start");
	}

	public void OnDrag()
	{
		Debug.Log("*** On Drag : local > " + gameObject.transform.localPosition + " / " + gameObject.transform.position);
		if(gameObject.transform.localPosition.y < m_minY){
			// Snapping also puts x and z back to their start values.
			gameObject.transform.localPosition = new Vector3(m_position.x, m_minY, m_position.z );
		}else if(gameObject.transform.localPosition.y > m_maxY){
			gameObject.transform.localPosition = new Vector3(m_position.x, m_maxY, m_position.z );
		}
	}

	public void OnDragEnd()
	{
		Debug.Log ("*** On Drag End");
		SpringPosition.Begin(this.gameObject, m_position, m_spring);
	}
}
