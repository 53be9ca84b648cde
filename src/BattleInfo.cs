/*
 * Carries the settings and running results of one battle as a serializable record: quest and story
 * codes, clear condition, helper, chest and gold tallies, bonus flags, defeated enemy codes and
 * per-placement drops. Every field is a plain get/set property with no checks, so whoever fills
 * the record keeps the values consistent. AddEnemyCode and GetDropItem work on arrays that must
 * first be assigned through DefeatedEnemies and DropItem. GetTreasureBox sums the three chest
 * counters.
 */
using System;

[System.Serializable]
public class BattleInfo
{
	private int m_Id;
	private float m_Time;
	private float m_BattleTime;
	private int m_ClearType;
	private float m_ClearValue;
	private int m_ClearEnemyCount;
	private int m_ClearGimmickCount;

	private int m_QuestType;
	private string 	m_QuestCode;
	private string 	m_QuestName;
	private string 	m_BattleShortStoryCode;
	private string 	m_ShortStoryCode;
	private string 	m_AfterBattleShortStoryCode;
	private string 	m_AfterShortStoryCode;
	private string 	m_ClearLabel;
	private int		m_HelperUserID;   //	フレンド
	private float 	m_BlessGauge;

	//	宝箱
	private int m_GoldBoxCount;
	private int m_SilverBoxCount;
	private int m_CopperBoxCount;

	private int m_GoldCount;

	private bool m_BonusSpeed;
	private bool m_BonusNoDie;
	private bool m_BonusMassDefeat;
	private bool m_BonusSkillFinish;
	/// <summary>
	/// Fixed-size slots filled in order by AddEnemyCode; a null entry marks a free slot.
	/// </summary>
	private string[] m_DefeatedEnemies;

	private bool m_IsSandTime;
	private bool m_IsContinue;

	private bool m_IsDangerDirection;

	/// <summary>
	/// Members number 0 (none) to 7 (time_atack) in listed order.
	/// </summary>
	public enum CLEAR_TYPE
	{
		none,
		defeat_all,
		defeat_fixed,
		reach_point,
		gimmick_broke,
		gimmick_start, 
		reach_goal,
		time_atack
	}

	/// <summary>
	/// NON is an alias of NORMAL (both 0), so an unset Order reads as either name. MAX is 5, the
	/// count of the five distinct orders before it.
	/// </summary>
	public enum ORDER_TYPE
	{
		NORMAL,
		ALL,
		ATTACK,
		SUPPORT,
		HEAL,
		MAX,
		NON = NORMAL,
	}
	
	private ORDER_TYPE m_Order;

	/// <summary>
	/// One drop entry keyed by PlacementCode; GetDropItem copies its three ints out in field order.
	/// </summary>
	[System.Serializable]
	public class Drop
	{
		private string m_PlacementCode;
		private int m_DropType;
		private int m_DropStatusItem;
		private int m_DropGold;

		public string PlacementCode
		{
			get { return m_PlacementCode; }
			set { m_PlacementCode = value; }
		}
		public int DropType
		{
			get { return m_DropType; }
			set { m_DropType = value; }
		}
		public int DropStatusItem
		{
			get { return m_DropStatusItem; }
			set { m_DropStatusItem = value; }
		}
		public int DropGold
		{
			get { return m_DropGold; }
			set { m_DropGold = value; }
		}
	}
	/// <summary>
	/// Searched front to back by GetDropItem. It stays null until assigned, and a null array makes
	/// that call throw.
	/// </summary>
	private Drop[] m_DropItem;

	//	バトルスキル有効リスト
	private BattleSkill	m_BattleSkill;

