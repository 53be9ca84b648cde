/*
 * Holds one quest master record and maps it to the SQLite table mst_quest through SQLiteTableUtil,
 * with one column per constructor argument and code as the primary key. Records are read back
 * either singly through FindByCode or all at once through FindAll. Both build instances with the
 * same column-to-argument order that ImportTable writes. WithPrefetch loads every row into the
 * shared static dictionary m_prefetch for the length of a callback, and while that dictionary is
 * set FindByCode answers from it instead of querying. The Find helpers below run hand-built SQL
 * against the same table to work out which sections, quests and sub-sections relate to a set of
 * opened quests, and the four linked short stories are looked up by code on first access and kept
 * on the instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MstQuest
{
	public static readonly string PluralName = "MstQuests";
	private string code;
	private string name;
	/// <summary>
	/// Read back through QuestType; Kind lists the named values 1, 2 and 3.
	/// </summary>
	private int quest_type;
	private string mode_name;
	private int mode_order;
	private string description;
	private int cost;
	private string base_stage_code;
	private string ui_short_story_code;
	private string battle_short_story_code;
	private int chapter;
	private int section;
	private int sub_section;
	private string chapter_name;
	private string section_name;
	private string sub_section_name;
	/// <summary>
	/// Written to SQLite as an integer through BoolToInt on import and read back with GetBoolean.
	/// </summary>
	private bool boss;
	/// <summary>
	/// A null or empty value makes Original true; the event-quest queries group quests that share a
	/// non-null value of this code.
	/// </summary>
	private string bind_quest_code;
	private string require_quest_code;
	private int time_limit;
	/// <summary>
	/// Expected to be 1 to 7, matching ClearCondition; any other value makes ClearConditionString
	/// log an error and return null.
	/// </summary>
	private int clear_condition_type;
	/// <summary>
	/// Kept as a double in memory but written to SQLite as an invariant-culture string on import.
	/// </summary>
	private double clear_condition_value;
	private int user_exp;
	private int unit_exp;
	private int gold;
	private int first_clear_crystal;
	private double sole_reward_rate;
	private int sole_reward_type;
	private int sole_reward_num;
	private string sole_reward_code;
	private string after_ui_short_story_code;
	private string after_battle_short_story_code;
	/// <summary>
	/// Caches for the four short-story properties; each stays null until its property finds a
	/// story, so a lookup that finds nothing is repeated on the next access.
	/// </summary>
	private MstShortStory m_uiShortStory;
	private MstShortStory m_battleShortStory;
	private MstShortStory m_AfteruiShortStory;
	private MstShortStory m_AfterbattleShortStory;
	/// <summary>
	/// Shared by every caller of the class; it is non-null only while WithPrefetch runs, and while
	/// non-null FindByCode reads only from it.
	/// </summary>
	private static Dictionary<string, MstQuest> m_prefetch;

	/// <summary>
	/// Argument order differs from field order (bind and require codes come early, cost late) and
	/// matches the column list in m_table, the object array in ImportTable and the readers in
	/// FindByCode and FindAll, so a new column must go in the same position in all of them.
	/// </summary>
	public MstQuest(string code, string name, int quest_type, string bind_quest_code, string require_quest_code, string mode_name, int mode_order, string base_stage_code, string ui_short_story_code, string battle_short_story_code, int chapter, int section, int sub_section, string chapter_name, string section_name, string sub_section_name, bool boss, string description, int time_limit, int clear_condition_type, double clear_condition_value, int user_exp, int unit_exp, int gold, int cost, int first_clear_crystal, double sole_reward_rate, int sole_reward_type, int sole_reward_num, string sole_reward_code, string af_ui_ss, string af_bt_ss)
	{
		this.code = code;
		this.name = name;
		this.quest_type = quest_type;
		this.bind_quest_code = bind_quest_code;
		this.require_quest_code = require_quest_code;
		this.mode_name = mode_name;
		this.mode_order = mode_order;
		this.base_stage_code = base_stage_code;
		this.ui_short_story_code = ui_short_story_code;
		this.battle_short_story_code = battle_short_story_code;
		this.chapter = chapter;
		this.section = section;
		this.sub_section = sub_section;
		this.chapter_name = chapter_name;
		this.section_name = section_name;
		this.sub_section_name = sub_section_name;
		this.boss = boss;
		this.description = description;
		this.time_limit = time_limit;
		this.clear_condition_type = clear_condition_type;
		this.clear_condition_value = clear_condition_value;
		this.user_exp = user_exp;
		this.unit_exp = unit_exp;
		this.gold = gold;
		this.cost = cost;
		this.first_clear_crystal = first_clear_crystal;
		this.sole_reward_rate = sole_reward_rate;
		this.sole_reward_type = sole_reward_type;
		this.sole_reward_num = sole_reward_num;
		this.sole_reward_code = sole_reward_code;
		// The last two arguments carry the after-story codes under shorter parameter names.
		this.after_ui_short_story_code = af_ui_ss;
		this.after_battle_short_story_code = af_bt_ss;
	}

	public string Code
	{
		get { return code; }
	}

	public string Name
	{
		get { return name; }
	}

	public int QuestType
	{
		get { return quest_type; }
	}

	public string BindQuestCode
	{
		get { return bind_quest_code; }
	}

	public string RequireQuestCode
	{
		get { return require_quest_code; }
	}

	public int TimeLimit
	{
		get { return time_limit; }
	}

	public string ModeName
	{
		get { return mode_name; }
	}

	public int ModeOrder
	{
		get { return mode_order; }
	}

	public int Chapter
	{
		get { return chapter; }
	}

	public int Section
	{
		get { return section; }
	}

	public int SubSection
	{
		get { return sub_section; }
	}

	public string ChapterName
	{
		get { return chapter_name; }
	}

	public string SectionName
	{
		get { return section_name; }
	}

	public string SubSectionName
	{
		get { return sub_section_name; }
	}

	public bool Boss
	{
		get { return boss; }
	}

	public string Description
	{
		get { return description; }
	}

	public int ClearConditionType
	{
		get { return clear_condition_type; }
	}

	/// <summary>
	/// Values of QuestType.
	/// </summary>
	public static class Kind {
		public const int ストーリー = 1;
		public const int ゲリラ = 2;
		public const int イベント = 3;
	}

	/// <summary>
	/// The numbers match the cases of ClearConditionString; clear_condition_type is a plain int, so
	/// comparing it with this enum needs a cast.
	/// </summary>
	public enum ClearCondition {
		DefeatAll = 1,
		DefeatFixed = 2,
		ReachPoint = 3,
		GimmickBroken = 4,
		GimmickStart = 5,
		ReachGoal = 6,
		TimeAttack = 7
	}

	public string ClearConditionString
	{
		get {
			// Maps codes 1 to 7 to fixed display text in the same order as ClearCondition; for
			// example 7, TimeAttack, returns the last string.
			switch( clear_condition_type ) {
			case 1: return "敵全滅";
			case 2: return "敵一定数撃破";
			case 3: return "目標地点到達";
			case 4: return "マップギミックを破壊";
			case 5: return "マップギミックを発動";
			case 6: return "ゴールまでたどり着け";
			case 7: return "制限時間内にゴールまでたどり着け";
			// Any other value, such as 0 or 8, logs an error and yields null, so callers that show
			// this text must handle null.
			default:
				Debug.LogError( "不明なクリア条件: " + clear_condition_type );
				return null;
			}
		}
	}

	public double ClearConditionValue
	{
		get { return clear_condition_value; }
	}

	public int UserExp
	{
		get { return user_exp; }
	}

	public int UnitExp
	{
		get { return unit_exp; }
	}

	public int Gold
	{
		get { return gold; }
	}

	public int Cost
	{
		get { return cost; }
	}

	public int FirstClearCrystal
	{
		get { return first_clear_crystal; }
	}

	public double SoleRewardRate
	{
		get { return sole_reward_rate; }
	}

	public int SoleRewardType
	{
		get { return sole_reward_type; }
	}
	
	public int SoleRewardNum {
		get { return sole_reward_num; }
	}
	
	public string SoleRewardCode
	{
		get { return sole_reward_code; }
	}

	public string BaseStageCode
	{
		get { return base_stage_code; }
	}

	public string UIShortStoryCode
	{
		get { return ui_short_story_code; }
	}

	public string BattleShortStoryCode
	{
		get { return battle_short_story_code; }
	}

	public string AfterUIShortStoryCode
	{
		get { return after_ui_short_story_code; }
	}

	public string AfterBattleShortStoryCode
	{
		get { return after_battle_short_story_code; }
	}

	public bool Original
	{
		// True when there is no bind code, whether it is stored as null or as an empty string.
		get { return bind_quest_code == null || bind_quest_code == String.Empty; }
	}

	public MstShortStory UiShortStory
	{
		get
		{
			// Only a found story is cached: when FindByCode returns null the field stays null and
			// the lookup runs again on the next read.
			if (m_uiShortStory == null) {
				m_uiShortStory = MstShortStory.FindByCode( ui_short_story_code );
			}
			return m_uiShortStory;
		}
	}

	public MstShortStory BattleShortStory
	{
		get
		{
			// Same lazy lookup as UiShortStory, keyed by battle_short_story_code.
			if (m_battleShortStory == null) {
				m_battleShortStory = MstShortStory.FindByCode( battle_short_story_code );
			}
			return m_battleShortStory;
		}
	}

	public MstShortStory AfterUiShortStory
	{
		get
		{
			// Same lazy lookup, keyed by after_ui_short_story_code.
			if (m_AfteruiShortStory == null) {
				m_AfteruiShortStory = MstShortStory.FindByCode( after_ui_short_story_code );
			}
			return m_AfteruiShortStory;
		}
	}

	public MstShortStory AfterBattleShortStory
	{
		get
		{
			// Same lazy lookup, keyed by after_battle_short_story_code.
			if (m_AfterbattleShortStory == null) {
				m_AfterbattleShortStory = MstShortStory.FindByCode( after_battle_short_story_code );
			}
			return m_AfterbattleShortStory;
		}
	}

	public override string ToString() {
		// Lists all 32 fields in field-declaration order rather than constructor order; the
		// placeholder indexes 0 to 31 and the argument list must be kept in step when a field is
		// added.
		return string.Format ("[MstQuest: code={0}, name={1}, quest_type={2}, mode_name={3}, mode_order={4}, description={5}, cost={6}, base_stage_code={7}, ui_short_story_code={8}, battle_short_story_code={9}, chapter={10}, section={11}, sub_section={12}, chapter_name={13}, section_name={14}, sub_section_name={15}, boss={16}, bind_quest_code={17}, require_quest_code={18}, time_limit={19}, clear_condition_type={20}, clear_condition_value={21}, user_exp={22}, unit_exp={23}, gold={24}, first_clear_crystal={25}, sole_reward_rate={26}, sole_reward_type={27}, sole_reward_num={28}, sole_reward_code={29}, after_ui_short_story_code={30}, after_battle_short_story_code={31}]", code, name, quest_type, mode_name, mode_order, description, cost, base_stage_code, ui_short_story_code, battle_short_story_code, chapter, section, sub_section, chapter_name, section_name, sub_section_name, boss, bind_quest_code, require_quest_code, time_limit, clear_condition_type, clear_condition_value, user_exp, unit_exp, gold, first_clear_crystal, sole_reward_rate, sole_reward_type, sole_reward_num, sole_reward_code, after_ui_short_story_code, after_battle_short_story_code);
	}
	
	////////////////////////////////////////////////////////////////
	// SQLite Table
	////////////////////////////////////////////////////////////////

	private static SQLiteTableUtil<MstQuest> m_table = new SQLiteTableUtil<MstQuest>( "mst_quest", new List<SQLiteTableUtil<MstQuest>.ColumnInfo>() {
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "code", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text, IsPrimaryKey = true },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "name", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "quest_type", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "bind_quest_code", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "require_quest_code", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "mode_name", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "mode_order", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "base_stage_code", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "ui_short_story_code", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "battle_short_story_code", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "chapter", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "section", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "sub_section", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "chapter_name", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "section_name", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "sub_section_name", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "boss", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "description", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "time_limit", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "clear_condition_type", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "clear_condition_value", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Double },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "user_exp", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "unit_exp", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "gold", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "cost", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "first_clear_crystal", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "sole_reward_rate", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Double },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "sole_reward_type", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "sole_reward_num", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Integer },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "sole_reward_code", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "after_ui_short_story_code", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text },
		new SQLiteTableUtil<MstQuest>.ColumnInfo() { Name = "after_battle_short_story_code", ColumnType = SQLiteTableUtil<MstQuest>.ColType.Text }
	}, null );

	/// <summary>
	/// Creates mst_quest from the column list in m_table: 32 columns, code as primary key, boss as
	/// Integer and the two rates as Double.
	/// </summary>
	public static void CreateTable()
	{
		m_table.CreateTable();
	}

	/// <summary>
	/// After a drop, FindByCode, FindAll and the query helpers all assume the table exists, so
	/// CreateTable and ImportTable have to run again before they are used.
	/// </summary>
	public static void DropTable()
	{
		m_table.DropTable();
	}

	/// <summary>
	/// The arrays carry no column names, so each value is paired with a column by its position, and
	/// the order below must match the column list in m_table exactly.
	/// </summary>
	public static void ImportTable( MstQuest[] masterData, Action<float> progressFunc )
	{
		// Boss becomes an integer through BoolToInt, and both doubles are formatted with the
		// invariant culture, so 1.5 is written as "1.5" rather than "1,5" on a device whose locale
		// uses a comma decimal separator.
		m_table.ImportTable( masterData, ( mst ) => {
			return new object[] {
				mst.Code,
				mst.Name,
				mst.QuestType,
				mst.BindQuestCode,
				mst.RequireQuestCode,
				mst.ModeName,
				mst.ModeOrder,
				mst.BaseStageCode,
				mst.UIShortStoryCode,
				mst.BattleShortStoryCode,
				mst.Chapter,
				mst.Section,
				mst.SubSection,
				mst.ChapterName,
				mst.SectionName,
				mst.SubSectionName,
				SQLiteTableUtil<MstQuest>.BoolToInt( mst.Boss ),
				mst.Description,
				mst.TimeLimit,
				mst.ClearConditionType,
				mst.ClearConditionValue.ToString(System.Globalization.CultureInfo.InvariantCulture),
				mst.UserExp,
				mst.UnitExp,
				mst.Gold,
				mst.Cost,
				mst.FirstClearCrystal,
				mst.SoleRewardRate.ToString(System.Globalization.CultureInfo.InvariantCulture),
				mst.SoleRewardType,
				mst.SoleRewardNum,
				mst.SoleRewardCode,
				mst.AfterUIShortStoryCode,
				mst.AfterBattleShortStoryCode,
			};
		}, progressFunc, false );
	}

	/// <summary>
	/// Answers from m_prefetch when WithPrefetch is active; otherwise it queries the table and
	/// returns the first row built by the lambda.
	/// </summary>
	public static MstQuest FindByCode( string code ) {
		// Start time for the elapsed seconds logged after a database lookup; the prefetch path
		// returns before any logging.
		var startTime = Time.realtimeSinceStartup;

		// The dictionary holds every row, so inside WithPrefetch a code that is missing has no
		// row, and null is returned without querying.
		if( m_prefetch != null ) {
			if( m_prefetch.ContainsKey( code ) ) {
				return m_prefetch[ code ];
			} else {
				return null;
			}
		}

		// The row lambda passes columns in constructor order and duplicates the one in FindAll, so
		// a change to one needs the same change in the other.
		var recs = m_table.FindByCode( code, ( qr ) => {
			var rec = new MstQuest(
				SQLiteTableUtil<MstQuest>.GetString( qr, "code" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "name" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "quest_type" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "bind_quest_code" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "require_quest_code" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "mode_name" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "mode_order" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "base_stage_code" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "ui_short_story_code" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "battle_short_story_code" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "chapter" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "section" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "sub_section" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "chapter_name" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "section_name" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "sub_section_name" ),
				SQLiteTableUtil<MstQuest>.GetBoolean( qr, "boss" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "description" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "time_limit" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "clear_condition_type" ),
				SQLiteTableUtil<MstQuest>.GetDouble( qr, "clear_condition_value" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "user_exp" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "unit_exp" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "gold" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "cost" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "first_clear_crystal" ),
				SQLiteTableUtil<MstQuest>.GetDouble( qr, "sole_reward_rate" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "sole_reward_type" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "sole_reward_num" ),
                SQLiteTableUtil<MstQuest>.GetString( qr, "sole_reward_code" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "after_ui_short_story_code" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "after_battle_short_story_code" )
			);
			return rec;
		} )[0];

		// Logged on every database lookup, with the time in seconds taken from
		// Time.realtimeSinceStartup.
		Debug.Log( "FindByCode code: {0}, time: {1}".FormatWith( code, Time.realtimeSinceStartup - startTime ) );
		
		return recs;
	}

	public static MstQuest[] FindAll()
	{
		// Builds one instance per row with the same column mapping as FindByCode; WithPrefetch
		// fills its dictionary from this result.
		return m_table.All( ( qr ) => {
			var rec = new MstQuest(
				SQLiteTableUtil<MstQuest>.GetString( qr, "code" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "name" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "quest_type" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "bind_quest_code" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "require_quest_code" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "mode_name" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "mode_order" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "base_stage_code" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "ui_short_story_code" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "battle_short_story_code" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "chapter" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "section" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "sub_section" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "chapter_name" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "section_name" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "sub_section_name" ),
				SQLiteTableUtil<MstQuest>.GetBoolean( qr, "boss" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "description" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "time_limit" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "clear_condition_type" ),
				SQLiteTableUtil<MstQuest>.GetDouble( qr, "clear_condition_value" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "user_exp" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "unit_exp" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "gold" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "cost" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "first_clear_crystal" ),
				SQLiteTableUtil<MstQuest>.GetDouble( qr, "sole_reward_rate" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "sole_reward_type" ),
				SQLiteTableUtil<MstQuest>.GetInteger( qr, "sole_reward_num" ),
                SQLiteTableUtil<MstQuest>.GetString( qr, "sole_reward_code" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "after_ui_short_story_code" ),
				SQLiteTableUtil<MstQuest>.GetString( qr, "after_battle_short_story_code" )
			);
			return rec;
		} );
	}

	// すべてのマスターデータをプリフェッチする。
	public static void WithPrefetch( Action procedure ) {
		// The dictionary is reused only when already set, which happens in a nested call; the
		// inner finally then nulls it for the outer caller too, so after a nested WithPrefetch
		// returns, the outer procedure falls back to database lookups.
		try {
			if( m_prefetch == null ) {
				m_prefetch = new Dictionary<string, MstQuest>();
			} else {
				m_prefetch.Clear();
			}
			// Add throws on a repeated code, which would skip procedure and reach the finally with
			// m_prefetch reset; the primary key on code keeps the rows unique.
			foreach( var rec in FindAll() ) {
				m_prefetch.Add( rec.Code, rec );
			}
			// procedure runs with the whole table in memory, and any exception it throws still
			// passes through the finally.
			procedure();
		} finally {
			// Setting the field back to null is what switches FindByCode back to querying the
			// database.
			m_prefetch = null;
		}
	}

	// 指定されたクエストコードのリストから、利用可能なセクションのリストを取得する
	public static QuestSection[] FindAvailableSections(string[] questCodes) {
		// Each code is quoted and inlined into the IN list, with a null becoming an empty quoted
		// string and single quotes doubled, so ["A1", "a'b"] becomes 'A1','a''b'; DISTINCT then
		// collapses quests that share a chapter and section into one QuestSection, ordered by
		// chapter, then section.
		var recs = SQLiteUtil.Find<QuestSection>(
			       @"
			        SELECT distinct
				    chapter,
				    chapter_name,
				    section,
				    section_name
				FROM  {0}
				WHERE code IN ({1})
				ORDER BY chapter, section
        			".FormatWith(m_table.TableName, questCodes.Convert((q) => "'{0}'".FormatWith((q ?? string.Empty).Replace("'", "''"))).Join(",")),
			null,
			( qr ) => {
				// Only the four selected columns are read here; reading another column would first
				// need it added to the SELECT list.
				return new QuestSection(
					SQLiteTableUtil<MstQuest>.GetInteger( qr, "chapter" ),
					SQLiteTableUtil<MstQuest>.GetString( qr, "chapter_name" ),
					SQLiteTableUtil<MstQuest>.GetInteger( qr, "section" ),
					SQLiteTableUtil<MstQuest>.GetString( qr, "section_name" ));
			} );
		return recs.ToArray();
	}

	// オープン済みのセクションに所属するクエストのうち、未開放のクエストを抽出する
	public static Quest[] FindUnavailableQuests(Quest[] openedQuests) {
		// For each opened section, collects the quests in that chapter and section whose codes are
		// not among the opened ones; the loop runs inside WithPrefetch, so any FindByCode call
		// made during it reads from memory instead of the database.
		var unavailableQuests = new List<Quest>();

		WithPrefetch( () => {
				foreach (var sectionQuests in openedQuests.SectionEnumerator()) {
					// The first quest of each group supplies chapter and section, so every group
					// from SectionEnumerator must be non-empty and all its quests must share both
					// values.
					var chapter = sectionQuests[0].mstQuest.Chapter;
					var section = sectionQuests[0].mstQuest.Section;
					// Only this section's opened codes are excluded; for example, with Q1 and Q2
					// opened in chapter 1 section 2, every other row of chapter 1 section 2 is
					// returned, sorted by sub_section.
					var codes = Array.ConvertAll( sectionQuests, (q) => q.MstQuestCode );
					// chapter and section are bound as ? parameters, while the code list is
					// inlined with the same quoting as FindAvailableSections.
					var recs = SQLiteUtil.Find<Quest>(
						   @"
						    SELECT *
						    FROM  {0}
						    WHERE
							chapter = ? AND
							section = ? AND
							code NOT IN ({1})
						    ORDER BY chapter, section, sub_section
        					".FormatWith(m_table.TableName, codes.Convert((q) => "'{0}'".FormatWith((q ?? string.Empty).Replace("'", "''"))).Join(",")),
						new object[] {
							chapter, section
						},
						( qr ) => {
							// Each resulting Quest carries only the code; the other three
							// arguments are the same fixed values for every row.
							return new Quest(
								SQLiteTableUtil<MstQuest>.GetString( qr, "code" ), 0, false, false
							);
						} );
					// A null result is skipped instead of being added.
					if (recs != null) {
    						unavailableQuests.AddRange(recs.ToArray());
					}
				}
			} );
		
		return unavailableQuests.ToArray();
	}

	// オープン済み期間限定クエストの中に
	// 開放条件を満たした、開放されていないクエストを抽出。
	// 指定クエストをオープンすることによって開放される条件
	// bind_quest_code を持つクエストを抽出する
	public static Quest[] FindUnavailableEventQuests(Quest[] openedQuests) {
		// Matches every row that shares a bind_quest_code with at least one opened quest and then
		// drops the opened ones: with A and B opened and both bound to X, an unopened C bound to X
		// is returned. Rows with a null bind code never match, because NULL IN (...) is not true
		// in SQL.
		var openedCodes = Array.ConvertAll( openedQuests, (q) => q.MstQuestCode );
		var recs = SQLiteUtil.Find<Quest>(
			       @"
			        SELECT
				  *
				FROM
				  mst_quest
				WHERE
				  bind_quest_code IN (
				    SELECT distinct
				      bind_quest_code
				    FROM
				      {0}
				    WHERE
				      code IN ({1})
				  ) AND
				  code NOT IN ({1})
        			".FormatWith(m_table.TableName, openedCodes.Convert((q) => "'{0}'".FormatWith((q ?? string.Empty).Replace("'", "''"))).Join(",")),
			null,
			( qr ) => {
				// As in FindUnavailableQuests, only the code is read from each row.
				return new Quest(
					SQLiteTableUtil<MstQuest>.GetString( qr, "code" ), 0, false, false
				);
			} );
		return recs.ToArray();
	}

	// 指定された期間限定クエストをすべて開放した場合、
	// 利用可能となるサブセクションのリストを取得する
	public static QuestSubSection[] FindAvailableEventSubSections(Quest[] openedQuests) {
		// Returns one QuestSubSection for each distinct pair of name and bind_quest_code among the
		// opened quests, so two opened quests with equal name and bind code collapse into one
		// entry; there is no ORDER BY, so the order of results is unspecified.
		var openedCodes = Array.ConvertAll( openedQuests, (q) => q.MstQuestCode );
		var recs = SQLiteUtil.Find<QuestSubSection>(
			       @"
			        SELECT DISTINCT
				    name,
				    bind_quest_code
				FROM
				    {0}
                                WHERE
				  code IN ({1})
        			".FormatWith(m_table.TableName, openedCodes.Convert((q) => "'{0}'".FormatWith((q ?? string.Empty).Replace("'", "''"))).Join(",")),
			null,
			( qr ) => {
				// Only name and bind_quest_code are selected, so they are the only columns that
				// can be read here.
				return new QuestSubSection(
					SQLiteTableUtil<MstQuest>.GetString( qr, "name" ),
					SQLiteTableUtil<MstQuest>.GetString( qr, "bind_quest_code" )
				);
			} );
		return recs.ToArray();
	}
}
