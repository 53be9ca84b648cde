/*
 * Holds a quest record on the client: a master quest code with a clear count and fresh and opened
 * flags. MstQuest and MstQuestEventTerm are resolved by that code on first use and cached.
 * Availability and the remaining-time label depend on the quest kind: story quests never expire,
 * guerrilla quests depend on the event term, the weekday and the daily date-change offset, and
 * event quests depend on their term and time slot. CompareTo sets the order that the grouping
 * enumerators in QuestExtensions build on.
 */
using Belrador.System.Exception;

/// <summary>
/// クエスト
/// </summary>
public class Quest : System.IComparable<Quest>
{
    public Quest (string mst_quest_code,
                  int    cleared_times,
                  bool fresh,
                  bool is_opened)
    {
        this.mst_quest_code = mst_quest_code;
        this.cleared_times  = cleared_times;
        this.fresh = fresh;
        this.m_isOpened     = is_opened;
    }
    private string mst_quest_code;
    private int    cleared_times;
    private bool   fresh;
    private bool m_isOpened;

    private MstQuest          m_mstQuest;
    public MstQuest mstQuest
    {
        get
        {
            // Only a non-null lookup result is kept; a missing master entry is searched again on
            // each read.
            if (this.m_mstQuest!=null) {return this.m_mstQuest;}
            this.m_mstQuest = MstQuest.FindByCode(mst_quest_code);
            return this.m_mstQuest;
        }
    }

    private MstQuestEventTerm m_mstQuestTerm;
    public MstQuestEventTerm MstQuestEventTerm
    {
        get
        {
            if(m_mstQuestTerm==null)
            {
                m_mstQuestTerm = MstQuestEventTerm.FindByCode(mst_quest_code);
            }
            return m_mstQuestTerm;
        }
    }

    public string MstQuestCode
    {
        get {return this.mst_quest_code;}
    }

    public int ClearedTimes
    {
        get {return this.cleared_times;}
    }

    public bool Fresh
    {
        get {return this.fresh;}
    }

    /// <summary>
    /// Story quests get an empty label and unavailable quests a fixed ended label; otherwise the
    /// end time is chosen by kind and shown as a relative string after a fixed prefix. Any kind
    /// other than story, guerrilla or event throws ApplicationException.
    /// </summary>
    public string RemainTime
    {
        get
        {
            if (mstQuest.QuestType == MstQuest.Kind.ストーリー) return string.Empty;
            if (IsAvailable == false) return "終了しました";

            System.DateTime endAt;
            if (mstQuest.QuestType == MstQuest.Kind.ゲリラ)
            {
                var timeOfDay = ServerDate.Now.TimeOfDay;
                var offset = ClientInfo.DATE_CHANGE_OFFSET;

                // Guerrilla quests end at the next date change: with a DATE_CHANGE_OFFSET of
                // 04:00, at 02:30 the end is 04:00 today, and at 10:00 it is 04:00 tomorrow.
                if (new System.TimeSpan(0, 0, 0) <= timeOfDay && timeOfDay < ClientInfo.DATE_CHANGE_OFFSET)
                {
                    var date = ServerDate.Now;
                    endAt = new System.DateTime(date.Year, date.Month, date.Day, offset.Hours, offset.Minutes, offset.Seconds);
                }
                else
                {
                    var date = ServerDate.Now.AddDays(1);
                    endAt = new System.DateTime(date.Year, date.Month, date.Day, offset.Hours, offset.Minutes, offset.Seconds);
                }
            }
            else if (mstQuest.QuestType == MstQuest.Kind.イベント)
            {
                endAt = MstQuestEventTerm.PeriodEndAt.ToDateTime();
            }
            else
            {
                throw new System.ApplicationException("サポートしていないクエストタイプ: " + mstQuest.QuestType);
            }

            return "あと" + DateUtil.GetRelativeDateString(endAt, string.Empty, string.Empty);
        }
    }

    public bool IsOpened
    {
        get {return this.m_isOpened;}
        set
        {
            this.m_isOpened = value;
        }
    }