	#region Property
	public int ID
	{
		get { return m_Id; }
		set { m_Id = value; }
	}
	public float Time
	{
		get { return m_Time; }
		set { m_Time = value; }
	}
	public float BattleTime
	{
		get { return m_BattleTime; }
		set { m_BattleTime = value; }
	}
	public int ClearType
	{
		get { return m_ClearType; }
		set { m_ClearType = value; }
	}
	public float ClearValue
	{
		get { return m_ClearValue; }
		set { m_ClearValue = value; }
	}
	public int ClearEnemyCount
	{
		get { return m_ClearEnemyCount; }
		set { m_ClearEnemyCount = value; }
	}
	public int ClearGimmickCount
	{
		get { return m_ClearGimmickCount; }
		set { m_ClearGimmickCount = value; }
	}
	public int QuestType
	{
		get { return m_QuestType; }
		set { m_QuestType = value; }
	}
	public string QuestCode
	{
		get { return m_QuestCode; }
		set { m_QuestCode = value; }
	}
	public string QuestName
	{
		get { return m_QuestName; }
		set { m_QuestName = value; }
	}
	public string BattleShortStoryCode
	{
		get { return m_BattleShortStoryCode; }
		set { m_BattleShortStoryCode = value; }
	}
	public string ShortStoryCode
	{
		get { return m_ShortStoryCode; }
		set { m_ShortStoryCode = value; }
	}
	public string AfterBattleShortStoryCode
	{
		get { return m_AfterBattleShortStoryCode; }
		set { m_AfterBattleShortStoryCode = value; }
	}
	public string AfterShortStoryCode
	{
		get { return m_AfterShortStoryCode; }
		set { m_AfterShortStoryCode = value; }
	}
	public string ClearLabel
	{
		get { return m_ClearLabel; }
		set { m_ClearLabel = value; }
	}
	public int HelperUserID
	{
		get { return m_HelperUserID; }
		set { m_HelperUserID = value; }
	}
	public float BlessGauge
	{
		get { return m_BlessGauge; }
		set { m_BlessGauge = value; }
	}
	public int GoldBoxCount
	{
		get { return m_GoldBoxCount; }
		set { m_GoldBoxCount = value; }
	}
	public int SilverBoxCount
	{
		get { return m_SilverBoxCount; }
		set { m_SilverBoxCount = value; }
	}
	public int CopperBoxCount
	{
		get { return m_CopperBoxCount; }
		set { m_CopperBoxCount = value; }
	}
	public int GoldCount
	{
		get { return m_GoldCount; }
		set { m_GoldCount = value; }
	}
	public bool BonusSpeed
	{
		get { return m_BonusSpeed; }
		set { m_BonusSpeed = value; }
	}
	public bool BonusNoDie
	{
		get { return m_BonusNoDie; }
		set { m_BonusNoDie = value; }
	}
	public bool BonusMassDefeat
	{
		get { return m_BonusMassDefeat; }
		set { m_BonusMassDefeat = value; }
	}
	public bool BonusSkillFinish
	{
		get { return m_BonusSkillFinish; }
		set { m_BonusSkillFinish = value; }
	}
	public string[] DefeatedEnemies
	{
		get { return m_DefeatedEnemies; }
		set { m_DefeatedEnemies = value; }
	}
	public bool IsSandTime
	{
		get { return m_IsSandTime; }
		set { m_IsSandTime = value; }
	}
	public bool IsContinue
	{
		get { return m_IsContinue; }
		set { m_IsContinue = value; }
	}
	public bool IsDangerDirection
	{
		get { return m_IsDangerDirection; }
		set { m_IsDangerDirection = value; }
	}
	public ORDER_TYPE Order
	{
		get { return m_Order; }
		set { m_Order = value; }
	}
	public Drop[] DropItem
	{
		get { return m_DropItem; }
		set { m_DropItem = value; }
	}
	public BattleSkill BattleSkill
	{
		get { return m_BattleSkill; }
		set { m_BattleSkill = value; }
	}
	#endregion

	#region Get
	/// <summary>
	/// Writes code into the first null slot, so slots fill in order; once no slot is null, the code
	/// is ignored. For example, {"a", null, null} becomes {"a", "b", null} after AddEnemyCode("b").
	/// Throws if DefeatedEnemies was never assigned.
	/// </summary>
	public void AddEnemyCode(string code)
	{
		for(int i =0; i < m_DefeatedEnemies.Length; ++i)
		{
			if(m_DefeatedEnemies[i] == null)
			{
				m_DefeatedEnemies[i] = code;
				break;
			}
		}

	}

	/// <summary>
	/// Fills no[0..2] with DropType, DropStatusItem and DropGold of the first drop whose
	/// PlacementCode equals code. Later duplicates are ignored, and with no match no is left
	/// untouched, so the caller should preset it. no needs at least three elements.
	/// </summary>
	public void GetDropItem(string code, ref int[] no )
	{
		foreach( Drop drop in m_DropItem )
		{
			if( drop.PlacementCode == code )
			{
				no[0] = drop.DropType;
				no[1] = drop.DropStatusItem;
				no[2] = drop.DropGold;
				return;
			}
		}
		return;
	}
	/// <summary>
	/// Totals the chest counters; for example, 1 gold, 2 silver and 3 copper give 6. Each counter
	/// is a plain int, and nothing here clamps negatives.
	/// </summary>
	public int GetTreasureBox()
	{
		return m_GoldBoxCount + m_SilverBoxCount + m_CopperBoxCount;
	}
	#endregion

}
