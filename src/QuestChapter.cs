/*
 * Holds an immutable chapter number and chapter name, is marked obsolete in favour of
 * QuestSection, and has a ToString that prints both fields.
 */
using System;

[Obsolete ("Use QuestSection")]
public class QuestChapter {
	public QuestChapter (int chapter, string chapterName)
	{
		m_chapter = chapter;
		m_chapterName = chapterName;
	}

	private int m_chapter;

	public int Chapter {
		get {
			return m_chapter;
		}
	}

	private string m_chapterName;

	public string ChapterName {
		get {
			return m_chapterName;
		}
	}

    public override string ToString ()
    {
        return string.Format ("[QuestChapter: m_chapter={0}, m_chapterName={1}]",
                              m_chapter,
                              m_chapterName);
    }
}
