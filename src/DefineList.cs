/// <summary>
/// 各種定義一覧です
/// </summary>
internal struct DefineList
{
	/// <summary>
	/// Entries take implicit values from 0, so Attack is 0 and MAX is 9, the count of the entries
	/// before it; inserting an entry renumbers every later one.
	/// </summary>
	public enum ACTION_TYPE
	{
		Attack,
		Defense,
		StatusUp,
		StatusDown,
		GoodState,
		BadState,
		Heal,
		Medical,
		All,
		MAX
	}

	/// <summary>
	/// NOT is 0 and FALL_ATTACK is 10, which leaves MAX at 11.
	/// </summary>
	public enum AI_ATTACK_LIST
	{
		NOT,
		ATTACK,
		EVASION,
		GARD,
		COMBO25,
		COMBO50,
		COMBO75,
		COMBO,
		ATTACK2,
		RUN_ATTACK,
		FALL_ATTACK,
		MAX
	}

	public enum AI_DEFENSE_LIST
	{
		NOT,
		HP_DOWN,
		INFERIORITY,
		DYING,
		MAX
	}

	public enum AI_EVASION_LIST
	{
		NOT,
		HP_DOWN,
		INFERIORITY,
		DYING,
		COUNTER,
		MAX
	}

	public enum AI_HEAL_LIST
	{
		NOT,
		HP_DOWN,
		INFERIORITY,
		DYING,
		MAX
	}

	public enum AI_HELP_LIST
	{
		NOT,
		HP_DOWN,
		INFERIORITY,
		DYING,
		MAX
	}

	public enum AI_NOMAL_LIST
	{
		NOT,
		STRAIGHT,
		ZIGZAG,
		RANDOM,
		MAX
	}

	public enum AI_PATTEN_LIST
	{
		NOMAL,
		SEACH,
		ATTACK,
		HELP,
		DEFENSE,
		EVASION,
		HEAL,
		SPSKILL,
		MAX
	}

	public enum AI_SEACH_LIST
	{
		NOT,
		WALK,
		RUN,
		EVASION,
		ATTACK,
		ATTACK2,
		RUN_ATTACK,
		MAX
	}

	public enum AI_SPSKILL_LIST
	{
		NOT,
		HP_DOWN_25,
		INFERIORITY,
		DYING,
		HP_DOWM_RANDOM_25,
		HP_DOWM_RANDOM_20,
		TIME_30,
		TIME_15,
		MAX
	}

	/// <summary>
	/// None is 0 and Delay is 11, so MAX is 12; these values match the first twelve entries of
	/// SUPPORT_LIST.
	/// </summary>
	public enum BAD_STATE_LIST
	{
		None,
		Poison,
		Stun,
		Paralysis,
		Sleep,
		Stop,
		Freez,
		Carnival,
		Float,
		KnockOut,
		Hate,
		Delay,
		MAX
	}

	public enum CONDITION_COMP_LIST
	{
		None,
		NotMore,
		AndOver,
		Under,
		Over,
		Equals,
		NotEquals,
		MAX
	}

	public enum CONDITION_WHO_LIST
	{
		None,
		Self,
		Enemy,
		Party,
		MAX
	}

	/// <summary>
	/// NON is 0 and FIRE through DARK are 1 to 5, in the same order as Fire through Dark in
	/// PARAMETER_LIST, which sit at 18 to 22.
	/// </summary>
	public enum ELEMENT_LIST
	{
		NON,
		FIRE,
		WATER,
		THUNDER,
		LIGHT,
		DARK,
		MAX
	}

	/// <summary>
	/// Numbering starts at 1, so 0 has no name and MAX, at 11, is one more than the ten named
	/// kinds.
	/// </summary>
	public enum ENEMY_KIND_LIST
	{
		Slime = 1,
		Undead,
		DemiHuman,
		Beast,
		Dragon,
		MagicWeapon,
		Elemental,
		Human,
		Weapon,
		Plant,
		MAX
	}

