/*
 * Test screen built on BelradorUIMain that holds three serialized panels. GotoPanel2 and
 * GotoPanel3 hand the current and next panel objects to CommonUIMain.GotoNextPanel, and Start
 * waits for the base Start coroutine to finish.
 */
using UnityEngine;
using System.Collections;

public class CommonUITestMain : BelradorUIMain {

	[SerializeField]
	private UIPanel m_panel1;

	[SerializeField]
	private UIPanel m_panel2;

	[SerializeField]
	private UIPanel m_panel3;

	protected override void Awake ()
	{
		base.Awake ();
	}

	protected override IEnumerator Start ()
	{
		yield return StartCoroutine (base.Start ());
	}

	public void GotoPanel2()
	{
		CommonUIMain.GotoNextPanel ( m_panel1.gameObject, m_panel2.gameObject );
	}

	public void GotoPanel3()
	{
		CommonUIMain.GotoNextPanel ( m_panel2.gameObject, m_panel3.gameObject );
	}
}
