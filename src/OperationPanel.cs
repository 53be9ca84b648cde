/*
 * Handles the battle's party-wide command buttons: guard all, release, stand, move forward or
 * back, and lock on to all. SetData receives the battle and the unit slots. Every touch handler
 * walks the first five slots and skips empty ones; all but release and panel ending return early
 * while the battle is paused. Update keeps a guard-all order applied, highlights the move buttons
 * when any active unit is moving, and counts down the one-second wait after a release. The
 * tutorial methods hide buttons, and hiding the guard object also halts Update.
 */
using UnityEngine;

/// <summary>
/// 操作パネル
/// </summary>
public class OperationPanel : MonoBehaviour {

    #region funsion

    #region SerializeField

    /// <summary>
    /// ユニットパネルを割り当てます。
    /// </summary>
    [SerializeField] private UnitIconPanel[] m_UnitIconPanel;
    /// <summary>
    /// 後退ボタンオブジェクトを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_Left;
    /// <summary>
    /// 前進ボタンオブジェクトを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_Right;
    /// <summary>
    /// 後退選択中ボタンオブジェクトを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_SelectLeft;
    /// <summary>
    /// 前進選択中ボタンオブジェクトを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_SelectRight;
    /// <summary>
    /// Gardのオブジェクトを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_GardObj;
    /// <summary>
    /// 全選択ボタンオブジェクトを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_AllObj;

    #endregion

    #region private 
    /// <summary>
    /// ユニットメインの情報を保持します。
    /// </summary>
    private UnitMain[] m_UnitMain;
    /// <summary>
    /// 戦闘メインを保持します。
    /// </summary>
    private BattleMain m_BattleMain;
    /// <summary>
    /// Allガードのフラグを保持します。
    /// </summary>
    private bool m_GardAll;
    /// <summary>
    /// Gard⇒GardRelease後の待ち時間です。
    /// </summary>
    private float m_GardWaiTime;
    #endregion

    #endregion


    #region method

