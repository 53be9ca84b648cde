/*
 * Maps one table of character dialogue records, kept in SQLite, and picks lines for a given
 * situation. Each record carries a word type plus condition columns (login gap, time slot, mood,
 * touch part and temper band, battle trigger, curator result, special-day range, skill code).
 * Static helpers turn live values such as elapsed time, clock hour or a temper number into the
 * enum codes those columns hold. The Find methods then filter on the matching word type and those
 * codes. The static constructor builds the table description before any static member runs, and
 * CreateTable and ImportTable fill the table that the queries read.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class MstPrincessWord
{
	public static readonly string PluralName = "MstPrincessWords";

	/// <summary>
	/// Primary key of the row; the static constructor marks the code column as the table's primary
	/// key.
	/// </summary>
	private string code;
	/// <summary>
	/// Holds a WordTypeEnum value as an int; every typed Find method filters on it first.
	/// </summary>
	private int word_type;
	private int after_last_login;
	/// <summary>
	/// Holds a TimeSlotEnum value; Login and Feelings lines are matched against it.
	/// </summary>
	private int time_slot;
	private int feelings;
	private string mst_princess_code;
	private string special_day_start_at;
	private string special_day_end_at;
	/// <summary>
	/// Holds a TouchPartEnum value for Touch lines.
	/// </summary>
	private int touch_part;
	/// <summary>
	/// Despite the name, FindByTouchPartAndFeeling matches this column against a TouchFeelingEnum
	/// code (1 to 4), not a raw touch count.
	/// </summary>
	private int touch_count;
	private int battle_trigger;
	private int curator;
	private string mst_skill_code;

    /// <summary>
    /// Motion numbers of the SD model, in the order of MstPrincess.SDMotions.
    /// </summary>
    public enum MotionIndexEnum
    {
        /// <summary>
        /// Numbering starts at 1, so the last entry, SD_CRY_00, is 7.
        /// </summary>
        SD_IDLE_00 = 1,
        SD_WIN_00,
        SD_ANGER_00,
        SD_SAD_00,
        SD_FIND_00,
        SD_WALK_00,
        SD_CRY_00,
    }

    #region 振り返り設定
    /// <summary>
    /// 会話タイプ
    /// </summary>
    public enum WordTypeEnum {
        /// <summary>
        /// Each value is stored as an int in word_type, and every query method binds one of these
        /// as its first parameter.
        /// </summary>
        Login = 1,
        SpecialDay = 2,
        Feelings = 3,
        Dressup = 4,
        Touch = 5,
        Battle = 6,
        Bless = 7,
        Curator = 8,
    };
    #endregion

    #region 振り返り設定 : 最後のログイン
    // 2 hour
    static readonly int TWO_HOUR_IN_SEC = 2 * 60 * 60;
    // 6 hour
    static readonly int SIX_HOUR_IN_SEC = 6 * 60 * 60;
    // 2 day
    static readonly int TWO_DAY_IN_SEC = 2 * 60 * 60 * 24;
    // 4 day
    static readonly int FOUR_DAY_IN_SEC = 4 * 60 * 60 * 24;

    /// <summary>
    /// ログインのタイミングを列挙子
    /// </summary>
    public enum LastLoginEnum
    {
        Less2Hours = 1, // 2時間（含む）以内
        Less6Hours = 2, // 6時間（含む）以内
        Less48Hours = 3, // 48時間（含む）以内
        Less96Hours = 4, // 96時間（含む）以内
        More96Hours = 5 // 96時間より多く
    }
    /// <summary>
    /// Subtracts the last play time from the server clock and walks the thresholds from smallest to
    /// largest; each bound is inclusive. Example: a gap of 3 hours is 10800 s, above 7200 but
    /// within 21600, so Less6Hours is returned. A gap of exactly 48 hours still gives Less48Hours.
    /// A negative gap (last play after server now) passes the first test and gives Less2Hours.
    /// </summary>
    public static LastLoginEnum GetLoginEnum()
    {
        var diff = ServerDate.Now - ClientInfo.LastPlayAt.Value;

        if (diff.TotalSeconds <= TWO_HOUR_IN_SEC)
        {
            return LastLoginEnum.Less2Hours;
        }
        else if (diff.TotalSeconds <= SIX_HOUR_IN_SEC)
        {
            return LastLoginEnum.Less6Hours;
        }
        else if (diff.TotalSeconds <= TWO_DAY_IN_SEC)
        {
            return LastLoginEnum.Less48Hours;
        }
        else if (diff.TotalSeconds <= FOUR_DAY_IN_SEC)
        {
            return LastLoginEnum.Less96Hours;
        }
        return LastLoginEnum.More96Hours;
    }
    #endregion 振り返り設定 : 最後のログイン

    #region 振り返り設定 : タイムスロット
    /// <summary>
    /// タイムスロットを列挙子
    /// </summary>
    public enum TimeSlotEnum
    {
        Morning = 1,  // 朝パターン：4時以上10時未満
        Daytime = 2,  // 昼パターン：10時以上16時未満
        Night = 3,    // 夜パターン：16時以上22時未満
        Midnight = 4, // 深夜パターン上記以外
    }

	/// <summary>
	/// Uses the fractional hour of the server time, so 9:59 is 9.98 and counts as Morning, while
	/// 10:00 starts Daytime. Times from 22:00 up to 4:00 fall through all three ranges and return
	/// Midnight.
	/// </summary>
	public static TimeSlotEnum GetTimeSlot() {
        var hours = ServerDate.Now.TimeOfDay.TotalHours;

		// Logs the computed hour on every call.
		Debug.Log("hours: " + hours);
        if (4 <= hours && hours < 10)
            return TimeSlotEnum.Morning;
        else if (10 <= hours && hours < 16)
            return TimeSlotEnum.Daytime;
        else if (16 <= hours && hours < 22)
            return TimeSlotEnum.Night;

        return TimeSlotEnum.Midnight;
    }
    #endregion 振り返り設定 : タイムスロット

    #region 振り返り設定 : タッチ
    /// <summary>
    /// Stored as an int in touch_part and bound as such by FindByTouchPartAndFeeling.
    /// </summary>
    public enum TouchPartEnum
	{
    	Mouth = 1, // 口にタッチしたとき
    	Breast = 2, // 乳房にタッチしたとき
    	Etc = 3 // 上記以外にタッチしたとき
	}

	/// <summary>タッチ機嫌の列挙子</summary>
	public enum TouchFeelingEnum {
		/// <summary>
		/// The numbers in the names mark the top of each temper band that GetTemperRange assigns:
		/// 150 and up, 100 to 149, 50 to 99, below 50.
		/// </summary>
		Temper200 = 1,
		Temper149 = 2,
		Temper099 = 3,
		Temper049 = 4
	}

    /// <summary>
    /// タッチ後の機嫌（temper）の値から、タッチ感情に相当するEnumを返す
    /// </summary>
    /// <see cref="MstPrincessWord.TouchFeelingEnum"/>
    public static TouchFeelingEnum GetTemperRange(int count)
    {
        // 150値以上
        if (150 <= count)
        {
            // Any value of 150 or more lands here, however large.
            return TouchFeelingEnum.Temper200;
        }
        // 149 ~ 100値以上
        else if (100 <= count && count < 150)
        {
            // Example: a temper of 120 returns Temper149, code 2, which is then matched against
            // touch_count.
            return TouchFeelingEnum.Temper149;
        }
        // 99 ~ 50値以上
        else if (50 <= count && count < 100)
        {
            return TouchFeelingEnum.Temper099;
        }
        // 49値以下
        else
        {
            // Everything below 50 ends here, including zero and negative values.
            return TouchFeelingEnum.Temper049;
        }
    }

    #endregion 振り返り設定 : タッチ

    #region 振り返り設定 : 境界感情
    public enum FeelingsEnum {
    	Worse = 1, // 絶不調
    	Bad = 2,   // 点検中
    	Normal = 3, // 出撃準備
    	Good = 4, // 順調
    	Better = 5, // 絶好調
    	Best = 6 // vs課金
    }


	/// <summary>
	/// Buckets a signed mood difference into six bands, each with an inclusive lower bound and an
	/// exclusive upper bound. Example: 0 and -11 both give Good, -12 gives Normal, 28 gives Good,
	/// 29 gives Better and 67 gives Best. Values below -86 give Worse.
	/// </summary>
	public static FeelingsEnum GetFeelingByDiffValue(int diffValue) {
		if (67 <= diffValue) {
			return FeelingsEnum.Best;
		} else if (29 <= diffValue && diffValue < 67) {
			return FeelingsEnum.Better;
		} else if (-11 <= diffValue && diffValue < 29) {
			return FeelingsEnum.Good;
		} else if (-48 <= diffValue && diffValue < -11) {
			return FeelingsEnum.Normal;
		} else if (-86 <= diffValue && diffValue < -48) {
			return FeelingsEnum.Bad;
		} else if (diffValue < -86) {
			return FeelingsEnum.Worse;
		}

		throw new Belrador.System.Exception.ApplicationError("ご機嫌値の範囲が想定外:"+ diffValue);
	}

	#endregion 振り返り設定 : 境界感情

    #region 振り返り設定 : 戦闘開始の確認ダイアログ表示時のリアクション
    /// <summary>
    /// 暴走トリガーを列挙子
    /// </summary>
    public enum BattleTriggerEnum
    {
        /// <summary>
        /// Codes 1 to 4 are reactions around the battle start confirmation, and codes 5 to 8 are
        /// for the resume confirmation; FindByBattleTrigger binds the chosen code as an int.
        /// </summary>
        WaitConfirm = 1, // 暴走してきたとき
        WaitYes = 2, // 戦闘開始の確認ダイアログ表示時に「はい」を押したとき
        WaitYes2 =3, // 相談失敗
        WaitNo = 4, // 戦闘開始の確認ダイアログ表示時に「いいえ」を押したとき

        ContinueConfirm = 5, // 戦闘再開の確認ダイアログ表示時
        ContinueYes = 6,
        ContinueNo = 7, // 「戻る」を押したとき
        ContinueNo2 = 8, // 「あきらめる」を押したとき
    }
    #endregion 振り返り設定 : 戦闘開始の確認ダイアログ表示時のリアクション

    #region 振り返り設定 : 姫相談所
    /// <summary>
    /// 姫相談所を列挙子
    /// </summary>
    public enum CuratorEnum
    {
        /// <summary>
        /// Bound as an int against the curator column by FindByCurator.
        /// </summary>
        BeforeJudge = 1, // 相談失敗 オーバータイム前に「担当 姫」を見に行ったとき or オーバータイム超過したが、その前に「担当 姫」を見に行ったとき
        Success = 2, // 相談成功 オーバータイム超過後に「担当 姫」を見に行ったとき
        Failure = 3, // 相談失敗 オーバータイム超過後に「担当 姫」を見に行ったとき
    }

    #endregion 振り返り設定 : 姫相談所

    public string Code
	{
		get
		{
			return this.code;
		}
	}

	public int WordType
	{
		get
		{
			return this.word_type;
		}
	}

	public int AfterLastLogin
	{
		get
		{
			return this.after_last_login;
		}
	}

	public int TimeSlot
	{
		get
		{
			return this.time_slot;
		}
	}

	public int Feelings
	{
		get
		{
			return this.feelings;
		}
	}

	public string MstPrincessCode
	{
		get
		{
			return this.mst_princess_code;
		}
	}

	public string SpecialDayStartAt
	{
		get
		{
			return this.special_day_start_at;
		}
	}

	public string SpecialDayEndAt
	{
		get
		{
			return this.special_day_end_at;
		}
	}

    public int TouchPart
    {
        get
        {
            return this.touch_part;
        }
    }

    public int TouchCount
    {
        get 
        {
            return this.touch_count;
        }
    }

    public int BattleTrigger
    {
        get 
        {
            return this.battle_trigger;
        }
    }

    public int Curator
    {
        get
        {
            return this.curator;
        }
    }

    public string MstSkillCode
    {
        get
        {
            return this.mst_skill_code;
        }
    }

    /// <summary>
    /// Prints every column in table order, which helps when checking an import or a query result.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[MstPrincessWord: code={0}, word_type={1}, after_last_login={2}, time_slot={3}, feelings={4}, mst_princess_code={5}, special_day_start_at={6}, special_day_end_at={7}, touch_part={8}, touch_count={9}, battle_trigger={10}, curator={11}, mst_skill_code={12}]", code, word_type, after_last_login, time_slot, feelings, mst_princess_code, special_day_start_at, special_day_end_at, touch_part, touch_count, battle_trigger, curator, mst_skill_code);
    }


	#region for SQLite
	/// <summary>
	/// Created once by the static constructor and shared by all static methods; its TableName is
	/// pasted into each hand-written query.
	/// </summary>
	static SQLiteTableUtil<MstPrincessWord> m_table;
	
	/// <summary>
	/// Plain assignment with no checks; argument order matches the column list and the ImportTable
	/// array.
	/// </summary>
	public MstPrincessWord(
		string code
	,	int word_type
	,	int after_last_login
	,	int time_slot
	,	int feelings
	,	string mst_princess_code
	,	string special_day_start_at
	,	string special_day_end_at
	,	int touch_part
	,	int touch_count
	,	int battle_trigger
	,	int curator
	,	string mst_skill_code
		)
	{
		this.code = code;
		this.word_type = word_type;
		this.after_last_login = after_last_login;
		this.time_slot = time_slot;
		this.feelings = feelings;
		this.mst_princess_code = mst_princess_code;
		this.special_day_start_at = special_day_start_at;
		this.special_day_end_at = special_day_end_at;
        this.touch_part = touch_part;
        this.touch_count = touch_count;
        this.battle_trigger = battle_trigger;
        this.curator = curator;
        this.mst_skill_code = mst_skill_code;
	}
	
	/// <summary>
	/// The type initializer runs before the first static member is used, so m_table is ready before
	/// any Create, Import or Find call. Column order here must line up with the object array in
	/// ImportTable and with the constructor arguments. Only the code column is marked as primary
	/// key.
	/// </summary>
	static MstPrincessWord()
	{
		string table_name = "mst_princess_words";
		List<SQLiteTableUtil<MstPrincessWord>.ColumnInfo> column_info = new List<SQLiteTableUtil<MstPrincessWord>.ColumnInfo>();
		column_info.Add(new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="code", ColumnType = SQLiteTableUtil<MstPrincessWord>.ColType.Text, IsPrimaryKey = true});
		column_info.Add(new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="word_type", ColumnType = SQLiteTableUtil<MstPrincessWord>.ColType.Integer});
		column_info.Add(new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="after_last_login", ColumnType = SQLiteTableUtil<MstPrincessWord>.ColType.Integer});
		column_info.Add(new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="time_slot", ColumnType = SQLiteTableUtil<MstPrincessWord>.ColType.Integer});
		column_info.Add(new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="feelings", ColumnType = SQLiteTableUtil<MstPrincessWord>.ColType.Integer});
		column_info.Add(new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="mst_princess_code", ColumnType = SQLiteTableUtil<MstPrincessWord>.ColType.Text});
		column_info.Add(new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="special_day_start_at", ColumnType = SQLiteTableUtil<MstPrincessWord>.ColType.Text});
		column_info.Add(new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="special_day_end_at", ColumnType = SQLiteTableUtil<MstPrincessWord>.ColType.Text});
		column_info.Add(new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="touch_part", ColumnType = SQLiteTableUtil<MstPrincessWord>.ColType.Integer});
		column_info.Add(new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="touch_count", ColumnType = SQLiteTableUtil<MstPrincessWord>.ColType.Integer});
		column_info.Add(new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="battle_trigger", ColumnType = SQLiteTableUtil<MstPrincessWord>.ColType.Integer});
		column_info.Add(new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="curator", ColumnType = SQLiteTableUtil<MstPrincessWord>.ColType.Integer});
		column_info.Add(new SQLiteTableUtil<MstPrincessWord>.ColumnInfo{Name="mst_skill_code", ColumnType = SQLiteTableUtil<MstPrincessWord>.ColType.Text});
		m_table = new SQLiteTableUtil<MstPrincessWord>(table_name, column_info);
	}
	
	/// <summary>
	/// Creates the table from the column list; call it before ImportTable.
	/// </summary>
	public static void CreateTable()
	{
		m_table.CreateTable();
	}
	
	public static void DropTable()
	{
		m_table.DropTable();
	}
	
	/// <summary>
	/// Flattens each record into an object array in the same column order the static constructor
	/// declared, and forwards progressFunc unchanged to the table helper.
	/// </summary>
	public static void ImportTable(
		MstPrincessWord[] masterData, Action<float> progressFunc)
	{
		m_table.ImportTable(masterData, mst => new object[] {
			  mst.Code
			, mst.WordType
			, mst.AfterLastLogin
			, mst.TimeSlot
			, mst.Feelings
			, mst.MstPrincessCode
			, mst.SpecialDayStartAt
			, mst.SpecialDayEndAt
			, mst.TouchPart
			, mst.TouchCount
			, mst.BattleTrigger
			, mst.Curator
			, mst.MstSkillCode}, progressFunc);
	}
	
	/// <summary>
	/// 主キー検索
	/// </summary>
	/// <param name='code'> 主キー </param>
	public static MstPrincessWord FindByCode(string code)
	{
		// Looks the row up by primary key and returns element 0 of what the helper yields; the
		// lambda rebuilds a record from the row by column name.
		return m_table.FindByCode(code, (qr) =>
		{ return new MstPrincessWord(
				SQLiteTableUtil<MstPrincessWord>.GetString(qr, "code")
			,	SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "word_type")
			,	SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "after_last_login")
			,	SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "time_slot")
			,	SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "feelings")
			,	SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_princess_code")
			,	SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_start_at")
			,	SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_end_at")
			,	SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_part")
			,	SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_count")
			,	SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "battle_trigger")
			,	SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "curator")
			,	SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_skill_code")
			);
		})[0];
	}


	/// <summary>
	/// ログインの振り返りを取得
	/// </summary>
	/// <param name="lastLogin">最終ログインの経過時間を列挙子で</param>
	/// <param name="timeSlot">タイムスロットを列挙子で</param>
	public static MstPrincessWord[] FindByLastLoginAndTimeSlot(LastLoginEnum lastLogin, TimeSlotEnum timeSlot)
	{
		// Parameters are bound through ? placeholders; only the table name is spliced into the
		// text. Login lines need all three of word type, login gap and time slot to match.
		var query = string.Format("SELECT * FROM {0} WHERE word_type = ? AND after_last_login = ? AND time_slot = ?", m_table.TableName);
        // Enum arguments are cast to int because those columns store the numeric codes, so a
        // Less6Hours request in Daytime binds (1, 2, 2).
        return SQLiteUtil.Find(query, new object[] { (int)WordTypeEnum.Login, (int)lastLogin, (int)timeSlot }, (qr) =>
        {
            return new MstPrincessWord(
                    SQLiteTableUtil<MstPrincessWord>.GetString(qr, "code")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "word_type")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "after_last_login")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "time_slot")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "feelings")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_princess_code")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_start_at")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_end_at")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_part")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_count")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "battle_trigger")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "curator")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_skill_code")
                );
        }).ToArray();
	}

	/// <summary>
	/// タイムスロットの振り返りを取得
	/// </summary>
	/// <param name="feelings">機嫌を列挙子で</param>
	/// <param name="timeSlot">タイムスロットを列挙子で</param>
	public static MstPrincessWord[] FindByFeelingsAndTimeSlot(FeelingsEnum feelings, TimeSlotEnum timeSlot)
	{
		// Same shape as the login query, but it matches word type Feelings (3) on the feelings and
		// time_slot columns.
		var query = string.Format("SELECT * FROM {0} WHERE word_type = ? AND feelings = ? AND time_slot = ?", m_table.TableName);
		return SQLiteUtil.Find(query, new object[] {(int)WordTypeEnum.Feelings, (int)feelings, (int)timeSlot}, (qr) =>
		{
			return new MstPrincessWord(
					SQLiteTableUtil<MstPrincessWord>.GetString(qr, "code")
				, SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "word_type")
				, SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "after_last_login")
				, SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "time_slot")
				, SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "feelings")
				, SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_princess_code")
				, SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_start_at")
				, SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_end_at")
				, SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_part")
				, SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_count")
				, SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "battle_trigger")
				, SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "curator")
				, SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_skill_code")
				);
		}).ToArray();
	}

    /// <summary>
    /// タッチ後の振り返りを取得
    /// </summary>
    /// <param name="countEnum">部位を、姫にタッチした後の機嫌の値から算出して設定</param>
    /// <see cref="MstPrincessWord.TouchFeelingEnum"/>
    /// <see cref="MstPrincessWord.GetTemperRange"/>
	public static MstPrincessWord[] FindByTouchPartAndFeeling(TouchPartEnum part, TouchFeelingEnum countEnum)
	{
		// The countEnum code is compared with the touch_count column, so callers pass the band
		// from GetTemperRange rather than a raw count.
		var query = string.Format("SELECT * FROM {0} WHERE word_type = ? AND touch_part = ? AND touch_count = ?", m_table.TableName);
		return SQLiteUtil.Find(query, new object[] {(int)WordTypeEnum.Touch, (int)part, (int)countEnum}, (qr) =>
		{
			return new MstPrincessWord(
					SQLiteTableUtil<MstPrincessWord>.GetString(qr, "code")
				, SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "word_type")
				, SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "after_last_login")
				, SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "time_slot")
				, SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "feelings")
				, SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_princess_code")
				, SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_start_at")
				, SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_end_at")
				, SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_part")
				, SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_count")
				, SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "battle_trigger")
				, SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "curator")
				, SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_skill_code")
				);
		}).ToArray();
	}

    /// <summary>
    /// 姫相談所の振り返りを取得
    /// </summary>
    /// <param name="curator">オーバータイムかどうか</param>
    /// <see cref="MstPrincessWord.CuratorEnum.BeforeJudge"/>
    /// <see cref="MstPrincessWord.CuratorEnum.Success"/>
    /// <see cref="MstPrincessWord.CuratorEnum.Failure"/>
    public static MstPrincessWord[] FindByCurator(MstPrincessWord.CuratorEnum curator)
    {
        // Curator lines are chosen only by word type 8 and the CuratorEnum code.
        var query = string.Format("SELECT * FROM {0} WHERE word_type = ? AND curator = ?", m_table.TableName);
        return SQLiteUtil.Find(query, new object[] { (int)WordTypeEnum.Curator, (int)curator }, (qr) =>
        {
            return new MstPrincessWord(
                    SQLiteTableUtil<MstPrincessWord>.GetString(qr, "code")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "word_type")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "after_last_login")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "time_slot")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "feelings")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_princess_code")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_start_at")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_end_at")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_part")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_count")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "battle_trigger")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "curator")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_skill_code")
                );
        }).ToArray();
    }

    /// <summary>
    /// 戦闘開始の些細な操作で暴走に関する振り返りを取得
    /// </summary>
    /// <param name="trigger"></param>
    /// <see cref="MstPrincessWord.BattleTriggerEnum.WaitConfirm"/>
    /// <see cref="MstPrincessWord.BattleTriggerEnum.WaitYes"/>
    /// <see cref="MstPrincessWord.BattleTriggerEnum.WaitYes2"/>
    /// <see cref="MstPrincessWord.BattleTriggerEnum.WaitNo"/>
    /// <see cref="MstPrincessWord.BattleTriggerEnum.ContinueConfirm"/>
    /// <see cref="MstPrincessWord.BattleTriggerEnum.ContinueYes"/>
    /// <see cref="MstPrincessWord.BattleTriggerEnum.ContinueNo"/>
    /// <see cref="MstPrincessWord.BattleTriggerEnum.ContinueNo2"/>
    public static MstPrincessWord[] FindByBattleTrigger(MstPrincessWord.BattleTriggerEnum trigger)
    {
        // Battle lines are chosen only by word type 6 and the trigger code.
        var query = string.Format("SELECT * FROM {0} WHERE word_type = ? AND battle_trigger = ?", m_table.TableName);
        return SQLiteUtil.Find(query, new object[] { (int)WordTypeEnum.Battle, (int)trigger }, (qr) =>
        {
            return new MstPrincessWord(
                    SQLiteTableUtil<MstPrincessWord>.GetString(qr, "code")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "word_type")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "after_last_login")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "time_slot")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "feelings")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_princess_code")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_start_at")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_end_at")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_part")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_count")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "battle_trigger")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "curator")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_skill_code")
                );
        }).ToArray();
    }

    /// <summary>
    /// 特別な日の振り返りを日時と「担当 姫」で検索
    /// </summary>
    /// <param name="dateTime">特別な日時の開始・終了の範囲で</param>
    public static MstPrincessWord FindByDateTimeAndPrincessCode(DateTime dateTime, string princessCode)
    {
        // Filters by princess code and date window only, without a word_type condition. SQLite
        // datetime() normalises both the stored text and the bound value. The start is inclusive
        // and the end exclusive, so a moment equal to special_day_end_at no longer matches.
        var query = string.Format("select * from {0} \n\t\t\t\t\t\t\tWHERE mst_princess_code = ? \n\t\t\t\t\t\t\tAND datetime(special_day_start_at) <= datetime(?)\n\t\t\t\t\t\t\tAND datetime(?) < datetime(special_day_end_at)", m_table.TableName);
        // The same ISO 8601 string is bound twice because the query has two date placeholders
        // after the princess code.
        var worsds = SQLiteUtil.Find(query, new object[] { princessCode, DateUtil.ToISO8601(dateTime), DateUtil.ToISO8601(dateTime) },
            (qr) =>
            {
                return new MstPrincessWord(
                        SQLiteTableUtil<MstPrincessWord>.GetString(qr, "code")
                    , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "word_type")
                    , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "after_last_login")
                    , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "time_slot")
                    , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "feelings")
                    , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_princess_code")
                    , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_start_at")
                    , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_end_at")
                    , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_part")
                    , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_count")
                    , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "battle_trigger")
                    , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "curator")
                    , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_skill_code")
                    );
            });
        // Returns null when nothing matches, otherwise the first row; with no ORDER BY, which row
        // comes first is up to SQLite.
        return (worsds.ToArray().Length == 0) ? null : worsds.ToArray()[0];
    }

    /// <summary>
    /// お出かけの振り返りを取得
    /// </summary>
    /// <param name="feeling">機嫌</param>
    /// <see cref="MstPrincessWord.FeelingsEnum.Worse"/>
    /// <see cref="MstPrincessWord.FeelingsEnum.Bad"/>
    /// <see cref="MstPrincessWord.FeelingsEnum.Normal"/>
    /// <see cref="MstPrincessWord.FeelingsEnum.Good"/>
    /// <see cref="MstPrincessWord.FeelingsEnum.Better"/>
    /// <see cref="MstPrincessWord.FeelingsEnum.Best"/>
    public static MstPrincessWord[] FindByDressupFeeling(FeelingsEnum feeling)
    {
        // Dressup lines reuse the feelings column but filter on word type 4, so they never overlap
        // with the Feelings lines of FindByFeelingsAndTimeSlot.
        var query = string.Format("SELECT * FROM {0} WHERE word_type = ? AND feelings = ?", m_table.TableName);
        return SQLiteUtil.Find(query, new object[] { (int)WordTypeEnum.Dressup, (int)feeling }, (qr) =>
        {
            return new MstPrincessWord(
                    SQLiteTableUtil<MstPrincessWord>.GetString(qr, "code")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "word_type")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "after_last_login")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "time_slot")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "feelings")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_princess_code")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_start_at")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_end_at")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_part")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_count")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "battle_trigger")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "curator")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_skill_code")
                );
        }).ToArray();
    }

    /// <summary>
    /// 祝福の振り返りを探す
    /// </summary>
    /// <param name="code">祝福の女神を念頭に置いているため、mst_skill_codeで</param>
    public static MstPrincessWord[] FindByBlessCode(string code)
    {
        // Bless lines are keyed by mst_skill_code rather than by princess code, with word type 7.
        var query = string.Format("SELECT * FROM {0} WHERE word_type = ? AND mst_skill_code = ?", m_table.TableName);
        return SQLiteUtil.Find(query, new object[] { (int)WordTypeEnum.Bless, code }, (qr) =>
        {
            return new MstPrincessWord(
                    SQLiteTableUtil<MstPrincessWord>.GetString(qr, "code")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "word_type")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "after_last_login")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "time_slot")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "feelings")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_princess_code")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_start_at")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "special_day_end_at")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_part")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "touch_count")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "battle_trigger")
                , SQLiteTableUtil<MstPrincessWord>.GetInteger(qr, "curator")
                , SQLiteTableUtil<MstPrincessWord>.GetString(qr, "mst_skill_code")
                );
        }).ToArray();
    }
    #endregion
}
