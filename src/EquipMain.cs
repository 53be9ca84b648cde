/*
 * Drives the equipment screen. On start it loads the weapon list, then the unit list, through
 * nested DataManager callbacks, and it returns to the Home scene if either load fails. The
 * selected unit and weapon are held in two fields, which are set from outside through SetUnitData
 * and the public properties. The equip and remove handlers check those fields before calling the
 * server. Each successful server reply goes to ChangeData, which updates both selector lists and
 * clears the weapon selection, while failures and dialog dismissals only bring the common UI back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Belrador.System.API;

/// <summary>
/// 装備一覧画面のメインコントローラー.
/// </summary>
public class EquipMain : BelradorUIMain
{
	[SerializeField]
	private EquipMemberSelect m_EquipMemberSelect;
	[SerializeField]
	private EquipWeaponSelect m_EquipWeaponSelect;

	/// ユニットデータ.
	private Unit m_UnitData = null;
	/// 武器データ.
	private Weapon m_WeaponData = null;

	/// <summary>
	/// ユニット、武器のパブリック要求
	/// </summary>
	public Unit UnitData { get { return m_UnitData; } set { m_UnitData = value; } }
	public Weapon WeaponData { get { return m_WeaponData; } set { m_WeaponData = value; } }

	/// <summary>
	/// BelradorUIのAwakeのオーバーライド
	/// </summary>
	override protected void Awake()
	{	
		base.Awake();

	}

	/// <summary>
	/// BelradorUIのStartをオーバーライド
	/// </summary>
	override protected IEnumerator Start()
	{
		// The base start coroutine finishes before the selections are cleared and the lists are
		// requested.
		yield return StartCoroutine(base.Start());
		
		// データクリア
		m_UnitData = null;
		m_WeaponData = null;
		
		SetList();
		
		
	}
	
	/// <summary>
	/// The unit request is sent only inside the weapon callback, so the weapon selector is filled
	/// first and the common UI is shown only after both lists have arrived.
	/// </summary>
	private void SetList()
	{
		
		// 武器情報取得.
		DataManager.Instance.GetWeaponList
		(
			(Weapon[] items) =>
			{
				m_EquipWeaponSelect.SetWeaponList(items);
				
				// ユニット情報取得.
				DataManager.Instance.GetUnitsWithWeaponList
				(
					(Unit[] unitList) =>
					{
						m_EquipMemberSelect.SetUnitList(unitList);
						
						CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
					},
					// unit情報のエラー(require)
					() => {  CommonUIMain.GotoNextScene("Home"); }
				);
			},
			// 武器情報のエラー(require)
			() => {  CommonUIMain.GotoNextScene("Home"); }
		);
	}
	
	/// <summary>
	/// Equips the selected weapon on the selected unit; with either selection missing it only plays
	/// SE_16.
	/// </summary>
	public void OnEquipChange()
	{
		if(m_UnitData != null && m_WeaponData != null)
		{
			//SE再生
			SoundManager.Instance.PlaySE(SoundManager.SE_02);
			
			//インフォパネルを閉じてからメッセージ表示.
			CommonUIMain.Instance.HideCommonUI(true, true, true, true);
			
			// 同じ武器で入れ替えならば一度外してすえ直し
			if (0 < m_WeaponData.UnitId)
			{
				// A positive UnitId means the weapon is already held by a unit, so the server
				// first unequips that holder and only then equips the selected unit; same records
				// whether that holder is the selected unit itself, which picks the dialog text.
				bool same = false;
				if (m_UnitData.Weapon != null && m_UnitData.Weapon.ID == m_WeaponData.ID)
				{
					same = true;
				}
				
				Server.Instance.UnitUnequip
				(
					m_WeaponData.UnitId,
					(UnitEquipResponse res) =>
					{
						// Debug用
						Debug.Log("*** 装備解除");
						// The former holder's row is refreshed from the unequip reply before the
						// equip request is sent.
						m_EquipMemberSelect.ChangeUnitList(res.Data.Unit.ToUnit());
						Server.Instance.UnitEquip
						(
							m_UnitData.ID,
							m_WeaponData.ID,
							(UnitEquipResponse res2) =>
							{
								// Debug用
								Debug.Log("*** 装備変更");
								
								string eqipStr = null;
								if (same)
								{
									eqipStr = string.Format("{0}が\n{1}を\n装備し直しました", res.Data.Unit.MstUnit.FullName, res2.Data.Unit.WeaponInfo.MstItem.Name);
								}
								else
								{
									// The first name comes from the unequip reply (the former
									// holder) and the second from the equip reply (the new
									// holder).
									eqipStr = string.Format("{0}から装備を外し\n{1}に\n\n{2}を\n装備しました", res.Data.Unit.MstUnit.FullName, res2.Data.Unit.MstUnit.FullName, res2.Data.Unit.WeaponInfo.MstItem.Name);
								}
								
								// Ok表示
								OkDialog.Open(gameObject, "装備変更", eqipStr, () => {
									DialogOK();
								});
								
								// データ更新
								Weapon eqipWas = null;
								// Eqip_was is optional in the reply; when set it is converted and
								// passed to ChangeData as an extra weapon row to refresh.
								if (res2.Data.Eqip_was != null)
								{
									eqipWas = res2.Data.Eqip_was.ToWeapon();
								}
								ChangeData(res2.Data.Unit.ToUnit(), res2.Data.Unit.WeaponInfo.ToWeapon(), eqipWas);
							},
							// Objectが揃わなかったとき
							() => {
								// Failure callbacks only restore the hidden common UI and leave
								// both selections as they were.
								CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
							}
						);
					},
					// Objectが揃わなかったとき
					() => {
						CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
					}
				);
			}
			//（武器が外されているとき）ただの装備
			else
			{
				// The weapon has no holder, so a single equip request is enough.
				Server.Instance.UnitEquip
				(
					m_UnitData.ID,
					m_WeaponData.ID,
					(UnitEquipResponse res) =>
					{
						// Debug用
						Debug.Log("*** 装備変更");
						
						// Ok表示
						OkDialog.Open
						(
							gameObject,
							"装備変更",
							string.Format("{0}に\n{1}を\n装備しました", m_UnitData.GetName(), m_WeaponData.Name),
							() => {
								DialogOK();
							}
						);
						
						// データ更新
						Weapon eqipWas = null;
						if (res.Data.Eqip_was != null)
						{
							eqipWas = res.Data.Eqip_was.ToWeapon();
						}
						ChangeData(res.Data.Unit.ToUnit(), res.Data.Unit.WeaponInfo.ToWeapon(), eqipWas);
					},
					// Objectが揃わなかったとき
					() => {
						CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
					}
				);
			}
		}
		else
		{
			//SE再生
			SoundManager.Instance.PlaySE(SoundManager.SE_16);
		}
	}
	
	/// <summary>
	/// Unequips the selected unit's weapon; plays SE_16 instead when no unit is selected or the
	/// unit has no weapon.
	/// </summary>
	public void OnEquipRemove()
	{
		if(m_UnitData != null)
		{
			if (m_UnitData.Weapon != null)
			{
				//SE再生
				SoundManager.Instance.PlaySE(SoundManager.SE_02);
				
				//インフォパネルを閉じてからメッセージ表示.
				CommonUIMain.Instance.HideCommonUI(true, true, true, true);
				
				// 解除
				Server.Instance.UnitUnequip
				(
					m_UnitData.ID,
					(UnitEquipResponse res) =>
					{
						// Debug用
						Debug.Log("*** 装備解除");
						// データ更新
						Weapon eqipWas = null;
						if (res.Data.Eqip_was != null)
						{
							eqipWas = res.Data.Eqip_was.ToWeapon();
						}
						// m_UnitData.Weapon is read as an argument before ChangeData replaces
						// m_UnitData, so the weapon that was just taken off is the one refreshed
						// in the weapon list.
						ChangeData(res.Data.Unit.ToUnit(), m_UnitData.Weapon, eqipWas);
						
						// Ok表示
						OkDialog.Open
						(
							gameObject,
							"装備解除",
							string.Format("{0}の\n装備を外しました", m_UnitData.GetName() ),
							() =>
							{
								DialogOK();
							}
						);
					},
					// Objectが揃わなかったとき
					() => {
						CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
					}
				);
			}
			else
			{
				//SE再生
				SoundManager.Instance.PlaySE(SoundManager.SE_16);
			}
		}
		else
		{
			//SE再生
			SoundManager.Instance.PlaySE(SoundManager.SE_16);
		}
	}
	
	/// <summary>
	/// OKダイアログ
	/// </summary>
	private void DialogOK()
	{
		CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
	}


	/// <summary>
	/// Adopts the server's unit as the current selection and clears the weapon selection, so
	/// another equip needs a fresh pick; it then refreshes the unit row and one or two weapon rows.
	/// </summary>
	private void ChangeData(Unit unit, Weapon weapon, Weapon weapon2 = null)
	{
		m_UnitData = unit;
		
		m_WeaponData = null;
		
		m_EquipMemberSelect.ChangeUnitList(unit);
		m_EquipWeaponSelect.ChangeWeaponList(weapon);
		
		// 装備後、装備が外れたものがあるなら更新
		if (weapon2 != null)
		{
			m_EquipWeaponSelect.ChangeWeaponList(weapon2);
		}
	}
	
	public void SetUnitData(Unit unit)
	{
		m_UnitData = unit;
		// unit must not be null, because its Attribute.Job is read at once to give the weapon
		// selector the unit's job.
		m_EquipWeaponSelect.SetWeaponType(m_UnitData.Attribute.Job);
	}
}
