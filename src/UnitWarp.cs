/*
 * Moves m_WarpObject once each time m_Start turns true. It moves by a fixed offset, by a random
 * x/z offset within m_Radius, or to m_Postion relative to the parent unit's ApointObject with x
 * mirrored by facing. m_Start must go false before it can fire again.
 */
using UnityEngine;

public class UnitWarp : MonoBehaviour {
	public bool m_Start;
	public GameObject m_WarpObject;
	public TYPE m_Type;
	public Vector3 m_Postion;
	public float m_Radius;
	private bool m_BuffStart;
	private UnitMain m_UnitMain;
	public enum TYPE {
		POSITON,
		RANDOM,
		TARGET,
	};

	void Start () {
		m_UnitMain = GetComponentInParent<UnitMain> ();
	}

	void Update () {
		if (m_Start && m_BuffStart == false) {
			switch (m_Type )
			{
			case TYPE.POSITON:
				m_WarpObject.transform.localPosition += m_Postion;
				break;
			case TYPE.RANDOM:
				Vector3 pos;
				pos.x = UnityEngine.Random.Range (-m_Radius, m_Radius);
				pos.z = UnityEngine.Random.Range (-m_Radius, m_Radius);
				pos.y = 0.0f;
				m_WarpObject.transform.localPosition += pos;
				break;
			case TYPE.TARGET:
				Vector3 vec;
				// x is negated when there is no Unit or the unit looks left; for example,
				// m_Postion.x = 2 gives -2. Without ApointObject, the result becomes the local
				// position.
				if (m_UnitMain.Unit == null) {
					vec.x = -m_Postion.x;
				}
				else {
					if (m_UnitMain.Unit.NowStatus.Look == Status.LOOK.LEFT) {
						vec.x = -m_Postion.x;
					}
					else {
						vec.x = m_Postion.x;
					}
				}
				vec.y = m_Postion.y;
				vec.z = m_Postion.z;
				if(null != m_UnitMain.ApointObject)
				{
					vec += m_UnitMain.ApointObject.transform.position;
					m_WarpObject.transform.position = vec;
				}
				else
				{
					m_WarpObject.transform.localPosition = vec;
				}
				break;
			}
			m_BuffStart = true;
		}
		else if (m_Start == false) {
			m_BuffStart = false;
		}
	}
}
