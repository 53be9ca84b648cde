/*
 * One chapter row. SetData fills its label and markers, and a click plays a sound and passes its
 * section to the parent RumorChapter. Clicks are ignored until the tutorial phase controller has
 * been received in Awake.
 */
using UnityEngine;

public class RumorChapterSelect : MonoBehaviour
{
    #region Define
    #endregion
    #region EditorField

    [SerializeField]
    private UILabel m_ChapterName;

    [SerializeField]
    private GameObject m_NewObj;

    [SerializeField]
    private GameObject m_ClearObj;

    [SerializeField]
    private GameObject m_CompleteObj;

    #endregion
    #region Field

    //チュートリアルフェーズヤクロ用にキャッシュ
    [SerializeField]
    private TutorialPhaseController m_phaseCtl;

    //管理用
    private QuestSection m_QuestSection;

    private UIButton m_button;

    //チュートリアルフェーズ用
    //フェーズ中にのみタッチできる
    private bool m_init;

    #endregion

    void Awake()
    {
        // m_init becomes true only inside this callback, so OnChapterClick does nothing until the
        // controller has arrived.
        TutorialPhaseController.GetInstanceAsync(this, (ctl) => {
            m_phaseCtl = ctl;
            m_phaseCtl.OverrideEvent<RumorChapterSelect>(this, m_button);
            m_init = true;
        });
        m_button = GetComponent<UIButton>();
    }

    public void SetData(QuestSection q)
    {
        m_QuestSection = q;
        m_ChapterName.text = string.Format("{0} {1}", q.ChapterName, q.SectionName);
        m_NewObj.SetActive(q.IsNew);
        m_CompleteObj.SetActive(q.IsCompleted);
    }

    public void OnChapterClick()
    {
        if (!m_init)
        {
            return;
        }

        SoundManager.Instance.PlaySE(SoundManager.SE_02);

        // The parent is found at click time, so the row must sit under a RumorChapter.
        var chapter = GetComponentInParent<RumorChapter>();
        chapter.OnSelectFunc(m_QuestSection);
    }
}
