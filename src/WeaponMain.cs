/*
 * Registers this weapon with the BattleMain object at Start through a SetWeapon message. Update
 * then steps its sequence from NONE through INIT to END over two frames and stays there. SetPos
 * places the weapon in world space.
 */
using UnityEngine;

public class WeaponMain : MonoBehaviour
{
	#region SEQUENCE
	private enum SEQUENCE
	{
		NONE,
		INIT,
		END,
	};
	#endregion SEQUENCE
	
	private int m_Sequence = 0;
	
	//-------------------------------
	// シーケンス進行
	//-------------------------------
	private void NEXT_SCENE ()
	{
		// END is the last stage, so further calls leave the sequence there.
		if (m_Sequence == (int)SEQUENCE.END) { return; }
		m_Sequence++;
	}
	
	private void RESET_SCENE ()
	{
		m_Sequence = (int)SEQUENCE.INIT;
	}
	
	private void Start ()
	{
		GameObject obj = GameObject.Find ("BattleMain");
		WeaponMain window = GetComponentInChildren<WeaponMain> ();
		if (obj != null) {
			obj.SendMessage ("SetWeapon", window);
		}
		m_Sequence = (int)SEQUENCE.NONE;
	}
	
	private void Update ()
	{
		switch (m_Sequence) {
		case (int)SEQUENCE.NONE: NEXT_SCENE ();
			break;
		case (int)SEQUENCE.INIT: NEXT_SCENE ();
			break;
		case (int)SEQUENCE.END:
			break;
		}
	}
	
	public void SetPos (Vector3 vec)
	{
		transform.position = vec;
	}
}
