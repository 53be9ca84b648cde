/// <summary>
/// 敵キャラクターのAI情報保持クラス
/// </summary>
public class AIPatten
{
	// Slots of the AI wait timers, as DefineList.AI_PATTEN_LIST.
	public enum TYPE { NORMAL, SEACH, ATTACK, HELP, DEFENCE, EVASION, HEAL, SP_SKILL }

	private string	m_Code;
	private int	m_Normal;
	private int	m_Seach;
	private int	m_Attack;
	private int	m_Help;
	private int	m_Defence;
	/// <summary>
	/// Filled from the evasion argument and read back through Evasionl.
	/// </summary>
	private int	m_Evasionl;
	private int	m_Heal;
	private int	m_SpSkill;

	/// <summary>
	/// Stores the nine arguments as given, with no checks. After the code, the eight timer values
	/// come in TYPE order, normal through skill, so a row read in that order lands in matching
	/// slots, even though the getters below list Attack before Seach.
	/// </summary>
	public AIPatten(string code, int normal, int seach, int attack, int help, int defence, int evasion, int heal, int skill)
	{
		m_Code = code;
		m_Normal = normal;
		m_Seach = seach;
		m_Attack = attack;
		m_Help = help;
		m_Defence = defence;
		m_Evasionl = evasion;
		m_Heal = heal;
		m_SpSkill = skill;
	}

	public string Code { get { return m_Code; } }
	public int Normal { get { return m_Normal; } }
	public int Attack { get { return m_Attack; } }
	public int Seach { get { return m_Seach; } }
	public int Help { get { return m_Help; } }
	public int Defence { get { return m_Defence; } }
	public int Evasionl { get { return m_Evasionl; } }
	public int Heal { get { return m_Heal; } }
	public int SpSkill { get { return m_SpSkill; } }
}
