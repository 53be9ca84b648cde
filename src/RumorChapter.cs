/*
 * Waits for the parent QuestMain to report it is initialized, then builds the rumor quest section
 * list, one selectable row per section. A row's selection is forwarded to QuestType for the
 * transition.
 */
using System;
using System.Collections;
using UnityEngine;

public class RumorChapter : MonoBehaviour
{
    #region EditorField

    [SerializeField]
    private QuestType m_QuestType;

    [SerializeField]
    private GameObject m_ChapterObj;

    [SerializeField]
    private UIGrid m_Grid;

    [SerializeField]
    private UIScrollView m_View;

    #endregion

    private IEnumerator Start()
    {
        var main = GetComponentInParent<QuestMain>();
        // Waits frame by frame; the loop yields at least once even if the quest data is already
        // ready.
        do
        {
            yield return null;
        } while (!main.isQuestInit);

        DataManager.Instance.GetRumorQuestSectionList((list) =>
        {
            //ソートしておく
            Array.Sort(list);

            // The list was sorted in place with the sections' own comparison, so rows appear in
            // that order.
            foreach (var row in list)
            {
                GameObject obj = (GameObject)Instantiate(m_ChapterObj);
                m_Grid.AddChild(obj.transform);
                obj.transform.localScale = Vector3.one;
                // Each row's collider is sized to one grid cell so the whole cell responds to
                // touch.
                obj.GetComponent<BoxCollider>().size = new Vector3(m_Grid.cellWidth, m_Grid.cellHeight, 0f);

                var chapter = obj.GetComponent<RumorChapterSelect>();
                chapter.SetData(row);
            }
            m_View.UpdateScrollbars();
            m_View.SetDragAmount(0f, 0f,false);
        });
    }

    public void OnSelectFunc(QuestSection q)
    {
        m_QuestType.TransitionToRumorQuest(gameObject,q);
    }
}
