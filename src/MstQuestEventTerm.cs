/*
 * Stores when quests are open, in the mst_quest_event_terms SQLite table, and answers whether the
 * current server time falls within those terms. Each row pairs a quest code with an optional
 * weekday, a half-open date period and an hour window. All six columns form the primary key, so
 * one quest code can have several rows. Instance checks test a given DateTime against a single row
 * in memory. Two static properties query the table directly for the current moment: a term tied to
 * a weekday with a partial-day window, or a weekday-free term covering the whole day.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

public class MstQuestEventTerm
{
    public static readonly string PluralName = "MstQuestEventTerms";
    string mst_quest_code;
    int? wday;
    string period_start_at;
    string period_end_at;
    /// <summary>
    /// The -1 initializers are always replaced by the constructor's arguments, so IsWithinTimeSlot
    /// only treats a value as open when the stored number itself is negative.
    /// </summary>
    int time_slot_start_hour = -1;
    int time_slot_end_hour = -1;

    public MstQuestEventTerm(string mst_quest_code, int? wday, string period_start_at, string period_end_at, int time_slot_start_hour, int time_slot_end_hour)
    {
        this.mst_quest_code = mst_quest_code;
        this.wday = wday;
        this.period_start_at = period_start_at;
        this.period_end_at = period_end_at;
        this.time_slot_start_hour = time_slot_start_hour;
        this.time_slot_end_hour = time_slot_end_hour;
    }
    public string MstQuestCode { get { return mst_quest_code; } }
    public int? Wday { get { return wday; } }
    public string PeriodStartAt { get { return period_start_at; } }
    public string PeriodEndAt { get { return period_end_at; } }
    public int TimeSlotStartHour { get { return time_slot_start_hour; } }
    public int TimeSlotEndHour { get { return time_slot_end_hour; } }

    /// <summary>
    /// Half-open period test: true at exactly PeriodStartAt, false at exactly PeriodEndAt. It
    /// parses both strings with ToDateTime on every call.
    /// </summary>
    public bool IsWithin(DateTime target)
    {
        return PeriodStartAt.ToDateTime() <= target && target < PeriodEndAt.ToDateTime();
    }

    /// <summary>
    /// A negative start hour counts as 0 and a negative end hour as 24, so negative bounds leave
    /// that side open. With start -1 and end 5, hours 0 through 4 pass and hour 5 fails. Only the
    /// hour is compared: the period and weekday are not checked here.
    /// </summary>
    public bool IsWithinTimeSlot(DateTime target)
    {
        var startHour = TimeSlotStartHour >= 0 ? TimeSlotStartHour : 0;
        var endHour = TimeSlotEndHour >= 0 ? TimeSlotEndHour : 24;
        return startHour <= target.Hour && target.Hour < endHour;
    }

    public override string ToString()
    {
        return string.Format("[MstQuestEventTerm: quest_code={0}, wday={1}, period_start_at={2}, period_end_at={3}, time_slot_start_hour={4}, time_slot_end_hour={5}]", mst_quest_code, wday, period_start_at, period_end_at, time_slot_start_hour, time_slot_end_hour);
    }

    /// <summary>
    /// Every column is part of a composite primary key, so two rows may share a quest code if they
    /// differ in weekday, period or hour window.
    /// </summary>
    private static SQLiteTableUtil<MstQuestEventTerm> m_table = new SQLiteTableUtil<MstQuestEventTerm>(
        "mst_quest_event_terms",
        new List<SQLiteTableUtil<MstQuestEventTerm>.ColumnInfo>
        {
            new SQLiteTableUtil<MstQuestEventTerm>.ColumnInfo() { Name = "mst_quest_code", ColumnType = SQLiteTableUtil<MstQuestEventTerm>.ColType.Text, IsPrimaryKey = true},
            new SQLiteTableUtil<MstQuestEventTerm>.ColumnInfo() { Name = "wday", ColumnType = SQLiteTableUtil<MstQuestEventTerm>.ColType.Integer, IsPrimaryKey = true},
            new SQLiteTableUtil<MstQuestEventTerm>.ColumnInfo() { Name = "period_start_at", ColumnType = SQLiteTableUtil<MstQuestEventTerm>.ColType.Text, IsPrimaryKey = true},
            new SQLiteTableUtil<MstQuestEventTerm>.ColumnInfo() { Name = "period_end_at", ColumnType = SQLiteTableUtil<MstQuestEventTerm>.ColType.Text, IsPrimaryKey = true},
            new SQLiteTableUtil<MstQuestEventTerm>.ColumnInfo() { Name = "time_slot_start_hour", ColumnType = SQLiteTableUtil<MstQuestEventTerm>.ColType.Integer, IsPrimaryKey = true},
            new SQLiteTableUtil<MstQuestEventTerm>.ColumnInfo() { Name = "time_slot_end_hour", ColumnType = SQLiteTableUtil<MstQuestEventTerm>.ColType.Integer, IsPrimaryKey = true}
        }
    );

    /// <summary>
    /// Delegates to the shared descriptor; the table must exist before ImportTable or any lookup.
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
    /// Supplies the six column values in the order declared above. The weekday is passed as a
    /// nullable int.
    /// </summary>
    public static void ImportTable(MstQuestEventTerm[] masterData, Action<float> progressFunc)
    {
        m_table.ImportTable(
            masterData,
            (mst) => new object[]
            {
                mst.MstQuestCode,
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
    /// Looks rows up by the mst_quest_code column and returns only the first one. Because the
    /// primary key is composite, other terms for the same quest are dropped by this call.
    /// </summary>
    public static MstQuestEventTerm FindByCode(string code)
    {
        return m_table.FindByCode(code, "mst_quest_code",
                                 (qr) => new MstQuestEventTerm(
                                    SQLiteTableUtil<MstQuestEventTerm>.GetString(qr, "mst_quest_code"),
                                    SQLiteTableUtil<MstQuestEventTerm>.GetInteger(qr, "wday"),
                                    SQLiteTableUtil<MstQuestEventTerm>.GetString(qr, "period_start_at"),
                                    SQLiteTableUtil<MstQuestEventTerm>.GetString(qr, "period_end_at"),
                                    SQLiteTableUtil<MstQuestEventTerm>.GetInteger(qr, "time_slot_start_hour"),
                                    SQLiteTableUtil<MstQuestEventTerm>.GetInteger(qr, "time_slot_end_hour")
                                 )
                                 )[0];
    }
    /// <summary>
    /// True when any term for today's weekday covers the current time, has an hour window other
    /// than the full 0 to 24 day, and contains the current hour. The condition wday = ? is never
    /// true for rows with a null wday, so weekday-free terms are left out. At 21:00 on a matching
    /// weekday, a row with hours 20 and 22 counts, and a row with hours 0 and 24 does not.
    /// </summary>
    public static bool IsDuringGuerrilaQuest
    {
        get
        {
            var current_time = ServerDate.Now;
            var sql =
                string.Format(
                @"SELECT distinct
					    mst_quest_code
					FROM
					    mst_quest_event_terms
					WHERE
					    wday = ? AND
					    period_start_at <= ? AND ? < period_end_at AND
					    not (time_slot_start_hour = 0 and time_slot_end_hour = 24) AND
					    time_slot_start_hour <= ? AND ? < time_slot_end_hour"
                    , m_table.TableName);
            // Binds the weekday (Sunday as 0), then the timestamp twice for the period bounds,
            // then the hour twice for the window bounds, in placeholder order.
            var is_exists = SQLiteUtil.IsExists(sql,
                                   new object[]
                                   {
                                     (int)current_time.DayOfWeek,
                                     current_time.ToISO8601(), current_time.ToISO8601(),
                                     current_time.Hour, current_time.Hour
                                   }
            );
            return is_exists;
        }
    }

    /// <summary>
    /// True when any term with no weekday covers the current time and spans exactly hours 0 to 24.
    /// Because the hour window must equal 0 to 24 here, no row can satisfy both this query and
    /// IsDuringGuerrilaQuest.
    /// </summary>
    public static bool IsDuringEventQuest
    {
        get
        {
            var current_time = ServerDate.Now;
            var sql =
                string.Format(
                @"SELECT distinct
					    mst_quest_code
					FROM
					    mst_quest_event_terms
					WHERE
					    wday is null AND
					    period_start_at <= ? AND ? < period_end_at AND
					    time_slot_start_hour = 0 and time_slot_end_hour = 24"
                    , m_table.TableName);
            // Binds only the two timestamp values; this query has no weekday or hour placeholders.
            var is_exists = SQLiteUtil.IsExists(sql,
                                   new object[]
                                   {
                                     current_time.ToISO8601(), current_time.ToISO8601()
                                   }
            );
            return is_exists;
        }
    }
}