	/// <summary>
	/// This enum also starts at 1, so Rabits is 16 and MAX is 17.
	/// </summary>
	public enum ENEMY_RACE_LIST
	{
		Bucket = 1,
		Frill,
		Harpy,
		Kobold,
		Skeleton,
		Wolf,
		Dragon,
		Elemental,
		Golem,
		Human,
		Trap,
		Mushroom,
		Ghost,
		Slimecat,
		Lappy,
		Rabits,
		MAX
	}

	public enum ENTRY_SKILL_LIST
	{
		ATTACK,
		COMBO_ATTACK,
		RUN_ATTACK,
		GARD,
		HEAL,
		SPECIAL,
		LEADER,
		MAX
	}

	/// <summary>
	/// None is 0 and Regen through Blood are 1 to 13; SUPPORT_LIST holds the same names at these
	/// values plus 100.
	/// </summary>
	public enum GOOD_STATE_LIST
	{
		None,
		Regen,
		Ries,
		Gain,
		Berserk,
		Holy,
		Happiness,
		Revenge,
		Aegis,
		Cover,
		Pierce,
		Revival,
		Fall,
		Blood,
		MAX
	}

	/// <summary>
	/// Starts at 1, so FIGHTER is 1, MARSHALLARTIST is 6 and MAX is 7.
	/// </summary>
	public enum JOB_LIST
	{
		FIGHTER = 1,
		KNIGHT,
		CLERIC,
		MAGICIAN,
		ARCHER,
		MARSHALLARTIST,
		MAX
	}

	public enum PARAMETER_LIST
	{
		None,
		Attack,
		Defense,
		HitPoint,
		SpGauge,
		MoveSpeed,
		ActionSpeed,
		Flip,
		FlipDirecttion,
		Float,
		Heal,
		Critical,
		CriticalDamage,
		SpGaugeCharge,
		SpGaugeAutoCharge,
		SpDamage,
		Damage,
		DamageCut,
		Fire,
		Water,
		Thunder,
		Light,
		Dark,
		ElementAll,
		Resistance,
		Size,
		Piece,
		RevengeDamage,
		Attack_Add,
		PoizonDamage,
		RegenHeal,
		HolyHeal,
		HappinessHeal,
		RiesAbso,
		GainAbso,
		Gold,
		ClearGold,
		ItemDrop,
		Time,
		GimmckDamage,
		GimmckTime,
		BlessGauge,
		BlessGaugeCharge,
		BlessGaugeAutoCharge,
		MAX
	}

	public enum PARAMETER_PATTEN_LIST
	{
		Add,
		Percent,
		Normal,
		MAX
	}

	public enum PUSH_LIST
	{
		None,
		Push,
		Pull,
		Up,
		Down,
		Top,
		Bottom,
		MAX
	}

	public enum QUEST_TYPE_LIST
	{
		NOT,
		RUMOR,
		DAILY,
		EVENT,
		MAX
	}

	/// <summary>
	/// Starts at 1, so NORMAL is 1, LEGEND is 7 and MAX is 8.
	/// </summary>
	public enum RARE_LIST
	{
		NORMAL = 1,
		RARE,
		HIGHT_RARE,
		SUPER_RARE,
		SPECIAL_SUPER_RARE,
		ULTRA_RATE,
		LEGEND,
		MAX
	}

	public enum SUPPORT_LIST
	{
		None,
		Poison,
		Stun,
		Paralysis,
		Sleep,
		Stop,
		Freez,
		Carnival,
		Float,
		KnockOut,
		Hate,
		Delay,
		/// <summary>
		/// Pinning BadMax to 100 makes Regen 101 and Blood 113, which keeps good states apart from
		/// bad states 0 to 11; MAX ends at 114.
		/// </summary>
		BadMax = 100,
		Regen,
		Ries,
		Gain,
		Berserk,
		Holy,
		Happiness,
		Revenge,
		Aegis,
		Cover,
		Pierce,
		Revival,
		Fall,
		Blood,
		MAX
	}

	public enum TARGET_LIST
	{
		Self,
		Enemy,
		PartyErea,
		EnemyErea,
		PartyAll,
		EnemyAll,
		TargetEnemyErea,
		NotSelfPartyErea,
		All,
		AllErea,
		MAX
	}
}
