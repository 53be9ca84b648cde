/*
 * Extension helpers over Quest arrays. Some filter by master data: original flag, subsection,
 * chapter and section, or bind code. Others test the clear count and the fresh and opened flags.
 * Two enumerators sort a copy with Quest.CompareTo and yield consecutive runs of quests that share
 * a chapter and section, or a chapter, section and subsection. QuestSection builds its subsections
 * with FindChapterSection and SubSectionEnumerator.
 */
using System.Collections.Generic;
using UnityEngine;

internal static class QuestExtensions
{
    public static Quest[] Originals(this Quest[] quests)
    {
        return System.Array.FindAll(quests, (Quest q) => q.mstQuest.Original);
    }

    /// <summary>
    /// 指定したサブセクションに所属するクエストを返す。
    /// </summary>
    /// <returns>所属するクエスト。</returns>
    /// <param name="quests">クエスト。</param>
    /// <param name="subSectionIndex">サブセクションのインデックス。</param>
    public static Quest[] FindSubSection(this Quest[] quests, int subSectionIndex)
    {
        return System.Array.FindAll(quests, (Quest q) => q.mstQuest.SubSection == subSectionIndex);
    }

    /// <summary>
    /// 指定したチャプター/セクションに所属するクエストを返す。
    /// </summary>
    public static Quest[] FindChapterSection(this Quest[] quests, int chapterIndex, int sectionIndex)
    {
        return System.Array.FindAll(quests, q => (q.mstQuest.Chapter == chapterIndex) && (q.mstQuest.Section == sectionIndex));
    }

    public static Quest[] FindBindings(this Quest[] quests, string bindCode)
    {
        return System.Array.FindAll(quests, (Quest q) => q.mstQuest.BindQuestCode == bindCode);
    }

    public static bool HasNewQuest(this Quest[] quests)
    {
        return System.Array.Exists(quests, (Quest q) => q.Fresh);
    }

    public static bool HasClearedQuest(this Quest[] quests)
    {
        return System.Array.Exists(quests, (Quest q) => 0 < q.ClearedTimes);
    }

    /// <summary>
    /// 開放されたクエストが存在するかを返す。
    /// サーバー側で制御されるので、その開放条件を満たしているかはここでは確認しない。(Quest.IsOpened を参照すべし)
    /// </summary>
    /// <returns>存在していたら真。</returns>
    /// <param name="quests">クエスト。</param>
    public static bool HasOpened(this Quest[] quests)
    {
        return System.Array.Exists(quests, q => q.IsOpened);
    }

    public static bool IsCompleted(this Quest[] quests)
    {
        // TrueForAll returns true for an empty array, so an empty set of quests counts as
        // completed.
        return System.Array.TrueForAll(quests, (Quest q) => 0 < q.ClearedTimes);
    }

    /// <summary>
    /// セクション単位で並べたクエストを返す。
    /// </summary>
    /// <returns>セクション単位で並んでいるクエスト群。</returns>
    public static IEnumerable<Quest[]> SectionEnumerator(this Quest[] quests)
    {
        // Sorts a copy, so the caller's array keeps its order. Groups are runs of equal chapter
        // and section in sorted order. Because this is an iterator, nothing here runs, including
        // the length check, until the first MoveNext.
        var sortedList = new Quest[quests.Length];
        System.Array.Copy(quests, sortedList, quests.Length);
        var start = UnityEngine.Time.realtimeSinceStartup;
        System.Array.Sort(sortedList);
        Debug.Log("Sort time: {0}".FormatWith(UnityEngine.Time.realtimeSinceStartup - start));
        // Copy and Sort both accept an empty array, so this throw comes before sortedList[0] would
        // be read.
        if (quests.Length <= 0) throw new System.InvalidOperationException("Array(Quest[]) length must larger than 0 !!");

        var chapter = sortedList[0].mstQuest.Chapter;
        var section = sortedList[0].mstQuest.Section;
        var list = new List<Quest>();

        foreach (var q in sortedList)
        {
            if ((chapter != q.mstQuest.Chapter) || (section != q.mstQuest.Section))
            {
                // A change of chapter or section closes the current run; the final run is yielded
                // after the loop, so no yielded array is ever empty.
                yield return list.ToArray();
                list.Clear();
                chapter = q.mstQuest.Chapter;
                section = q.mstQuest.Section;
            }
            list.Add(q);
        }
        yield return list.ToArray();
    }

    /// <summary>
    /// サブセクション単位で並べたクエストを返す。
    /// </summary>
    /// <returns>サブセクション単位で並んでいるクエスト群。</returns>
    public static IEnumerable<Quest[]> SubSectionEnumerator(this Quest[] quests)
    {
        // Example: sorted (chapter, section, subsection) keys (2,1,2), (2,1,2), (2,1,1) yield two
        // arrays, the first two quests and then the third.
        var sortedList = new Quest[quests.Length];
        System.Array.Copy(quests, sortedList, quests.Length);
        System.Array.Sort(sortedList);
        if (quests.Length <= 0) throw new System.InvalidOperationException("Array(Quest[]) length must larger than 0 !!");

        var chapter    = sortedList[0].mstQuest.Chapter;
        var section    = sortedList[0].mstQuest.Section;
        var subSection = sortedList[0].mstQuest.SubSection;
        var list = new List<Quest>();

        foreach (var q in sortedList)
        {
            if ((chapter != q.mstQuest.Chapter) || (section != q.mstQuest.Section) || (subSection != q.mstQuest.SubSection))
            {
                yield return list.ToArray();
                list.Clear();
                chapter    = q.mstQuest.Chapter;
                section    = q.mstQuest.Section;
                subSection = q.mstQuest.SubSection;
            }
            list.Add(q);
        }
        yield return list.ToArray();
    }
}
