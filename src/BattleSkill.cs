/*
 * A serializable holder of three gauge modifiers and the list of timed skill effects that produced
 * them. The constructor sets the base values: bless charge multiplier 1, bless auto-charge 0.02
 * and SP auto-charge 0.03. BattleSkillDataList adds each effect's value to these, subtracts it
 * again when the effect expires, and refreshes DataList after every addition.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BattleSkill {
	/// <summary>
	/// スキルの効果
	/// </summary>
	[System.Serializable]
	public class Data {
		/// <summary>
		/// The parameter case number; BattleSkillDataList acts only on 14, 42 and 43.
		/// </summary>
		private int		m_No;		//パラメータ
		/// <summary>
		/// A delta that has already been clamped, added to one gauge modifier and later subtracted
		/// again.
		/// </summary>
		private float	m_Value;	//上昇値
		private float	m_Time;		//継続時間
		
		//==================================================
		//	生成
		//==================================================
		//int: パラメータ  float: 値  float: 継続時間
		public Data(int no, float value, float time) {
			m_No	= no;
			m_Value	= value;
			m_Time	= time;
		}
		
		//==================================================
		//	使用
		//==================================================
		public int No {				//パラメータ
			get { return m_No; }
			set { m_No = value; }
		}
		public float Value {		//上昇値
			get { return m_Value; }
			set { m_Value = value; }
		}
		public float Time {			//継続時間
			get { return m_Time; }
			set { m_Time = value; }
		}
	}
	
	private Data[] m_DataList;			//リストデータ
	private float m_BlessGaugeCharge;	//祝福ゲージボーナス
	private float m_BlessGaugeAutoCharge;//祝福ゲージ増加ボーナス
	private float m_SpGaugeAutoCharge;	//SPゲージ増加ボーナス
	
	//==================================================
	//	生成
	//==================================================
	public BattleSkill() {
		// BattleSkillDataList.SetSkill measures its deltas and limits from these three base
		// values.
		m_BlessGaugeCharge		= 1.0f;		//通常時1の値
		m_BlessGaugeAutoCharge	= 0.02f;	//通常時初期値0.02
		m_SpGaugeAutoCharge		= 0.03f;	//通常時0.03固定
		// Stays null until SetDataList runs, so readers must check for null.
		m_DataList = null;	//データの初期化
	}
	
	//==================================================
	//	使用
	//==================================================
	public float BlessGaugeCharge {
		get { return m_BlessGaugeCharge; }
		set { m_BlessGaugeCharge = value; }
	}
	public float BlessGaugeAutoCharge {
		get { return m_BlessGaugeAutoCharge; }
		set { m_BlessGaugeAutoCharge = value; }
	}
	public float SpGaugeAutoCharge {
		get { return m_SpGaugeAutoCharge; }
		set { m_SpGaugeAutoCharge = value; }
	}
	public Data[] DataList {
		get{ return m_DataList; }
	}
	/// <summary>
	/// A null list throws at data.Count.
	/// </summary>
	public void SetDataList(List<Data> data) {
		// Builds new Data objects, so later Time changes or removals in the source list don't
		// appear here until the next SetDataList call.
		m_DataList = new Data[data.Count];
		for(int i=0; i<data.Count; i++) {
			m_DataList[i] = new Data(data[i].No, data[i].Value, data[i].Time);
		}
	}
}
