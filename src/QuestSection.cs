/*
 * Groups the quests of one chapter and section into QuestSubSection objects and exposes only the
 * opened ones. Import must run before IsNew, IsCompleted, SubSections or CompareTo, because
 * m_subSections stays null until then. QuestSectionExtensions.Matching runs Import for each
 * section, using quests taken from the full quest list.
 */
using System;
using System.Collections.Generic;

public class QuestSection : System.IComparable<QuestSection>
{
	public QuestSection ( int chapter, string chapterName, int section, string sectionName )
	{
		m_chapter = chapter;
		m_chapterName = chapterName;
		m_section = section;
		m_sectionName = sectionName;
	}

	public void Import( Quest[] quests )
	{
		var subSections = new List<QuestSubSection>();
		foreach(var subSectionQuests in quests.SubSectionEnumerator())
		{
			// Enumerator groups are never empty, so index 0 exists. Each subsection takes its
			// numbers and names from the master data of its first quest.
			var first = subSectionQuests[0].mstQuest;
			var sub = new QuestSubSection(first.Chapter, first.ChapterName, first.Section, first.SectionName, first.SubSection, first.SubSectionName);
			sub.Import(subSectionQuests);
			subSections.Add(sub);
		}
		m_subSections = subSections.ToArray();
	}

	private int m_chapter;
	public int Chapter
	{
		get { return m_chapter; }
	}

	private string m_chapterName;
	public string ChapterName
	{
		get { return m_chapterName; }
	}

	private int m_section;
	public int Section
	{
		get { return m_section; }
	}

	private string m_sectionName;
	public string SectionName
	{
		get { return m_sectionName; }
	}

	public bool IsNew
	{
		get { return m_subSections.HasNewQuest(); }
	}

	public bool IsCompleted
	{
		get { return m_subSections.IsCompleted(); }
	}

	QuestSubSection[] m_subSections;

	public QuestSubSection[] SubSections
	{
		// A new array is built on each read, holding only the subsections whose IsOpened is true.
		get { return SubSectionEnumerator().ToArray(); }
	}

	public IEnumerable<QuestSubSection> SubSectionEnumerator()
	{
		var opened = System.Array.FindAll( m_subSections, ( QuestSubSection sub ) => sub.IsOpened );
		foreach ( var subSection in opened )
		{
			yield return subSection;
		}
	}

    public override string ToString ()
    {
        return string.Format ("[QuestSection: m_chapter={0}, m_chapterName={1}, m_section={2}, m_sectionName={3}]",
                              m_chapter,
                              m_chapterName,
                              m_section,
                              m_sectionName);
    }

	public int CompareTo (QuestSection other)
	{
		// Orders sections by the first quest of their first opened subsection, using
		// Quest.CompareTo; a section with no opened subsection has no element 0 to compare.
		return this.SubSections[0].Quests[0].CompareTo( other.SubSections[0].Quests[0] );
	}
}

public static class QuestSectionExtensions
{
	public static void Matching(this QuestSection[] questSections, Quest[] allQuests)
	{
        foreach (var qs in questSections)
		{
            // Quests are matched by chapter and section number; a section with no matching quests
            // makes the subsection enumerator inside Import throw InvalidOperationException.
            var sectionQuests = allQuests.FindChapterSection(qs.Chapter, qs.Section);
            qs.Import(sectionQuests);
        }
    }
}
