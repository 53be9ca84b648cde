/*
 * Groups quests into one subsection, created either from chapter, section and subsection numbers
 * with names, or from a display name plus a binding code. The quest array is attached afterwards
 * by Import, usually through Matching, which passes each subsection the result of
 * allQuests.FindBindings for its BindQuestCode. SubSectionName, Boss, BaseStageCode, GetCampaign
 * and CompareTo read only the first quest, so Import must have supplied a non-empty array before
 * they are used. The status flags delegate to array extensions over the attached quests.
 */
using System;
using System.Linq;
using System.Collections.Generic;


public class QuestSubSection : System.IComparable<QuestSubSection>
{
    private int m_chapter;
    private string m_chapterName;
    private int m_section;
    private string m_sectionName;
    private int m_subSection;
    private string m_subSectionName;
    private string m_name;         // ex. HARDモード1章 or クエスト報酬
    private string m_bindQuestCode;  // ex. Q2_QUESTCODE_MST3_HARD2_101
    /// <summary>
    /// Null until Import runs, so every member that reads it throws NullReferenceException before
    /// that.
    /// </summary>
    private Quest[] m_quests;

    /// <summary>
    /// Numbered form; Name and BindQuestCode stay null.
    /// </summary>
    public QuestSubSection(int chapter, string chapterName,
                           int section, string sectionName,
                           int subSection, string subSectionName)
    {
        m_chapter = chapter;
        m_chapterName = chapterName;
        m_section = section;
        m_sectionName = sectionName;
        m_subSection = subSection;
        m_subSectionName = subSectionName;
    }

    /// <summary>
    /// Named form; the numbers stay 0 and the chapter and section names stay null.
    /// </summary>
    public QuestSubSection(string name, string bindQuestCode)
    {
        m_name = name;
        m_bindQuestCode = bindQuestCode;
    }

    /// <summary>
    /// Replaces any earlier array rather than merging, and keeps the caller's array reference as
    /// given.
    /// </summary>
    public void Import(Quest[] quests)
    {
        m_quests = quests;
    }

    public int Chapter { get { return m_chapter; } }
    public string ChapterName { get { return m_chapterName; } }
    public int Section { get { return m_section; } }
    public string SectionName { get { return m_sectionName; } }
    public int SubSection { get { return m_subSection; } }
    /// <summary>
    /// Ignores the name passed to the constructor and reads the first quest's master name, so an
    /// empty array throws IndexOutOfRangeException here.
    /// </summary>
    public string SubSectionName { get { return m_quests[0].mstQuest.Name; } }
    public string Name { get { return m_name; } }
    public string BindQuestCode { get { return m_bindQuestCode; } }
    /// <summary>
    /// Rebuilt from QuestEnumrator on every access, so each CompareTo call makes two passes over
    /// the quests.
    /// </summary>
    public Quest[] Quests { get { return Extensions.ToArray(QuestEnumrator()); } }


    /// <summary>
    /// Deferred iterator: m_quests is read when enumeration starts, not when this method is called.
    /// </summary>
    public IEnumerable<Quest> QuestEnumrator()
    {
        foreach (var quest in m_quests)
        {
            yield return quest;
        }
    }

    public override string ToString()
    {
        return string.Format("[QuestSubSection: m_chapter={0}, m_chapterName={1}, m_section={2}, m_sectionName={3}, m_subSection={4}, m_subSectionName={5}, m_name={6}, m_bindQuestCode={7}, m_quests={8}]", m_chapter, m_chapterName, m_section, m_sectionName, m_subSection, m_subSectionName, m_name, m_bindQuestCode, m_quests.ToStrings().Join(","));
    }

    public bool Boss { get { return m_quests[0].mstQuest.Boss; } }
    public string BaseStageCode { get { return m_quests[0].mstQuest.BaseStageCode; } }

    /// <summary>
    /// NEWクエストを含んでいれば真。
    /// </summary>
    public bool Fresh
    {
        get { return m_quests.HasNewQuest(); }
    }

    public bool IsCompleted
    {
        get { return m_quests.IsCompleted(); }
    }

    public bool IsCleared
    {
        get { return m_quests.HasClearedQuest(); }
    }

    /// <summary>
    /// クエストを部分集合に含んでいれば真。
    /// プレイ可能なクエストか否かを示す値にはならない。
    /// </summary>
    public bool IsOpened
    {
        get { return m_quests.HasOpened(); }
    }

    public MstQuestCampaign[] GetCampaigns()
    {
        // Collects the code of every attached quest for one batch lookup, whereas GetCampaign uses
        // only the first quest's code.
        var codes = Extensions.ToArray(m_quests.Select(q => q.MstQuestCode));
        return MstQuestCampaign.FindByCodes(codes);
    }

    public MstQuestCampaign[] GetCampaign()
    {
        return MstQuestCampaign.FindByCode(m_quests[0].MstQuestCode);
    }

    public int CompareTo(QuestSubSection other)
    {
        // Order follows the first quests' own comparison; a null other throws.
        return Quests[0].CompareTo(other.Quests[0]);
    }
}

public static class QuestSubSectionExtensions
{
    public static bool HasNewQuest(this QuestSubSection[] subSections)
    {
        // Array.Exists yields false for an empty array.
        return Array.Exists(subSections, sub => sub.Fresh);
    }

    public static bool IsCompleted(this QuestSubSection[] subSections)
    {
        // Array.TrueForAll yields true for an empty array, so zero subsections count as completed.
        return Array.TrueForAll(subSections, sub => sub.IsCompleted);
    }
    /// <summary>
    /// Each subsection receives its own lookup result; calling this again overwrites earlier
    /// imports.
    /// </summary>
    public static void Matching(this QuestSubSection[] subSections, Quest[] allQuests)
    {
        foreach (var subSection in subSections)
        {
            var quests = allQuests.FindBindings(subSection.BindQuestCode);
            subSection.Import(quests);
        }
    }

}
