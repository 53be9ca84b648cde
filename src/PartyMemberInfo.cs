/*
 * Fills one party-member panel with a unit's level, total cost, HP, attack and skill level, plus
 * leader skill text where the panel has those labels, and can mark itself as the unit being
 * viewed. Awake hooks the selection frame into the tutorial controller asynchronously, and
 * IsInitialized reports when that has finished.
 */
using UnityEngine;

public class PartyMemberInfo : MonoBehaviour {

	[SerializeField] private GameObject m_SelectObj;
	[SerializeField] private UIButton m_SelectionFrame;
	[SerializeField] private UILabel m_Lv;
	[SerializeField] private UILabel m_Cost;
	[SerializeField] private UILabel m_SkillLv;
	[SerializeField] private UILabel m_Hp;
	[SerializeField] private UILabel m_Attack;
	[SerializeField] private UILabel m_LaaderSkillName;
	[SerializeField] private UILabel m_LaaderSkillDescription;

	private Unit m_Unit;
	private bool m_init;

	private void Awake() {
		// The callback may run after Awake has returned; m_init turns true only inside it, whether
		// or not a frame is assigned.
		TutorialPhaseController.GetInstanceAsync(this, (TutorialPhaseController ctl) => {
			if(null != m_SelectionFrame) {
				ctl.OverrideEvent<PartyMemberInfo>(this, m_SelectionFrame);
			}
			m_init = true;
		});
	}
	public bool IsInitialized { get { return m_init; } }
	public Unit GetUnit() {
		return m_Unit;
	}
	public void SetUnit(Unit unit) {

		m_Unit = unit;
		// A null unit is stored and the method returns, leaving the labels and the active state as
		// they were.
		if(m_Unit == null) return;

		//フレームを表示する
		gameObject.SetActive(true);
		//レベルセット
		m_Lv.text = unit.Parameter.Level.ToString();
		//コストセット
		int cost = unit.Parameter.Cost;
		// A unit cost of 12 with a weapon cost of 3 shows 15; without a weapon it shows 12.
		if(unit.Weapon != null) {
			cost += unit.Weapon.Cost;
		}
		m_Cost.text = cost.ToString();
		//HPセット
		m_Hp.text = unit.Parameter.MaxHitPoint.ToString();
		//攻撃力セット
		m_Attack.text = unit.Parameter.Attack.ToString();
		//スキルレベルセット
		string entry_skill = unit.EntrySkill.GetEntrySkill(5);
		Skill skill = BattleData.GetSkillData(entry_skill);
		m_SkillLv.text = string.Format("{0}", skill.Level);
		// 隊リーダー
		if(null != m_LaaderSkillName) {
			string entry_lskill = unit.EntrySkill.GetEntrySkill(6);
			// The labels are cleared first, so a unit with no leader skill, or with a code that
			// has no match, does not keep the previous unit's text.
			m_LaaderSkillName.text = null;
			m_LaaderSkillDescription.text = null;
			if(entry_lskill != null) {
				MstSkill mst_skill = MstSkill.FindByCode(code: entry_lskill);
				if(mst_skill != null) {
					m_LaaderSkillName.text = mst_skill.Name;
					m_LaaderSkillDescription.text = mst_skill.Description;
				}
			}
		}
	}

	/// <summary>
	/// この団員を見ているよ表示
	/// </summary>
	public void SetSelect() {
		if(null == this.m_SelectObj) return;
		m_SelectObj.SetActive(true);
		// The marker is moved under this panel at its origin.
		m_SelectObj.transform.parent = this.transform;
		m_SelectObj.transform.localPosition = new Vector3(0, 0, 0);
	}
}
