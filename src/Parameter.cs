/// <summary>
/// Holds a unit's level, cost, attack, defence, maximum hit points, move speed and SP gauge, set
/// once through the constructor and read through getters. Attack and MaxHitPoint are virtual, so a
/// subclass can report adjusted values while the stored base values stay unchanged.
/// </summary>
public class Parameter
{
	private int	m_Level;
	private int	m_Cost;
	private int	m_Attack;
	private int	m_Defense;
	private int m_MaxHitPoint;
	private float m_MoveSpeed;
	private float m_SpGauge;

	public Parameter(int level, int cost, int atk, int def, int hp, float sp, float gauge)
	{
		m_Level = level;
		m_Cost = cost;
		m_Attack = atk;
		m_Defense = def;
		m_MaxHitPoint = hp;
		m_MoveSpeed = sp;
		m_SpGauge = gauge;
	}

	/// <summary>
	/// Copies the stored fields rather than the virtual getters, so copying a subclass that
	/// overrides Attack or MaxHitPoint yields its base values. ToString likewise prints the stored
	/// fields.
	/// </summary>
	public Parameter(Parameter para)
	{
		m_Level = para.m_Level;
		m_Cost = para.m_Cost;
		m_Attack = para.m_Attack;
		m_Defense = para.m_Defense;
		m_MaxHitPoint = para.m_MaxHitPoint;
		m_MoveSpeed = para.m_MoveSpeed;
		m_SpGauge = para.m_SpGauge;
	}

	public int Level { get { return m_Level; } }
	public int Cost { get { return m_Cost; } }
	public virtual int Attack
	{
		get
		{
			return m_Attack;
		}
	}
	public int Defense { get { return m_Defense; } }

	public virtual int MaxHitPoint
	{ 	get
		{
			return m_MaxHitPoint;
		}
	}
	public float MoveSpeed { get { return m_MoveSpeed; } }
	public float SpGauge { get { return m_SpGauge; } }

	public override string ToString ()
	{
		return string.Format ("[Parameter: m_Level={0}, m_Cost={1}, m_Attack={2}, m_Defense={3}, m_MaxHitPoint={4}, m_MoveSpeed={5}, m_SpGauge={6}]", m_Level, m_Cost, m_Attack, m_Defense, m_MaxHitPoint, m_MoveSpeed, m_SpGauge);
	}

}
