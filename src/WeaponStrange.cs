/*
 * Holds the base weapon chosen for enhancement and, once the base Start finishes, activates the
 * base selection panel with a callback that shows the common UI and hides the material selection
 * panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponStrange : BelradorUIMain
{
	[SerializeField] private WeaponStrangeBaseSelect m_BaseSelect;  //ベースとなる武器の選択
	[SerializeField] private GameObject m_WeaponSelect;	//強化素材決定
	private System.Action m_state;
	private Weapon m_BaseWeapon;
	//データの引き受け

	public Weapon BaseWeapon
	{
		get { return m_BaseWeapon; }
		set { m_BaseWeapon = value; }
	}
	protected override void Awake()
	{
		base.Awake();
	}

	private void Update()
	{
		if (m_state != null)
		{
			m_state();
		}
	}

	protected override IEnumerator Start()
	{
		yield return StartCoroutine(base.Start());
		m_state = StateInitialize;
	}

	//Initinalize
	private void StateInitialize()
	{
		m_BaseSelect.StartActive(
			()=>
			{
				CommonUI.ShowCommonUI();
			});
		m_WeaponSelect.SetActive(false);
		m_state = null;
	}
}
