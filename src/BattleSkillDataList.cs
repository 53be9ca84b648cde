/*
 * Tracks timed gauge buffs for one BattleSkill. SetData must be called first to bind that
 * BattleSkill and replay the effects it already lists. SetSkill turns a Skill's parameters into
 * deltas for cases 14, 42 and 43, clamping each so the gauge total stays within limits. AddList
 * then applies each delta to the BattleSkill and records it. DataUpdate counts down every recorded
 * effect and, when one expires, subtracts its delta so the gauge returns to its earlier value.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleSkillDataList : MonoBehaviour {
	private BattleSkill m_BattleSkill;
	/// <summary>
	/// Holds exactly the entries whose values are currently added to the BattleSkill.
	/// </summary>
	private List<BattleSkill.Data> m_DataList = new List<BattleSkill.Data>();
	
	//==================================================
	//	使用
	//==================================================
	public float BlessGaugeCharge {
		// These setters overwrite the gauge values directly. Any active entries are still
		// subtracted later from whatever value the gauge holds then.
		set { m_BattleSkill.BlessGaugeCharge = value; }
	}
	public float BlessGaugeAutoCharge {
		set { m_BattleSkill.BlessGaugeAutoCharge = value; }
	}
	
	//==================================================
	//	設定系
	//==================================================
	/// <summary>
	/// 値の設定
	/// </summary>
	/// <param name="sk">BattleSkillクラス</param>
	public void SetData(BattleSkill sk) {
		m_BattleSkill = sk;
		// Each saved value is added onto sk's current gauges, just as for a new skill. The foreach
		// keeps walking the original array even though AddList replaces sk's DataList on every
		// step.
		if(m_BattleSkill.DataList != null) {
			//追加中のスキルへ追加
			foreach(BattleSkill.Data data in m_BattleSkill.DataList) {
				AddList(data.No, data.Value, data.Time);
			}
		}
	}
	/// <summary>
	/// スキルの追加処理
	/// </summary>
	/// <param name="sk">反映させるスキルの値</param>
	public void SetSkill(Skill sk) {
		float upVal, max, min;
		//ステータスの種類を分別
		for(int p=0; p<Skill.PARAM_MAX; p++) {
			float getVal	= 0.0f;	//値の選択
			max				= BattleData.GetStatusChangeMax(sk.GetParamCase(p));
			min				= BattleData.GetStatusChangeMin(sk.GetParamCase(p));
			switch(sk.GetParamCase(p)){
			case 43:	//祝福ゲージ増加
				// Pattern 2 gives an absolute target, so the delta is the target minus the 0.02
				// base: a param of 0.05 gives 0.03. Any other pattern value leaves getVal at 0,
				// but an entry is still added.
				if(sk.GetParamPatten(p) == 2) {	//直接数値で指定
					getVal = sk.GetParam(p) - 0.02f;
				}else if(sk.GetParamPatten(p) == 1){	//基準値からパーセント指定
					// Pattern 1 is a percentage of the base: a param of 50 gives 0.02 × 0.5 =
					// 0.01.
					getVal = 0.02f*(sk.GetParam(p)*0.01f);
				}else if(sk.GetParamPatten(p) == 0) {	//表示のみ
					// Pattern 0 uses the raw param directly as the delta.
					getVal = sk.GetParam(p);
				}
				// The limits are ratios of the base. For example, max 2 becomes 0.04. With a
				// current value of 0.03 and a delta of 0.02, upVal is 0.05, which is above 0.04,
				// so the delta shrinks to 0.01. Because the current total is used, stacked skills
				// also stay within the limits.
				max	*= 0.02f;	//最大と最小値は比率
				min	*= 0.02f;
				upVal = (m_BattleSkill.BlessGaugeAutoCharge+getVal);
				if(max < upVal) {
					getVal = max - m_BattleSkill.BlessGaugeAutoCharge;
				}else if(min > upVal) {
					getVal = min - m_BattleSkill.BlessGaugeAutoCharge;
				}
				break;
				
			case 42:		//祝福ゲージ増加補正
				if(sk.GetParamPatten(p) == 2) {	//直接数値で指定
					getVal = sk.GetParam(p) - 1.0f;
				}else if(sk.GetParamPatten(p) == 1){	//基準値からパーセント指定
					getVal = 1.0f*(sk.GetParam(p)*0.01f);
				}else if(sk.GetParamPatten(p) == 0) {	//表示のみ
					getVal = sk.GetParam(p);
				}
				// Multiplying by a base of 1 leaves the limits unchanged.
				max	*= 1.0f;	//最大と最小値は比率
				min	*= 1.0f;
				upVal = (m_BattleSkill.BlessGaugeCharge+getVal);
				if(max < upVal) {
					getVal = max - m_BattleSkill.BlessGaugeCharge;
				}else if(min > upVal) {
					getVal = min - m_BattleSkill.BlessGaugeCharge;
				}
				break;
				
			case 14:	//SPゲージ増加
				if(sk.GetParamPatten(p) == 2) {	//直接数値で指定
					getVal = sk.GetParam(p) - 0.03f;
				}else if(sk.GetParamPatten(p) == 1){	//基準値からパーセント指定
					getVal = 0.03f*(sk.GetParam(p)*0.01f);
				}else if(sk.GetParamPatten(p) == 0) {	//表示のみ
					getVal = sk.GetParam(p);
				}
				// Same scaling as case 43, but with the SP base of 0.03.
				max	*= 0.03f;	//最大と最小値は比率
				min	*= 0.03f;
				upVal = (m_BattleSkill.SpGaugeAutoCharge+getVal);
				if(max < upVal) {
					getVal = max - m_BattleSkill.SpGaugeAutoCharge;
				}else if(min > upVal) {
					getVal = min - m_BattleSkill.SpGaugeAutoCharge;
				}
				break;
				
			default:					//上記のパラメータ以外のため飛ばす
				continue;
			}
			// Every entry from one skill shares that skill's Time.
			AddList(sk.GetParamCase(p), getVal, sk.Time);
		}
	}
	/// <summary>
	/// Applies the value at once and replaces the BattleSkill's DataList with a copy of the current
	/// list. Both new skills and replayed entries go through here.
	/// </summary>
	private void AddList(int no, float value, float time) {
		m_DataList.Add(new BattleSkill.Data(no, value, time));
		
		// Entries with any other number are stored but change no gauge.
		switch(no){
		case 42:			//祝福ゲージ増加補正
			m_BattleSkill.BlessGaugeCharge += value;
			break;
		case 43:		//祝福ゲージ増加
			m_BattleSkill.BlessGaugeAutoCharge += value;
			break;
		case 14:		//SPゲージ増加
			m_BattleSkill.SpGaugeAutoCharge += value;
			break;
		}
		m_BattleSkill.SetDataList(m_DataList);
	}
	
	//==================================================
	//	処理
	//==================================================
	/// <summary>
	/// リストデータから秒数を引く処理
	/// </summary>
	/// <param name="time">差し引く秒数</param>
	public void DataUpdate(float time) {
		// An entry expires only when its Time goes below zero, so an entry that reaches exactly
		// zero stays for one more call. Expired entries are not copied back to the BattleSkill's
		// DataList here.
		for(int i=0; i<m_DataList.Count; i++) {
			BattleSkill.Data data = m_DataList[i];
			data.Time -= time;
			if(data.Time < 0) {
				switch (data.No) {
				case 42:			//祝福ゲージボーナス
					m_BattleSkill.BlessGaugeCharge -= data.Value;
					break;
				case 43:		//祝福ゲージ増加ボーナス
					m_BattleSkill.BlessGaugeAutoCharge -= data.Value;
					break;
				case 14:		//SPゲージ増加ボーナス
					m_BattleSkill.SpGaugeAutoCharge -= data.Value;
					break;
				}
				m_DataList.Remove(data);
				// Removal shifts the next entry into slot i, so stepping back prevents skipping
				// it.
				i--;
			}
		}
	}
}
