/*
 * Shows the finished quest's drops as boxes in a grid, then enables the OK button after a short
 * timed animation. Start reads the result data, builds the grid through SetTreasureBox, and arms a
 * three-second countdown that Update drives through the m_state delegate. OnOKButton goes to
 * PrincessJudge when at least one drop of type 1 was placed. Otherwise it shows a friend request
 * dialog or goes to Home. m_state is the single per-frame step and is null whenever nothing should
 * run.
 */
using System;
using System.Collections;

using UnityEngine;

using static Belrador.System.API.Common.Rewards;
using Belrador.System.API;

public class ItemResult : BelradorUIMain
{
    #region EditorField

    [SerializeField]
    private UIGrid m_Grid;
    [SerializeField]
    private GameObject m_OkButton;
    [SerializeField]
    private UILabel m_Title;

    #endregion

    #region BelradorUIMain interface

    protected override void Awake()
    {
        base.Awake();
    }
    #endregion
    #region NGUI interface

    protected override IEnumerator Start()
    {
        m_Drop = BattleData.GetResultData().Drop;
        m_Title.text = string.Format("{0}", BattleData.GetResultData().QuestName);

        yield return StartCoroutine(base.Start());
        SetTreasureBox();

        // The countdown starts at 3 seconds. The sound plays once it falls below 2, about one
        // second in, and the OK button appears once it goes below 0.
        m_Time = 3.0f;
        m_state = TweenMotion;
        m_SeOk = false;
    }

    private void Update()
    {
        if(null != m_state)
        {
            m_state();
        }
    }
    #endregion

    #region MyRegion
    private void TweenMotion()
    {
        if(0.0f < m_Time)
        {
            m_Time -= Time.deltaTime;
            // m_SeOk keeps the sound to one play, since every later frame also has m_Time under 2.
            if(2.0f > m_Time && false == m_SeOk)
            {
                SoundManager.Instance.PlaySE(SoundManager.SE_08);
                m_SeOk = true;
            }
            if(0.0f > m_Time)
            {
                m_OkButton.SetActive(true);
                m_state = null;
            }
        }
    }

    //NextButtonが押された時の処理
    public void OnOKButton()
    {
        // m_Next is set by SetTreasureBox when a drop of type 1 was placed; those drops are then
        // opened in the PrincessJudge scene.
        if(m_Next)
        {
            SoundManager.Instance.PlaySE(SoundManager.SE_02);
            //宝箱が出るシーンへ遷移
            CommonUIMain.GotoNextScene("PrincessJudge");
            m_state = null;
        }
        else
        {
            //チュートリアルが終了しているか
            if(!TutorialProgress.IsFinished)
            {
                // While the tutorial is unfinished, the friend request step is skipped and the
                // screen goes straight to Home.
                m_state = FadeWait;
            }
            else
            {
                //フレンド申請まだしていなかったら
                if(false == BattleData.GetHelperUnitData().Friend)
                {
                    // Both dialog callbacks lead to the same scene change, so the choice made in
                    // the dialog does not change the path here. m_state stays null until one of
                    // them runs.
                    FriendDialog.Open(gameObject, BattleData.GetHelperUnitData(), BattleData.GetBattleInfo().HelperUserID, () =>
                    {
                        OnFriendRequest();
                    },()=>
                    {
                        OnFriendRequest();
                    });
                    m_state = null;
                }
                else
                {
                    m_state = FadeWait;
                }
            }
        }
    }

    private void OnFriendRequest()
    {
        m_state = FadeWait;
    }

    //画面遷移
    private void FadeWait()
    {
        CommonUIMain.GotoNextScene("Home");
        m_state = null;
    }

    //NGUIに表示する用の宝箱設定
    private void SetTreasureBox()
    {
        m_Next = false;
        UnityEngine.GameObject obj;
        //Dropデータをもらい宝箱をGridに配置します。
        foreach (var row in m_Drop)
        {
            obj = null;
            // Type 0 drops, and any type other than 1, 2 or 3, add nothing to the grid. Only the
            // Silverbox and Copperbox icons receive the drop row; a type 1 drop instead sets
            // m_Next.
            if(0 == row.drop_type)
            {
                continue;
            }
            if (1 == row.drop_type)
            {
                var prefab = Resources.Load("UI/Result/Goldbox");
                obj = (GameObject)Instantiate(prefab);
                m_Next = true;
            }
            else if (2 == row.drop_type)
            {
                var prefab = Resources.Load("UI/Result/Silverbox");
                obj = (GameObject)Instantiate(prefab);
                obj.GetComponent<ResultIcon>().SetData(row);
            }
            else if (3 == row.drop_type)
            {
                var prefab = Resources.Load("UI/Result/Copperbox");
                obj = (GameObject)Instantiate(prefab);
                obj.GetComponent<ResultIcon>().SetData(row);
            }
            if (null == obj)
            {
                continue;
            }
            // Reposition runs after each added box, so the layout is refreshed once per placed
            // drop.
            m_Grid.AddChild(obj.transform);
            obj.transform.localScale = Vector3.one;
            m_Grid.Reposition();
        }
    }
    #endregion

    #region Field

    private Drop[] m_Drop;
    private float m_Time;
    /// <summary>
    /// True when a type 1 drop is present; decides which scene OnOKButton goes to.
    /// </summary>
    private bool m_Next;
    private Action m_state;
    private bool m_SeOk;
    #endregion
}
