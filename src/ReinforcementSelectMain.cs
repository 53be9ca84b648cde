/*
 * Lists reinforcements fetched from the server and sends the chosen one to the party select panel.
 * Start queues a one-time request state that Update runs. The response is stored in
 * m_Reinforcement, sorted by the saved setting, and turned into grid rows. The sort dialog
 * replaces m_Reinforcement with its sorted result and rebuilds the rows. A row's selection writes
 * the reinforcement into the shared QuestMain before the panel changes.
 */
using System;
using UnityEngine;
using Belrador.System.API;

public class ReinforcementSelectMain : MonoBehaviour {

	#region Define

    #endregion


    #region EditorField

    [SerializeField]
    private QuestMain m_questMain;

    [SerializeField]
    private GameObject m_listItemPrefab;

    [SerializeField]
    private UIGrid m_grid;

    [SerializeField]
    private UILabel m_subSectionName;

    [SerializeField]
    private GameObject m_partySelectPanel;

    [SerializeField]
    private GameObject m_StageIcon;

    [SerializeField]
    private UIScrollView m_View;

    [SerializeField]
    private UILabel m_SortLabel;

	#endregion

	void Start () {
        m_currentState = StateReinforcementListRequest;
	}

	void Update () {
		if(null != m_currentState) {
            m_currentState();
        }
	}

    public void SetQuest(Quest quest) {
        m_questMain.CurrentQuest = quest;
        //アイテムの生成
        Destroy(m_StageIconIns);
        // The previous stage icon is destroyed before a new one is made, so repeated calls keep a
        // single icon.
        m_StageIconIns = m_questMain.GetStageIcon(m_StageIcon, quest.mstQuest);
    }

    private void StateReinforcementListRequest() {
        // The request is sent once, because m_currentState is cleared right after, so Update does
        // not resend it while waiting. A failed request returns to Home.
        Server.Instance.ReinforcementsList((res) => {
            Debug.Log(res);
            m_Reinforcement = res.Data.Reinforcements;
            SortDispReinforcement();
        }, () => {
            CommonUIMain.GotoNextScene("Home");
        });
        m_currentState = null;
    }

    private void SetReinforcementList(Reinforcement[] reinforcements) {
        ClearReinforcementList();
        foreach(var reinforcement in reinforcements) {
            AddReinforcement(reinforcement);
        }
        // After the rows change, the scroll position is reset to the start.
        m_View.UpdateScrollbars();
        m_View.SetDragAmount(0f, 0f,false);
    }

    private void ClearReinforcementList() {
        foreach(var trans in m_grid.GetChildList()) {
            // Detached before Destroy, which only takes effect at frame end, so the grid stops
            // counting the child at once.
            trans.parent = null;
            GameObject.Destroy(trans.gameObject);
        }
    }

    public void AddReinforcement(Reinforcement reinforcement) {
        GameObject obj = (GameObject)Instantiate(m_listItemPrefab);
        m_grid.AddChild(obj.transform);
        obj.transform.localScale = Vector3.one;

        var reinforcementRow = obj.GetComponent<ReinforcementRow>();
        reinforcementRow.Reinforcement = reinforcement;
        // Selection stores the reinforcement in QuestMain, then activates and initializes the
        // party select panel and moves to it.
        reinforcementRow.OnSelectFunc = (targetReinforcement) => {
            m_questMain.Reinforcement = targetReinforcement;
            TransitionToPartySelect();
        };

        m_grid.Reposition();
    }

    private void TransitionToPartySelect() {
        m_partySelectPanel.SetActive(true);
        m_partySelectPanel.GetComponent<PartySelectMain>().StartInit();
        CommonUIMain.GotoNextPanel(gameObject, m_partySelectPanel);
    }

    public void OpenSortDialog()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        CommonUIMain.OpenReinforcementSortWindow(gameObject, m_Reinforcement, (sortField, sortDir, sorted) =>
        {
            m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
            m_Reinforcement = sorted;
            SetReinforcementList(m_Reinforcement);
        });
    }

    private void SortDispReinforcement()
    {
        string sortField;
        string sortDir;
        // The current sort setting gives both the sorted array and the field and direction shown
        // on the label.
        m_Reinforcement = CommonUIMain.SortReinforcementByCurrentSetting(m_Reinforcement, out sortField, out sortDir);
        m_SortLabel.text = string.Format("{0} / {1}", sortField, sortDir);
        SetReinforcementList(m_Reinforcement);
    }

	#region Field

    private Action m_currentState;
    private Reinforcement[] m_Reinforcement;
    /// <summary>
    /// Holds the icon made in SetQuest so the next call can destroy it.
    /// </summary>
    GameObject m_StageIconIns;
	#endregion
}
