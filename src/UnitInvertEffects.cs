/*
 * Mirrors an effect's rotation to match the owning unit's facing each time the object is enabled.
 * The chosen axes get the negated configured angle when the unit faces right, and the plain angle
 * otherwise.
 */
using UnityEngine;

public class UnitInvertEffects : MonoBehaviour {

	[SerializeField]
	private bool m_X;
	[SerializeField]
	private bool m_Y = true;
	[SerializeField]
	private bool m_Z;

	[SerializeField]
	private float m_RotateX;
	[SerializeField]
	private float m_RotateY = 90.0f;
	[SerializeField]
	private float m_RotateZ;

	private UnitMain m_UnitMain;

	//============================================
	// アウェイク
	//============================================
	private void Awake(){
		m_UnitMain = transform.GetComponentInParent<UnitMain>();
	}
	//============================================
	// イネーブル
	//============================================
	private void OnEnable(){
		if( m_UnitMain.Unit == null )return;

		// Axes that are not selected keep their current angle. With the defaults (only Y, 90),
		// facing right gives y = -90 and any other facing gives y = 90.
		Vector3 rot = gameObject.transform.eulerAngles;
		if( m_UnitMain.Unit.NowStatus.Look == Status.LOOK.RIGHT ){
			if( m_X ){
				rot.x = -m_RotateX;
			}
			if( m_Y ){
				rot.y = -m_RotateY;
			}
			if( m_Z ){
				rot.z = -m_RotateZ;
			}
		}
		else{
			if( m_X ){
				rot.x = m_RotateX;
			}
			if( m_Y ){
				rot.y = m_RotateY;
			}
			if( m_Z ){
				rot.z = m_RotateZ;
			}
		}
		gameObject.transform.eulerAngles = rot;
	}
}
