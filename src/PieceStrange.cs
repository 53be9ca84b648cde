/*
 * Scene root for piece enhancement that holds the unit picked on the list panel so the piece panel
 * can read it. After the base start coroutine finishes, Update runs StateInitialize once, which
 * opens the list panel and hides the piece panel.
 */
using System;
using System.Collections;
using UnityEngine;

public class PieceStrange : BelradorUIMain {

	[SerializeField] PieceBaseSelect m_BaseSelect;
	[SerializeField] GameObject m_PieceSelect;

	public static readonly string SceneName = "MemberPieceStrange";

	Unit m_BaseUnit;
	System.Action m_state;

	public Unit BaseUnit {
		get { return m_BaseUnit; }
		set { m_BaseUnit = value; }
	}

	protected override void Awake() {
		base.Awake();
	}

	// Use this for initialization
	protected override IEnumerator Start () {
		yield return StartCoroutine(base.Start());

		m_tutorialPhaseCtrl.OverrideEvent(this, null); // このシーンではオーバーライドしない
		m_state = StateInitialize;
	}

	// Update is called once per frame
	void Update () {
		// 状態遷移
		if (m_state != null) {
			m_state();
		}
	}

	private void StateInitialize()
	{
		m_BaseSelect.StartActive(delegate() {
			CommonUI.ShowCommonUI(true, true, true, false);
		});
		m_PieceSelect.SetActive(false);

		m_state = null;
	}
}
