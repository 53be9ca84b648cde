/*
 * Reads and writes quest campaign rows in the mst_quest_campaign SQLite table and finds the
 * campaigns that apply at the current server time. A static SQLiteTableUtil descriptor, shared by
 * every static method, defines the columns. CreateTable builds the table, ImportTable fills it
 * from an array of objects, and the two lookups read rows back into new instances. FindByCode and
 * FindByCodes use the same filter on weekday, period and hour, taken from one ServerDate.Now
 * reading. They differ only in matching one quest code or a list of codes, and both sort results
 * by period_end_at.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// One campaign row. The fields are set once in the constructor and are exposed only through
/// getters, so an instance does not change after it is built.
/// </summary>
public class MstQuestCampaign
{
    /// <summary>
    /// Plural label kept as a static string next to the row type; nothing in this class reads it.
    /// </summary>
    public static readonly string PluralName = "MstQuestCampaigns";
    string mst_quest_code;
    string name;
    int quest_campaign_type;
    double campaign_value;
    int mst_quest_clear_reward_seq_id;
    /// <summary>
    /// Nullable because the lookups treat a null wday as a campaign that runs on every weekday.
    /// </summary>
    int? wday;
    string period_start_at;
    string period_end_at;
    /// <summary>
    /// The hour window is compared with the current server hour, as a whole number, in both
    /// lookups.
    /// </summary>
    int time_slot_start_hour;
    int time_slot_end_hour;

    /// <summary>
    /// Stores every argument as given, with no range checks or trimming.
    /// </summary>
    public MstQuestCampaign(string mst_quest_code, string name, int quest_campaign_type, double campaign_value, int mst_quest_clear_reward_seq_id, int wday, string period_start_at, string period_end_at, int time_slot_start_hour, int time_slot_end_hour)
    {
        this.mst_quest_code = mst_quest_code;
        this.name = name;
        this.quest_campaign_type = quest_campaign_type;
        this.campaign_value = campaign_value;
        this.mst_quest_clear_reward_seq_id = mst_quest_clear_reward_seq_id;
        this.wday = wday;
        this.period_start_at = period_start_at;
        this.period_end_at = period_end_at;
        this.time_slot_start_hour = time_slot_start_hour;
        this.time_slot_end_hour = time_slot_end_hour;
    }
    public string MstQuestCode { get { return mst_quest_code; } }
    public string Name { get { return name; } }
    public int QuestCampaignType { get { return quest_campaign_type; } }
    public double CampaignValue { get { return campaign_value; } }
    public int MstQuestClearRewardSeqId { get { return mst_quest_clear_reward_seq_id; } }
    public int? Wday { get { return wday; } }
    public string PeriodStartAt { get { return period_start_at; } }
    public string PeriodEndAt { get { return period_end_at; } }
    public int TimeSlotStartHour { get { return time_slot_start_hour; } }
    public int TimeSlotEndHour { get { return time_slot_end_hour; } }

    /// <summary>
    /// Lists every field in one line, in declaration order.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[MstQuestCampaign: mst_quest_code={0}, name={1}, quest_campaign_type={2}, campaign_value={3}, mst_quest_clear_reward_seq_id={4}, wday={5}, period_start_at={6}, period_end_at={7}, time_slot_start_hour={8}, time_slot_end_hour={9}]", mst_quest_code, name, quest_campaign_type, campaign_value, mst_quest_clear_reward_seq_id, wday, period_start_at, period_end_at, time_slot_start_hour, time_slot_end_hour);
    }

    public enum Type
    {
        ApDown = 1,
        QuestRewardRateUp = 2,
        GoldUp = 3,
        TreasureGoldDropRateUp = 4,
        TreasureSilverDropRateUp = 5,
        TreasureBronzeDropRateUp = 6,
        StatusItemDropRateUp = 7,
        GoldDropRateUp = 8,
        UserExpUp = 9,
        UnitExpUp = 10,
    }

    /// <summary>
    /// Shared descriptor for the mst_quest_campaign table. It declares an auto-increment integer id
    /// as primary key, followed by the ten data columns that match the fields. CreateTable,
    /// DropTable, ImportTable and the TableName used in both queries all go through this one
    /// instance.
    /// </summary>
    private static SQLiteTableUtil<MstQuestCampaign> m_table = new SQLiteTableUtil<MstQuestCampaign>(
        "mst_quest_campaign",
        new List<SQLiteTableUtil<MstQuestCampaign>.ColumnInfo>
        {
            new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo() { Name = "id", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Integer, IsPrimaryKey = true, IsAutoIncrement = true},
            new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo() { Name = "mst_quest_code", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Text},
            new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo() { Name = "name", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Text},
            new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo() { Name = "quest_campaign_type", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Integer},
            new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo() { Name = "campaign_value", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Double},
            new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo() { Name = "mst_quest_clear_reward_seq_id", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Integer},
            new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo() { Name = "wday", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Integer},
            new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo() { Name = "period_start_at", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Text},
            new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo() { Name = "period_end_at", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Text},
            new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo() { Name = "time_slot_start_hour", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Integer},
            new SQLiteTableUtil<MstQuestCampaign>.ColumnInfo() { Name = "time_slot_end_hour", ColumnType = SQLiteTableUtil<MstQuestCampaign>.ColType.Integer}
        }
    );

    /// <summary>
    /// Delegates to the shared descriptor and must run before ImportTable or either lookup can find
    /// rows.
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
    /// Turns each object into a row through the lambda, which gives values for the ten data columns
    /// in the order declared above and none for the auto-increment id. CampaignValue is written as
    /// invariant-culture text so the decimal point stays a dot on every device: 1.5 is stored as
    /// "1.5", never "1,5". progressFunc is passed straight to the descriptor's import.
    /// </summary>
    public static void ImportTable(MstQuestCampaign[] masterData, Action<float> progressFunc)
    {
        m_table.ImportTable(
            masterData,
            (mst) => new object[]
            {
                mst.MstQuestCode,
                mst.Name,
                mst.QuestCampaignType,
                mst.CampaignValue.ToString(System.Globalization.CultureInfo.InvariantCulture),
                mst.MstQuestClearRewardSeqId,
                mst.Wday,
                mst.PeriodStartAt,
                mst.PeriodEndAt,
                mst.TimeSlotStartHour,
                mst.TimeSlotEndHour
            },
            progressFunc
        );
    }
    /// <summary>
    /// Returns every campaign for one quest code that is active now, sorted with the soonest
    /// period_end_at first. It returns an empty array when nothing matches.
    /// </summary>
    public static MstQuestCampaign[] FindByCode(string code)
    {
        // Read once so that the weekday, the timestamp and the hour bound below all describe the
        // same instant.
        var current_time = ServerDate.Now;
        // The period check is half-open: start is included and end is excluded, compared as text
        // against the ISO 8601 string of the current time. The hour check matches in either of two
        // ways: both bounds equal the current hour, or the current hour lies in the half-open
        // range [start, end). At 14:00, a row with hours 10 and 18 matches through the range, a
        // row with 14 and 14 matches through equality, and a row with 8 and 14 fails both.
        var sql =
            string.Format(
            @"SELECT
				    *
				FROM
				    {0}
				WHERE
					mst_quest_code = ? AND
				    (wday is null OR wday = ?) AND
				    (period_start_at <= ? AND ? < period_end_at) AND
				    ((time_slot_start_hour = ? AND time_slot_end_hour = ?) OR
				      (time_slot_start_hour <= ? AND ? < time_slot_end_hour))
				ORDER BY
					period_end_at"
                , m_table.TableName
            )
            ;
        // The values follow the placeholders in order: the code, the weekday, the timestamp twice
        // for the two period comparisons, and the hour four times. (int)DayOfWeek counts Sunday as
        // 0 through Saturday as 6, so stored wday values must use that numbering. The lambda
        // rebuilds each row by column name, so the result does not depend on the column order of
        // SELECT *.
        return SQLiteUtil.Find(sql,
                               new object[]
                               {
                                 code,
                                 (int)current_time.DayOfWeek,
                                 current_time.ToISO8601(),
                                 current_time.ToISO8601(),
                                 current_time.Hour,
                                 current_time.Hour,
                                 current_time.Hour,
                                 current_time.Hour
                               },
                               (qr) => new MstQuestCampaign(
                                SQLiteTableUtil<MstQuestCampaign>.GetString(qr, "mst_quest_code"),
                                SQLiteTableUtil<MstQuestCampaign>.GetString(qr, "name"),
                                SQLiteTableUtil<MstQuestCampaign>.GetInteger(qr, "quest_campaign_type"),
                                SQLiteTableUtil<MstQuestCampaign>.GetDouble(qr, "campaign_value"),
                                SQLiteTableUtil<MstQuestCampaign>.GetInteger(qr, "mst_quest_clear_reward_seq_id"),
                                SQLiteTableUtil<MstQuestCampaign>.GetInteger(qr, "wday"),
                                SQLiteTableUtil<MstQuestCampaign>.GetString(qr, "period_start_at"),
                                SQLiteTableUtil<MstQuestCampaign>.GetString(qr, "period_end_at"),
                                SQLiteTableUtil<MstQuestCampaign>.GetInteger(qr, "time_slot_start_hour"),
                                SQLiteTableUtil<MstQuestCampaign>.GetInteger(qr, "time_slot_end_hour")
                               ))
                               .ToArray();
    }

    /// <summary>
    /// Same filter and ordering as FindByCode, but it accepts any of several quest codes in one
    /// query. Results for all codes come back in a single array sorted by period_end_at, not
    /// grouped by code.
    /// </summary>
    public static MstQuestCampaign[] FindByCodes(string[] questCodes)
    {
        // One reading of the clock, shared by every bound time value, just as in FindByCode.
        var current_time = ServerDate.Now;
        // Builds one "?" per quest code for the IN list. For three codes, the clause becomes IN
        // (?,?,?).
        var sql = string.Format(
        @"SELECT
				    *
				FROM
				    {0}
				WHERE
					mst_quest_code IN ({1}) AND
				    (wday is null OR wday = ?) AND
				    (period_start_at <= ? AND ? < period_end_at) AND
				    ((time_slot_start_hour = ? AND time_slot_end_hour = ?) OR
				      (time_slot_start_hour <= ? AND ? < time_slot_end_hour))
				ORDER BY
					period_end_at",
        m_table.TableName,
        "?".Repeat(questCodes.Length).Join(",")
        );
        // The quest codes must lead the parameter list because their IN placeholders come before
        // the wday placeholder in the SQL. The seven time values then follow in the same order as
        // in FindByCode.
        var param = questCodes.Merge<object>(new object[] {
                                                (int)current_time.DayOfWeek,
                                                current_time.ToISO8601(),
                                                current_time.ToISO8601(),
                                                current_time.Hour,
                                                current_time.Hour,
                                                current_time.Hour,
                                                current_time.Hour
                                             });

        // Maps each row back by column name with the same getters FindByCode uses, so a column
        // added to the table needs a change in both lambdas.
        return SQLiteUtil.Find(
                    sql,
                    param,
                    (qr) => new MstQuestCampaign(
                        SQLiteTableUtil<MstQuestCampaign>.GetString(qr, "mst_quest_code"),
                        SQLiteTableUtil<MstQuestCampaign>.GetString(qr, "name"),
                        SQLiteTableUtil<MstQuestCampaign>.GetInteger(qr, "quest_campaign_type"),
                        SQLiteTableUtil<MstQuestCampaign>.GetDouble(qr, "campaign_value"),
                        SQLiteTableUtil<MstQuestCampaign>.GetInteger(qr, "mst_quest_clear_reward_seq_id"),
                        SQLiteTableUtil<MstQuestCampaign>.GetInteger(qr, "wday"),
                        SQLiteTableUtil<MstQuestCampaign>.GetString(qr, "period_start_at"),
                        SQLiteTableUtil<MstQuestCampaign>.GetString(qr, "period_end_at"),
                        SQLiteTableUtil<MstQuestCampaign>.GetInteger(qr, "time_slot_start_hour"),
                        SQLiteTableUtil<MstQuestCampaign>.GetInteger(qr, "time_slot_end_hour")
                    ))
            .ToArray();
    }
}
