/*
 * Shows the sub-sections of the section set through currentSectionData as sorted rows. Picking a
 * row sorts its quests and hands them to QuestType for the detail screen. currentSectionData must
 * be set before StateRequestQuestList is called.
 */
using System;

using UnityEngine;
using Belrador.System.API;

public class RumorQuestMain : MonoBehaviour
{
    public QuestSection currentSectionData { set { m_currentSectionData = value; } }

    #region EditorField

    [SerializeField]
    private QuestType m_QuestType;

    [SerializeField]
    private UIGrid m_Grid;

    [SerializeField]
    private UILabel m_chapterName;

    [SerializeField]
    private GameObject m_listItemPrefab;

    #endregion

    #region Field
    private Quest[] m_QuestList;
    private QuestSection m_currentSectionData;

    private QuestSubSection[] m_QuestSubSections;

    #endregion

    #region Proper

    #endregion

    #region State

    // リクエストの投げはじめ
    public void StateRequestQuestList()
    {
        // Sub-sections are copied to an array and sorted with their own comparison before the rows
        // are built.
        m_QuestSubSections = m_currentSectionData.SubSectionEnumerator().ToArray();

        //ソートしておく
        Array.Sort(m_QuestSubSections);

        SetQuestList(m_currentSectionData.Chapter, m_currentSectionData.Section, m_QuestSubSections);
    }

    #endregion

    #region Private

    /// <summary>
    /// サブ地域をリストに追加いたします
    /// </summary>
    private void AddSubSection(QuestSubSection subSection)
    {
        GameObject obj = (GameObject)Instantiate(m_listItemPrefab);
        m_Grid.AddChild(obj.transform);
        obj.transform.localScale = Vector3.one;

        var questRow = obj.GetComponent<QuestRow>();
        // Each row gets the UIRoot on this object, its sub-section, and the selection callback
        // below.
        questRow.RootObject = gameObject.GetComponent<UIRoot>();
        questRow.TargetSubSection = subSection;
        questRow.OnSubSectionFunc = (targetSubSection) =>
        {
            //QuestListの並び順を確定箇所
            var quests = targetSubSection.Quests;
            // Sorts the sub-section's quest array in place before the detail screen receives it,
            // which fixes the displayed quest order.
            Array.Sort(quests);
            m_QuestType.TransitionToQuestDetail(targetSubSection, quests, gameObject);
        };
        m_Grid.Reposition();
    }

    /// <summary>
    /// クエスト一覧を設定いたします。
    /// </summary>
    private void SetQuestList(int chapter, int section, QuestSubSection[] quests)
    {
        // The header text comes from the first sub-section, so at least one sub-section is
        // expected.
        m_chapterName.text = string.Format("{0}{1}", quests[0].ChapterName, quests[0].SectionName);

        // Old rows are removed before the new ones are added, so repeated calls do not stack rows.
        ClearQuestList();
        //リストのリストを表示
        foreach (var subSection in quests)
        {
            AddSubSection(subSection);
        }
    }

    /// <summary>
    /// クエスト一覧を削除します。
    /// </summary>
    public void ClearQuestList()
    {
        foreach (var trans in m_Grid.GetChildList())
        {
            // Detached before Destroy so the grid stops counting the object within this frame.
            trans.parent = null;
            GameObject.Destroy(trans.gameObject);
        }
    }

    #endregion

}