    // アップデート
    void Update ()
    {
        // While the guard object is hidden, for example after the tutorial methods below, none of
        // this runs. The move buttons then stay as those methods left them, and the guard wait
        // does not count down.
        if(!m_GardObj.activeSelf)
        {
            return;
        }

        // Set if any active unit is moving that way; one moving unit is enough to highlight the
        // button.
        bool front = false;
        bool bakk = false;

        if (null == m_BattleMain)
        {
            return;
        }

        // Down units take no commands: they are excluded both from the forced guard and from the
        // button highlight.
        for (int cnt = 0; cnt < m_UnitMain.Length; cnt++)
        {
            if (null == m_UnitMain[cnt])
            {
                continue;
            }
            if(m_UnitMain[cnt].Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
            {
                continue;
            }

            // While guard-all is on, guard is reapplied every frame to any active unit that has
            // lost it.
            if (m_GardAll && !m_UnitMain[cnt].Unit.NowStatus.Gard)
            {
                m_UnitMain[cnt].SetGard();
            }

            if (m_UnitMain[cnt].OperationFrontRun)
            {
                front = true;
            }

            if (m_UnitMain[cnt].OperationBuckRun)
            {
                bakk = true;
            }
        }

        // Each move button is swapped for its selected variant rather than changing one sprite.
        if(front)
        {
            m_SelectRight.SetActive(true);
            m_Right.SetActive(false);
        }
        else
        {
            m_SelectRight.SetActive(false);
            m_Right.SetActive(true);
        }

        if (bakk)
        {
            m_SelectLeft.SetActive(true);
            m_Left.SetActive(false);
        }
        else
        {
            m_SelectLeft.SetActive(false);
            m_Left.SetActive(true);
        }


        // The wait runs on battle time, stands still while paused and is clamped at zero. With
        // DeltaTime 0.016 a 1.0 wait clears after 63 frames.
        if (!m_BattleMain.GetPause && 0.0f < m_GardWaiTime)
        {
            m_GardWaiTime -= m_BattleMain.DeltaTime();

            if (0.0f > m_GardWaiTime)
            {
                m_GardWaiTime = 0.0f;
            }
        }
    }

    /// <summary>
    /// 指定ユニットのUIパネルをセットします。
    /// </summary>
    /// <param name="unitmain">ユニットメイン</param>
    public void SetData(BattleMain b_main, UnitMain[] unit_main)
    {
        m_BattleMain = b_main;
        m_UnitMain = unit_main;

        // m_UnitMain is indexed by panel index, so the unit array must be at least as long as the
        // panel array; empty slots leave their panel untouched.
        for (int cnt = 0; cnt < m_UnitIconPanel.Length; cnt++)
        {
            if (null == m_UnitMain[cnt])
            {
                continue;
            }

            m_UnitIconPanel[cnt].SetData(m_BattleMain, m_UnitMain[cnt]);
        }

        // A new battle starts with guard-all off and no wait.
        m_GardAll = false;
        m_GardWaiTime = 0.0f;
    }

    public bool PanelUpDate(int no)
    {
        if (null == m_UnitMain[no])
        {
            return false;
        }

        return m_UnitIconPanel[no].SpGaugeUpdate();
    }


    /// <summary>
    /// Stady用の処理を行います。
    /// </summary>
    public void TouchStady()
    {
        if (m_BattleMain.GetPause)
        {
            return;
        }

        // Like the other handlers, this assumes at least five unit slots.
        for (int mem = 0; mem < 5; mem++)
        {
            if (null == m_UnitMain[mem])
            {
                continue;
            }

            m_UnitMain[mem].SetStady();
        }
    }

    /// <summary>
    /// Gard用の処理を行います。
    /// </summary>
    public void TouchGard()
    {
        if (m_BattleMain.GetPause)
        {
            return;
        }

        // Guard is refused during the wait after a release.
        if (0.0f < m_GardWaiTime)
        {
            return;
        }

        for (int mem = 0; mem < 5; mem++)
        {
            if (null == m_UnitMain[mem])
            {
                continue;
            }

            m_UnitMain[mem].SetGard();
        }

        // Turning on guard-all makes Update reapply guard to active units that lose it.
        m_GardAll = true;
        SoundManager.Instance.PlaySE (SoundManager.SE_01, false);
    }

    /// <summary>
    /// GardRelease用の処理を行います。
    /// </summary>
    public void TouchGardRelease()
    {
        // Release does not check the pause flag. It is refused during the wait or when guard-all
        // is off, so a second release does nothing.
        if (0.0f < m_GardWaiTime)
        {
            return;
        }

        if (!m_GardAll)
        {
            return;
        }

        for (int mem = 0; mem < 5; mem++)
        {
            if (null == m_UnitMain[mem])
            {
                continue;
            }

            m_UnitMain[mem].SetGardRelease();
        }

        m_GardAll = false;
        // Starts the one-second battle-time wait that blocks both guard and release; Update counts
        // it down.
        m_GardWaiTime = 1.0f;
    }

    /// <summary>
    /// 前進用の処理を行います。
    /// </summary>
    public void TouchFrontRun()
    {
        // Tutorial trigger 1 for forward, and 2 for back, is recorded before the pause check, so
        // it is set even while paused.
        m_BattleMain.TutorialTrigger = 1;

        if (m_BattleMain.GetPause)
        {
            return;
        }

        for (int mem = 0; mem < 5; mem++)
        {
            if (null == m_UnitMain[mem])
            {
                continue;
            }

            m_UnitMain[mem].SetFrontRun();
        }
    }

    /// <summary>
    /// 後退用の処理を行います。
    /// </summary>
    public void TouchBuckRun()
    {
        m_BattleMain.TutorialTrigger = 2;

        if (m_BattleMain.GetPause)
        {
            return;
        }

        for (int mem = 0; mem < 5; mem++)
        {
            if (null == m_UnitMain[mem])
            {
                continue;
            }

            m_UnitMain[mem].SetBuckRun();
        }
    }

    public void SetAllSelect()
    {
        if (m_BattleMain.GetPause)
        {
            return;
        }

        // The result of SetLockOnAll picks the animation: true starts every occupied slot's panel
        // tween and false ends it; the sound plays either way.
        if (m_BattleMain.SetLockOnAll())
        {
            for (int mem = 0; mem < 5; mem++)
            {
                if (null == m_UnitMain[mem])
                {
                    continue;
                }

                m_UnitIconPanel[mem].PanelTweenStart();
            }
        }
        else
        {
            for (int mem = 0; mem < 5; mem++)
            {
                if (null == m_UnitMain[mem])
                {
                    continue;
                }

                m_UnitIconPanel[mem].PanelTweenEnd();
            }
        }

        SoundManager.Instance.PlaySE(SoundManager.SE_01, false);
    }


    /// <summary>
    /// 指定パネル以外をEnd状態にします。
    /// </summary>
    /// <param name="panel"></param>
    public void PanelTweenEnd(UnitIconPanel panel)
    {
        for (int mem = 0; mem < 5; mem++)
        {
            if (null == m_UnitMain[mem])
            {
                continue;
            }

            // Instance IDs are compared so that only the passed panel keeps its state and every
            // other occupied slot is ended.
            if (panel.GetInstanceID() == m_UnitIconPanel[mem].GetInstanceID())
            {
                continue;
            }

            m_UnitIconPanel[mem].PanelTweenEnd();
        }
    }


    public void ActiveOff()
    {
        for (int mem = 0; mem < 5; mem++)
        {
            if (null == m_UnitMain[mem])
            {
                continue;
            }

            m_UnitMain[mem].SetGardRelease();
        }

        // Unlike TouchGardRelease, this also clears the wait, so guard is possible immediately.
        m_GardAll = false;
        m_GardWaiTime = 0.0f;
    }

    /// <summary>
    /// チュートリアル３の処理を行います。
    /// </summary>
    public void DispTutorial03()
    {
        // Hiding m_GardObj also makes Update return early, so the highlight logic does not show
        // the move buttons again.
        m_GardObj.SetActive (false);
        m_AllObj  .SetActive (false);
        m_Left  .SetActive (false);
        m_Right .SetActive (false);
    }

    /// <summary>
    /// チュートリアルでユニットパネルとAllパネルのみを表示します。
    /// </summary>
    public void DispTutorialUnitToALLPanel()
    {
        m_GardObj.SetActive(false);
        m_Left.SetActive(false);
        m_Right.SetActive(false);
    }

    public void DispTutorial27 (int depth)
    {
        // Only the move buttons' sprite depth changes; BattleUI.DispTutorial27 passes 30 and 1.
        m_Left.GetComponent<UISprite>().depth = depth;
        m_Right.GetComponent<UISprite>().depth = depth;
    }
    #endregion
}