    /// <summary>
    /// True only for guerrilla-kind quests whose time slot is not the whole day from 0 to 24; an
    /// all-day guerrilla quest gives false here and sorts under key 3 in QuestTypeToSortOrder.
    /// </summary>
    public bool IsGuerrilla
    {
        get {return mstQuest.QuestType == MstQuest.Kind.ゲリラ 
                && !(MstQuestEventTerm.TimeSlotStartHour == 0 
                && MstQuestEventTerm.TimeSlotEndHour == 24);
        }
    }

    public bool IsAvailable
    {
        get
        {
            // ストーリにはわざわざ期限を設ける理由がないので永続させる。
            if (mstQuest.QuestType == MstQuest.Kind.ストーリー) return true;

            // Every non-story quest must be inside its event term before the kind-specific checks
            // below apply.
            if (!MstQuestEventTerm.IsWithin(ServerDate.Now)) return false;

            // ゲリラは曜日も条件に入る。
            if (mstQuest.QuestType == MstQuest.Kind.ゲリラ && MstQuestEventTerm.Wday != ServerDate.OffsetWday) return false;

            // イベントは時間帯も条件に入る。
            if (mstQuest.QuestType == MstQuest.Kind.イベント && !MstQuestEventTerm.IsWithinTimeSlot(ServerDate.Now)) return false;

            return true;
        }
    }

    public MstQuestCampaign[] GetCampaignes()
    {
        return MstQuestCampaign.FindByCode(MstQuestCode);
    }

    public override string ToString ()
    {
        return string.Format ("[Quest: mst_quest_code={0}, cleared_times={1}, m_mstQuest={2}, m_mstQuestTerm={3}]",
                              mst_quest_code,
                              cleared_times,
                              m_mstQuest,
                              m_mstQuestTerm);
    }

    public int CompareTo(Quest other)
    {
        // ストーリの新規追加は絶対あり得ないので、チャプターとセクションの逆順で並び替える。
        if (this.mstQuest.QuestType == MstQuest.Kind.ストーリー)
        {
            // Packs the position into one number, so chapter 2, section 3, subsection 1 gives
            // 20301. Comparing right to left puts higher numbers first, and ModeOrder then breaks
            // ties in ascending order.
            var left = (this.mstQuest.Chapter * 10000) + (this.mstQuest.Section * 100) + this.mstQuest.SubSection;
            var right = (other.mstQuest.Chapter * 10000) + (other.mstQuest.Section * 100) + other.mstQuest.SubSection;
            var c = right.CompareTo(left);
            if (c != 0) return c;

            return this.mstQuest.ModeOrder.CompareTo(other.mstQuest.ModeOrder);
        }

        // 種別の比較を行う。
        // ここで結果が出る場合は その他, イベント, ゲリラ の順になる。
        var result = QuestTypeToSortOrder(this).CompareTo(QuestTypeToSortOrder(other));
        if (result != 0) return result;
        
        // 終了日時昇順。（直前の QuestTypeToSortOrder で同じ結果になっていた時のみ見ているので
        // ソート区分が同じであることは保証されていることに注意。）
        var thisEndAt = this.MstQuestEventTerm.PeriodEndAt.ToDateTime().ToString("yyyyMMddHHmmss");
        var otherEndAt = other.MstQuestEventTerm.PeriodEndAt.ToDateTime().ToString("yyyyMMddHHmmss");
        var compareEndAt = thisEndAt.CompareTo(otherEndAt);
        if (compareEndAt != 0) return compareEndAt;

        // 終了日時も同じなら同じイベントの難易度違いなのでここで比較して返す。
        return this.mstQuest.ModeOrder.CompareTo(other.mstQuest.ModeOrder);
    }

    /// <summary>
    /// クエストのソートキーとして使う文字列を返す。
    /// </summary>
    /// <returns>ソートキー。</returns>
    /// <param name="q">クエスト。</param>
    static string QuestTypeToSortOrder(Quest q)
    {
        // Keys are 0 for story and any other kind, 1 for event, 2 for a guerrilla quest with a
        // limited time slot, and 3 for an all-day guerrilla quest; compared as single-digit
        // strings, they sort in numeric order.
        switch (q.mstQuest.QuestType)
        {
            case MstQuest.Kind.イベント: return "1";
            case MstQuest.Kind.ゲリラ:
                if (q.IsGuerrilla) return "2";
                return "3";
            default: return "0";
        }
    }
}
