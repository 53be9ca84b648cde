/*
 * Scrolls a label through a UIScrollView in a loop: wait one second, scroll until the label's
 * right edge is visible, wait one second, reset, then repeat. Update runs the current state
 * delegate. Each waiting state starts a coroutine and nulls the delegate, and the coroutine's
 * callback installs the next state.
 */
using UnityEngine;
using System.Collections;

public class ScrollLabel : MonoBehaviour {

	public UILabel	m_label;
	public UIScrollView m_scrollView;

	GameObject	m_root;
	System.Action	m_currentState;
	Matrix4x4	m_scrollViewToWorld;

	// Use this for initialization
	void Start () {
		m_currentState = StateWaitScrollStart;
		// The matrix is copied once here, so later moves of the scroll view are not picked up.
		m_scrollViewToWorld = m_scrollView.transform.localToWorldMatrix;
		m_root = NGUITools.GetRoot (gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		if (m_currentState != null)
		{
			m_currentState ();
		}
	}

	void StateWaitScrollStart()
	{
		StartCoroutine (Wait (1.0f, () => {
			m_currentState = StateScrollToLeft;
		} ));

		m_currentState = null;
	}

	void StateScrollToLeft ()
	{
		if (LabelRightSideIsVisible ())
		{
			m_currentState = StateResetScrollPosition;
		}
		else
		{
			Debug.Log (Time.deltaTime);
			m_scrollView.Scroll (Time.deltaTime * 0.5f);
		}
	}

	void StateResetScrollPosition()
	{
		StartCoroutine (Wait (1.0f, () => {
			m_scrollView.ResetPosition ();
			m_currentState = StateWaitScrollStart;
		} ));

		m_currentState = null;
	}

	bool LabelRightSideIsVisible ()
	{
		var localSides = m_label.GetSides( m_root.transform );
		Vector3 worldRight = localSides[2];
		var rightSide = m_scrollViewToWorld * worldRight;
		return m_scrollView.panel.IsVisible( rightSide, rightSide, rightSide, rightSide);
	}

	IEnumerator Wait(float seconds, System.Action callback)
	{
		yield return new WaitForSeconds( seconds );
		callback();
	}
}
