/*
 * Logs Unity mouse events and NGUI press, click and drag events on this object, to show which ones
 * arrive.
 */
using UnityEngine;

public class ColliderTest : MonoBehaviour
{
	void OnMouseDown()
	{
		Debug.Log( "MouseDown" );
	}

	void OnMouseDrag()
	{
		Debug.Log( "MouseDrag" );
	}

	void OnMouseUp()
	{
		Debug.Log( "MouseUp" );
	}

	void OnPress( bool isDown )
	{
		Debug.Log( "*** OnPress down : " + isDown );
	}

	void OnClick()
	{
		Debug.Log( "*** OnClick" );
	}

	void OnDrag( Vector2 delta )
	{
		Debug.Log( "*** OnDrag delta : " + delta );
	}
}
