/*
 * Describes one skill as built from master data: identity text, activation and support patterns,
 * timing and probability, target, a five-part activation condition and six parameter slots.
 * Everything except HitEffectNo and SkillType is fixed by the constructor; those two are assigned
 * afterwards. Each parameter slot i is spread across three parallel arrays, read through
 * GetParamCase, GetParam and GetParamPatten with the same index.
 */
using UnityEngine;
/// <summary>
/// スキル情報保持クラス
/// </summary>
[System.Serializable]
public class Skill
{
	private string m_Name;
	private string m_Code;
	private string m_Explanation;		//	説明
	private int m_Level;

	private int m_ActionPattern;	//	スキル発動条件
	private int m_SupportPattern;	//	サポートタイプ

	private string m_Specially;	//	スペシャルスキル用個別コード
	private float m_Time;
	private float m_Probability;

	private int m_HitEffectno;

	/// <summary>
	/// SMALL to AERIAL are 0 to 3, and MAX (4) is their count.
	/// </summary>
	public enum HIT_EFFECT
	{
		SMALL,
		MIDDLE,
		BIG,
		AERIAL,
		MAX
	}

	/// <summary>
	/// Static and writable: each new Skill sizes its three arrays from the current value, while the
	/// constructor always fills indexes 0 to 5, so the value must stay at least 6.
	/// </summary>
	public static int PARAM_MAX = 6;
	// Param patterns as BattleData parses them ('#', '%', '&'), as DefineList.PARAMETER_PATTEN_LIST.
	public const int PARAM_PATTEN_AMOUNT = 0, PARAM_PATTEN_NORMAL = 1, PARAM_PATTEN_ENTUBE = 2;
	// Param cases, as DefineList.PARAMETER_LIST (Flip, FlipDirecttion).
	public static class Case { public const int SKILL_PUSH_VALUE = 7, SKILL_MULTI = 8; }
	// Target values, as DefineList.TARGET_LIST.
	public static class TARGET
	{
		public const int ONESELF = 0, ENEMY_SINGLE = 1, PLAYER_SINGLE = 2, ENEMY_AREA = 3, ALL_SINGLE = 4, ENEMY_WIDE = 5, GIMMICK = 6, FRIEND_WIDE = 7;
	}
	/// <summary>
	/// Parallel arrays: index i of each belongs to the same slot, filled from case{i}, param{i} and
	/// patten{i}.
	/// </summary>
	private int[] m_ParamCase = new int[ PARAM_MAX ];
	private float[] m_Param = new float[ PARAM_MAX ];
	private int[] m_ParamPatten = new int[ PARAM_MAX ];


	private int m_Target;

	private int m_ConditionalWho;
	private int m_ConditionalParam;
	private float m_ConditionalNumber;
	private int m_ConditionalComp;
	private int m_ConditionalReserve;

	/// <summary>
	/// ATTACK through LEADER (0 to 6) follow the same order as the seven EntrySkill slots. BLESS is
	/// 7, and MAX (8) is the count.
	/// </summary>
	public enum SKILL_TYPE
	{
		ATTACK,
		COMBO_ATTACK,
		RUN_ATTACK,
		GARD,
		HEAL,
		SPECIAL,
		LEADER,
		BLESS,
		MAX
	}

	private int m_SkillType;
	
	/// <summary>
	/// Stores each argument unchanged, with no range checks. The eighteen trailing arguments come
	/// as six (case, param, patten) triples, one per slot.
	/// </summary>
	public Skill(string name, string code, string plan, int lv
	             , int action, int support, string specially
	             , float time, float pro, int target
	             , int c_who, int	c_param, float c_num, int c_comp, int c_reserve
	             ,int case0, float param0, int patten0
	             ,int case1, float param1, int patten1
	             ,int case2, float param2, int patten2
	             ,int case3, float param3, int patten3
	             ,int case4, float param4, int patten4
	             ,int case5, float param5, int patten5)
	{
		m_Name = name;
		m_Code = code;
		m_Explanation = plan;
		m_Level = lv;
		m_ActionPattern = action;
		m_SupportPattern = support;
		m_Specially = specially;
		m_Time = time;
		m_Probability = pro;
		m_Target = target;

		m_ConditionalWho = c_who;
		m_ConditionalParam = c_param;
		m_ConditionalNumber = c_num;
		m_ConditionalComp = c_comp;
		m_ConditionalReserve = c_reserve;

		m_ParamCase[ 0 ] = case0;
		m_Param[ 0 ] = param0;
		m_ParamPatten[0] = patten0;
		
		m_ParamCase[ 1 ] = case1;
		m_Param[ 1 ] = param1;
		m_ParamPatten[1] = patten1;

		m_ParamCase[ 2 ] = case2;
		m_Param[ 2 ] = param2;
		m_ParamPatten[2] = patten2;
		
		m_ParamCase[ 3 ] = case3;
		m_Param[ 3 ] = param3;
		m_ParamPatten[3] = patten3;
		
		m_ParamCase[ 4 ] = case4;
		m_Param[ 4 ] = param4;
		m_ParamPatten[4] = patten4;
		
		m_ParamCase[ 5 ] = case5;
		m_Param[ 5 ] = param5;
		m_ParamPatten[5] = patten5;
		
	}

	public string Name
	{
		get { return m_Name; }
	}
	public string Code
	{
		get { return m_Code; }
	}
	public string Explanation
	{
		get{return m_Explanation;}
	}
	public int Level
	{
		get { return m_Level; }
	}
	public int ActionPattern
	{
		get { return m_ActionPattern; }
	}
	public int SupportPattern
	{
		get { return m_SupportPattern; }
	}
	public string Specially
	{
		get { return m_Specially; }
	}
	public float Time
	{
		get { return m_Time; }
	}
	public float Probability
	{
		get { return m_Probability; }
	}
	public int Target
	{
		get { return m_Target; }
	}

	public int ConditionalWho
	{
		get{ return m_ConditionalWho; }
	}
	public int ConditionalParam
	{
		get{ return m_ConditionalParam; }
	}
	public float ConditionalNumber
	{
		get{ return m_ConditionalNumber; }
	}
	public int ConditionalComp
	{
		get{ return m_ConditionalComp; }
	}
	public int ConditionalReserve
	{
		get{ return m_ConditionalReserve; }
	}
	
	#region Set,Get

	/// <summary>
	/// num is a slot index from 0 to PARAM_MAX - 1; anything outside that range throws
	/// IndexOutOfRangeException.
	/// </summary>
	public int GetParamCase( int num )
	{
		return m_ParamCase[ num ];
	}

	public float GetParam( int num )
	{
		return m_Param[ num ];
	}

	public int GetParamPatten( int num )
	{
		return m_ParamPatten[ num ];
	}

	/// <summary>
	/// Defaults to 0 until set; unlike the members above, it can change after construction.
	/// </summary>
	public	int HitEffectNo
	{
		get{return m_HitEffectno;}
		set{ m_HitEffectno = value; }
	}

	public int SkillType
	{
		get{ return m_SkillType; }
		set{ m_SkillType = value; }
	}


	#endregion

}
