/*
 * Holds the player's profile as private fields with read-only properties; only PushRequire and
 * Princess can be set here. Level values are not stored but worked out on each read by a LevelCalc
 * built from the "user" growth code and the current exp. UpdateInfo replaces an old User with a
 * newly fetched one and carries the princess across. TodaysLoginBonusReceived is static and reads
 * only ClientInfo and ServerDate, not the instance.
 */
using System;

/// <summary>
/// ユーザー情報
/// </summary>
public class User
{
	/// <summary>
	/// ユーザーの成長テーブル (mst_growth_details.mst_growth_code)
	/// </summary>
	private const string GROWTH_CODE = "user";

	private string name;
	private string comment;
	private string knights_id;
	private int lv;
	private int exp;
	private int gold;
	private int crystal;
	private int stamina;
	private int max_stamina;
	private string stamina_recovered_at;
	private int friend_point;
	private int present_box_count;
	private int max_units;
	private int max_weapons;
	private int max_friends;
	private int deck_cost;
	private int reinforcement_unit_id;
	private bool push_require;
	/// <summary>
	/// 今日の無料分をもう引いたガチャのコード
	/// </summary>
	private string[] gacha_free_once_day = new string[0];

	private Princess m_princess;

	public string Name { get { return this.name; } }
	public string Comment { get { return this.comment; } }
	public string KnightsId { get { return this.knights_id; } }
	public int Lv { get { return this.lv; } }
	/// <summary>
	/// Builds a fresh LevelCalc on every read, so the maximum always follows the current exp.
	/// </summary>
	public int LvMax { get { return GetLevelCalc().GrowthTableMax; } }
	public int Gold { get { return this.gold; } }
	public int Crystal { get { return this.crystal; } }
	public int Stamina { get { return this.stamina; } }
	public int MaxStamina { get { return this.max_stamina; } }
	/// <summary>
	/// The raw time string is what is stored; it is converted again on every read.
	/// </summary>
	public DateTime NextRecoverTime { get { return this.stamina_recovered_at.ToDateTime(); } }
	public int FriendPoint { get { return this.friend_point; } }
	public int PresentBoxCount { get { return this.present_box_count; } }
	public int MaxUnits { get { return this.max_units; } }
	public int MaxWeapons { get { return this.max_weapons; } }
	public int MaxFriends { get { return this.max_friends; } }
	public int DeckCost { get { return this.deck_cost; } }
	public int ReinforcementUnitId { get { return this.reinforcement_unit_id; } }

	public bool PushRequire
	{
		get { return this.push_require; }
		set { this.push_require = value; }
	}

	/// <summary>
	/// ユーザー情報には含まれず、PrincessesLord などの結果を入れる
	/// </summary>
	public Princess Princess
	{
		get { return this.m_princess; }
		set { this.m_princess = value; }
	}

	public LevelCalc GetLevelCalc()
	{
		return new LevelCalc(GROWTH_CODE, exp);
	}

	/// <summary>
	/// 1日1回無料のガチャをもう引いたか
	/// </summary>
	public bool GetGachaFreeOnceDay(string mstGachaCode)
	{
		// With the default empty array, IndexOf gives -1, so no gacha counts as drawn until the
		// field is filled.
		return Array.IndexOf(gacha_free_once_day, mstGachaCode) >= 0;
	}

	/// <summary>
	/// 新しく取得したユーザー情報を返す。姫は取得し直すまで前のものを引き継ぐ。
	/// </summary>
	public static User UpdateInfo(User current, User fresh)
	{
		// A null current (the first fetch) returns fresh unchanged. fresh must not be null. A
		// princess already in fresh wins over the old one.
		if (current != null && fresh.m_princess == null)
		{
			fresh.m_princess = current.m_princess;
		}
		return fresh;
	}

	/// <summary>
	/// 今日(日付の変わり目は ClientInfo.DATE_CHANGE_OFFSET)のログインボーナスを受け取ったか
	/// </summary>
	public static bool TodaysLoginBonusReceived
	{
		get
		{
			// Day boundary shifted by the offset. With an offset of 4 hours, at 02:00 on day 10
			// this gives 22:00 on day 9, then 00:00 on day 9, then 04:00 on day 9.
			var today = (ServerDate.Now - ClientInfo.DATE_CHANGE_OFFSET).Date + ClientInfo.DATE_CHANGE_OFFSET;
			// So a bonus received at 05:00 on day 9 still counts. A receipt exactly at the
			// boundary also counts, because of >=.
			return ClientInfo.LoginBonusReceivedAt.Value >= today;
		}
	}

	public override string ToString()
	{
		return string.Format("[User: name={0}, lv={1}, exp={2}, gold={3}, crystal={4}, stamina={5}/{6}, friend_point={7}, max_units={8}, max_weapons={9}, max_friends={10}, deck_cost={11}]", name, lv, exp, gold, crystal, stamina, max_stamina, friend_point, max_units, max_weapons, max_friends, deck_cost);
	}
}
