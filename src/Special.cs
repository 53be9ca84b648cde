/// <summary>
/// スペシャルスキル情報保持クラス
/// </summary>
public class Special
{
	private string m_Name;
	private string m_Code;
	private string m_Explanation;	//	説明プラン
	private int m_TargetStage;	//	特別ステージ用
	private string m_TargetUnit;

	private int m_SupportPattern;	//	サポートタイプ

	/// <summary>
	/// Kept as given strings; nothing here parses or compares them.
	/// </summary>
	private string m_StartTime;	//	機能開始時間
	private string m_EndTime;		//	機能終了時間

	private int m_TargetKind;
	private int m_TargetRace;
	private int m_TargetElement;
	private int m_TargetState;

	/// <summary>
	/// Separate from Skill.PARAM_MAX. Each Special sizes its arrays from the current value, and the
	/// constructor writes indexes 0 to 5, so the value must stay at least 6.
	/// </summary>
	public static int PARAM_MAX = 6;
	// Param cases as DefineList.PARAMETER_LIST (they index BattleData.StatusChangeMax/Min); UP_DOWN_* are
	// SupportPattern bad states (BAD_STATE_LIST) and BUFF_* good states (SupportPattern - 100, GOOD_STATE_LIST).
	public enum STATUSCHANGE
	{
		/// <summary>
		/// Values climb from 1: DEFENSE_POWER_POSITIVE is 2 and ACT_NUM_POSITIVE is 6. MP restarts
		/// at 10, so CRITICAL is 11. SP_DAMAGE is 15, which puts ATTRIBUTE_ADD_FIRE at 18 and
		/// UNIT_SIZE_POSITIVE at 25. ATTACK_POWER_NEGATIVE at 28 leads up to GAIN_SP at 34.
		/// </summary>
		ATTACK_POWER = 1, DEFENSE_POWER_POSITIVE, MAXIMUM_HP, SP_GAUGE, MOVE_SPEED_POSITIVE, ACT_NUM_POSITIVE,
		MP = 10, CRITICAL, CRITICAL_DAMAGE, SP_GAUGE_CHARGE, SP_DAMAGE = 15, MAXIMUM_HP_DOWN, DAMAGE_CUT_POSITIVE,
		ATTRIBUTE_ADD_FIRE, ATTRIBUTE_ADD_WATER, ATTRIBUTE_ADD_EARTH, ATTRIBUTE_ADD_WIND, ATTRIBUTE_ADD_LIGHT, ATTRIBUTE_ADD_DARKNESS,
		RESISTANCE_POSITIVE, UNIT_SIZE_POSITIVE, ATTACK_POWER_NEGATIVE = 28, POISON_HP, REGEN_HP, HOLY_HP, HAPPINESS_HP, RIES_HP, GAIN_SP,
		/// <summary>
		/// These reuse numbers from the list above: UP_DOWN_HP and ATTACK_POWER are both 1, and
		/// UP_DOWN_MIDN equals CRITICAL at 11. The enum therefore cannot tell them apart, and
		/// ToString on such a value may return any of the names that share it.
		/// </summary>
		UP_DOWN_HP = 1, UP_DOWN_ALL = 7, UP_DOWN_MIDN = 11,
		/// <summary>
		/// BUFF_HP is 1, and the rest count up to BUFF_MPS_DEBUFF at 9. By the rule above, a
		/// SupportPattern of 104 gives 104 - 100 = 4, which is BUFF_ATTACK.
		/// </summary>
		BUFF_HP = 1, BUFF_MIGN, BUFF_MPSHPDW, BUFF_ATTACK, BUFF_MPS, BUFF_MIGN_DEBUFF, BUFF_REVENGE, BUFF_DEFENSE, BUFF_MPS_DEBUFF,
	}
	private int[] m_ParamCase = new int[ PARAM_MAX ];
	private float[] m_Param = new float[ PARAM_MAX ];
	private int[] m_ParamPatten = new int[ PARAM_MAX ];

	/// <summary>
	/// Arguments are stored unchanged, though their order differs from the field layout: support,
	/// then start and end, then the target filters, then six (case, param, patten) triples for
	/// slots 0 to 5.
	/// </summary>
	public Special(	string name, string code, string plan, int support
	             , string start, string end
	             ,int stage, string unit, int kind, int race, int element, int state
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
		m_SupportPattern = support;
		m_StartTime = start;
		m_EndTime = end;
		m_TargetStage = stage;
		m_TargetUnit = unit;
		m_TargetKind = kind;
		m_TargetRace = race;
		m_TargetElement = element;
		m_TargetState = state;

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
	public int SupportPattern
	{
		get { return m_SupportPattern; }
	}
	public string StartTime
	{
		get { return m_StartTime; }
	}
	public string EndTime
	{
		get { return m_EndTime; }
	}

	public int TargetStage
	{
		get { return m_TargetStage; }
	}
	public string TargetUnit
	{
		get { return m_TargetUnit; }
	}

	public int TargetKind
	{
		get { return m_TargetKind; }
	}
	public int TargetRace
	{
		get { return m_TargetRace; }
	}
	public int TargetElement
	{
		get { return m_TargetElement; }
	}
	public int TargetState
	{
		get { return m_TargetState; }
	}

	/// <summary>
	/// num runs from 0 to PARAM_MAX - 1 and is the same index across all three getters.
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

}
