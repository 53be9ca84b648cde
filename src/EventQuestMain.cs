/*
 * Builds a scrollable list of event quest subsections. On the first Update it requests the list
 * from DataManager. The callback sorts the list, clears the grid and creates one row per
 * subsection. Selecting a row sorts that subsection's quests and hands them to m_QuestType for the
 * move to the detail view.
 */
using UnityEngine;
using System;
using Belrador.System.API;

public class EventQuestMain : MonoBehaviour
{
    [SerializeField]
    private QuestMain m_questMain;
    [SerializeField]
    private QuestType m_QuestType;
    [SerializeField]
    private UIGrid m_grid;
    [SerializeField]
    private GameObject m_listItemPrefab;
    [SerializeField]
    private GameObject m_questDetailPanel;
    [SerializeField]
    private UIScrollView m_View;

    /// <summary>
    /// The state callback that Update runs each frame; null means idle. Start sets the request
    /// state, and that state clears itself so the request is sent only once.
    /// </summary>
    private Action m_state;

    private void Awake()
    {
    }

    void Start()
    {
        m_state = StateRequestQuestList;
    }

    void Update()
    {
        if (m_state != null)
        {
            m_state();
        }
    }

    private void StateRequestQuestList()
    {
        DataManager.Instance.GetEventQuestList((QuestSubSection[] subSections) =>
        {
            // The sort uses QuestSubSection's own comparison, so row order follows that type's
            // ordering, not the order the callback received.
            Array.Sort<QuestSubSection>(subSections);
            SetQuestList(subSections);
        });

        m_state = null;
    }

    private void AddQuest(QuestSubSection quest)
    {
        GameObject gameObject = (GameObject)Instantiate(m_listItemPrefab);
        m_grid.AddChild(gameObject.transform);
        gameObject.transform.localScale = Vector3.one;
        var subSectionRow = gameObject.GetComponent<QuestRow>();
        subSectionRow.RootObject = base.gameObject.GetComponent<UIRoot>();
        subSectionRow.TargetSubSection = quest;
        subSectionRow.OnSubSectionFunc = (QuestSubSection targetSubSection) =>
        {
            var quests = targetSubSection.Quests;
            Array.Sort<Quest>(quests);
            this.m_QuestType.TransitionToQuestDetail(targetSubSection, quests, base.gameObject);
        };

        m_grid.Reposition();
    }

    private void SetQuestList(QuestSubSection[] subSections)
    {
        ClearQuestList();

        foreach (QuestSubSection subSection in subSections)
        {
            AddQuest(subSection);
        }

        m_View.UpdateScrollbars();
        m_View.SetDragAmount(0, 0, false);
    }

    private void ClearQuestList()
    {
        foreach (Transform child in m_grid.GetChildList())
        {
            // Detaching first removes the child from the grid at once, because Destroy only
            // completes at the end of the frame.
            child.parent = null;
            Destroy(child.gameObject);
        }
    }
}
