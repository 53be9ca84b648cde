/*
 * Test component that logs when a drag ends and, on SetNewText, fills its label with four lines of
 * differing length.
 */
using UnityEngine;


public class DragDropTest : MonoBehaviour {

	public UILabel	m_label;

	void OnDragEnd ()
	{
		Debug.Log ("DragEnd");
	}

	public void SetNewText()
	{
		//				012345678901234567890123456789001234567890
		m_label.text = "test1\n"
			+ "test222222222222222222222222222222222\n"
			+ "test33333333333333333333333333333333\n"
			+ "test44444444444444444444444444444444\n"
			;
	}

}
