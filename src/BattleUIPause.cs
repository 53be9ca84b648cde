/*
 * Runs the pause, continue and retire windows of a battle and the princess character's reactions
 * to them. SetStart must be called with the battle first. DispPauseWindow or DispContinueWindow
 * then opens a flow, recorded in m_Pause or m_Continue, so the shared retire window knows which
 * window to return to and which result to report. Each step calls PrincessAction for a voice, line
 * and motion, and most windows appear only after a one-second coroutine delay. Continuing goes
 * through the server and can hand off to the crystal shop; retiring fades out and loads the Result
 * scene.
 */
using System;
using System.Collections;
using UnityEngine;
using Belrador.System.API;

/// <summary>
/// 戦闘クエストを一時停止するスクリプト
/// </summary>
public class BattleUIPause : MonoBehaviour
{
    #region member
    /// <summary>
    /// 一時停止ウィンドウを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_PauseWindow;
    /// <summary>
    /// 金の箱表示を割り当てます。
    /// </summary>
    [SerializeField] private UILabel m_GoldBox;
    /// <summary>
    /// 銀の箱表示を割り当てます。
    /// </summary>
    [SerializeField] private UILabel m_SilverBox;
    /// <summary>
    /// 銅の箱表示を割り当てます。
    /// </summary>
    [SerializeField] private UILabel m_CopperBox;
    /// <summary>
    /// 獲得したゴールド表示を割り当てます。
    /// </summary>
    [SerializeField] private UILabel m_Gold;
    /// <summary>
    /// 時間表示を割り当てます。
    /// </summary>
    [SerializeField] private UILabel m_Time;
    /// <summary>
    /// リタイアウィンドウを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_RerireWindow;
    /// <summary>
    /// コンテニューウィンドウを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_ContinueWindow;
    /// <summary>
    /// クリスタル所持数表示を割り当てます。
    /// </summary>
    [SerializeField] private UILabel m_CrystalLabel;
    /// <summary>
    /// 確認ウィンドウを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_CheckWindow;
    /// <summary>
    /// 会話に必要なセリフフレーム割り当てます。
    /// </summary>
    [SerializeField] private SerifFrame m_SerifFrame;
    /// <summary>
    /// 表示するLive2Dのオブジェクトを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_live2DObj;
    /// <summary>
    /// バトルショップを割り当てます。
    /// </summary>
    [SerializeField] private BattleShop m_BattleShop;
    /// <summary>
    /// クエストクリア表記を割り当てます。
    /// </summary>
    [SerializeField] private UILabel m_ClearLabel;
    /// <summary>
    /// 戦闘メインを保持します。
    /// </summary>
    private BattleMain m_BattleMain;
    /// <summary>
    /// 一時停止中のステータスを保持します。
    /// </summary>
    private bool m_Pause;
    /// <summary>
    /// コンテニュー中のステータスを保持します。
    /// </summary>
    private bool m_Continue;
    /// <summary>
    /// Live2Dモーションのタイプを保持します。
    /// </summary>
    private int m_MotionType;
    /// <summary>
    /// Live2Dモデルを保持します。
    /// </summary>
    private Live2DModel m_live2DModel;
    /// <summary>
    /// メインデリゲートを保持します。
    /// </summary>
    private Action m_state;
    #endregion // member

    #region method
    /// <summary>
    /// メインの更新処理を行います。
    /// </summary>
    private void Update()
    {
        // m_state is only ever PricessWait or null, so this polls for the Live2D model until a
        // motion has been played.
        if (null != m_state)
        {
            m_state();
        }
    }
    /// <summary>
    /// ウィンドウ表示のウエイトをかける処理を行います。
    /// </summary>
    /// <param name="time">表示までの時間(s)。</param>
    /// <returns></returns>
    private IEnumerator WaitDispWindow(float time, Action callback)
    {
        // WaitForSeconds runs on scaled time, and the coroutine stops if this object is
        // deactivated before the delay ends.
        yield return new WaitForSeconds(time);
        callback();
    }

    /// <summary>
    /// Live2Dモデルの取得を待ってモーションを再生します。
    /// </summary>
    private void PricessWait()
    {
        // Searches m_live2DObj each frame until a Live2DModel is found, then caches it;
        // DispPauseWindow and DispContinueWindow clear the cache to force a new search.
        if (null == m_live2DModel)
        {
            m_live2DModel = m_live2DObj.GetComponentInChildren<Live2DModel> ();
        }
        if (null != m_live2DModel)
        {
            m_live2DModel.PlayMotion(m_MotionType, false);
            // Polling stops once the motion plays, so each PrincessAction plays its motion once.
            m_state = null;
        }
    }

    #endregion // method

    #region public
    /// <summary>
    /// 一時停止操作を行う際のクエストの情報をセットします。
    /// </summary>
    /// <param name="bm">戦闘メイン情報。</param>
    public void SetStart(BattleMain bm)
    {
        m_BattleMain = bm;
        // Both flow flags start false so no retire choice from an earlier battle carries over.
        m_Pause = false;
        m_Continue = false;
    }

    /// <summary>
    /// セットされたクエストの情報を元に一時停止ウィンドウを表示します。
    /// </summary>
    public void DispPauseWindow(int bg, int bs, int bc, int g, float t)
    {
        m_GoldBox.text = bg.ToString();
        m_SilverBox.text = bs.ToString();
        m_CopperBox.text = bc.ToString();
        m_Gold.text = g.ToString();
        m_Time.text = string.Format("{0}:{1:D2}", 
            (int)(t / 60), 
            (int)(t % 60));

        m_PauseWindow.SetActive (true);
        m_RerireWindow.SetActive(false);
        m_ContinueWindow.SetActive(false);
        m_CheckWindow.SetActive(false);

        // Drops the cached model so the next motion plays on whichever model is found now.
        m_live2DModel = null;
        PrincessAction(MstPrincessWord.BattleTriggerEnum.WaitConfirm);
        // Marks the pause flow so OnEndQuestYes and OnEndQuestNo act for the pause window.
        m_Pause = true;

        m_ClearLabel.text = BattleData.GetBattleInfo().ClearLabel;
    }


    /// <summary>
    /// 再開ボタンが押された際の処理を行います。
    /// </summary>
    public void OnRelesePause()
    {
        // Resuming itself is handed to BattleMain.BattlePause; here only the pause flag is
        // cleared.
        m_BattleMain.BattlePause();
        m_Pause = false;
        SoundManager.Instance.PlaySE(SoundManager.SE_02 ,false);
    }

    /// <summary>
    /// クエスト中断ボタンが押された際の処理を行います。
    /// </summary>
    public void OnEndQuest()
    {
        m_PauseWindow.SetActive (false);
        PrincessAction(MstPrincessWord.BattleTriggerEnum.WaitYes2);
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

        // The retire window opens one second later, while the princess line started above plays.
        StartCoroutine(WaitDispWindow(1.0f, () => { m_RerireWindow.SetActive(true); }));
    }

    /// <summary>
    /// コンテニューウィンドウを呼び出す処理を行います。
    /// </summary>
    public void DispContinueWindow()
    {
        m_PauseWindow.SetActive(false);
        m_RerireWindow.SetActive(false);
        m_CheckWindow.SetActive (false);
        // Shows the user's crystal count as read from DataManager at this moment.
        m_CrystalLabel.text = string.Format("（現在の所持数：{0}個）", DataManager.Instance.User.Crystal);

        m_live2DModel = null;
        PrincessAction(MstPrincessWord.BattleTriggerEnum.ContinueConfirm);
        // Marks the continue flow; ReturnContinue reports false while this is set.
        m_Continue = true;

        StartCoroutine(WaitDispWindow(1.0f, () => { m_ContinueWindow.SetActive(true); }));
    }

    /// <summary>
    /// コンテニューする処理を行います。
    /// </summary>
    public void OnContinueQuest()
    {
        m_ContinueWindow.SetActive(false);
        PrincessAction(MstPrincessWord.BattleTriggerEnum.ContinueYes);
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        // The confirmation window follows after a second; OnContinueYes and OnContinueNo answer
        // it.
        StartCoroutine(WaitDispWindow(1.0f, () => { m_CheckWindow.SetActive(true); }));
    }

    /// <summary>
    /// コンテニュー確認ウィンドウで中断する処理を行います
    /// </summary>
    public void OnContinueEndQuest()
    {
        m_ContinueWindow.SetActive(false);
        PrincessAction(MstPrincessWord.BattleTriggerEnum.ContinueNo);
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        StartCoroutine(WaitDispWindow(1.0f, () => { m_RerireWindow.SetActive(true); }));
    }

    /// <summary>
    /// コンテニュー確認ウィンドウで継続する処理を行います
    /// </summary>
    public void OnContinueYes()
    {
        // Asks the server to continue the quest for this battle's ID. The first callback reloads
        // the user data, then closes the continue window and clears the flag. The second callback
        // offers the crystal shop, and the third does nothing.
        Server.Instance.QuestsContinue(
            BattleData.GetBattleInfo().ID,
            (Belrador.System.API.QuestsContinueResponse res) =>
            {
                DataManager.Instance.ReloadUser(
                    (user) =>
                    {
                        m_ContinueWindow.SetActive(false);
                        m_Continue = false;
                        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
                    },
                    null);
            },
            () =>
            {
                YesNoDialog.Open(
                    gameObject,
                    "クリスタル購入",
                    "クリスタルが足りません\nクリスタルショップに移動しますか？",
                    () =>
                    {
                        // The shop takes over and this script is hidden; BattleShop.OnEnd
                        // reactivates it, with m_Continue still set.
                        m_BattleShop.SetStart();
                        gameObject.SetActive(false);
                    },
                    () =>
                    {
                    });
            },
            () =>
            {
            });
    }

    /// <summary>
    /// 確認ウィンドウをキャンセルボタンが押された際の処理を行います。
    /// </summary>
    public void OnContinueNo()
    {
        m_CheckWindow.SetActive(false);
        PrincessAction(MstPrincessWord.BattleTriggerEnum.ContinueConfirm);
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        StartCoroutine(WaitDispWindow(1.0f, () => { m_ContinueWindow.SetActive(true); }));
    }

    public bool ReturnContinue()
    {
        // True when no continue is in progress.
        return m_Continue ? false : true;
    }

    /// <summary>
    /// クエストを中断する処理を行います。
    /// </summary>
    public void OnEndQuestYes()
    {
        m_PauseWindow       .SetActive (false);
        m_ContinueWindow    .SetActive(false);
        m_RerireWindow.SetActive(false);

        // The two flags are checked independently. If both were set, both lines play and both
        // handlers are passed to SetSkipFunc in turn. If neither was set, only the windows close
        // and the sound plays.
        if (true == m_Pause)
        {
            PrincessAction(MstPrincessWord.BattleTriggerEnum.WaitNo);
            // Retiring from pause reports Retire through PauseEndQuest, while the continue flow
            // reports Lose through ContinueEndQuest; each is registered as the serif frame's skip
            // function.
            m_SerifFrame.SetSkipFunc(PauseEndQuest);
        }

        if (true == m_Continue)
        {
            PrincessAction(MstPrincessWord.BattleTriggerEnum.ContinueNo2);
            m_SerifFrame.SetSkipFunc(ContinueEndQuest);
        }

        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
    }

    /// <summary>
    /// 確認ウィンドウをキャンセルボタンが押された際の処理を行います
    /// </summary>
    public void OnEndQuestNo()
    {
        m_RerireWindow.SetActive(false);

        if (m_Pause)
        {
            PrincessAction(MstPrincessWord.BattleTriggerEnum.WaitYes);
        }

        if (m_Continue)
        {
            PrincessAction(MstPrincessWord.BattleTriggerEnum.ContinueConfirm);
        }

        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

        // After the delay, whichever flow is active gets its window back; with neither flag set,
        // both windows stay hidden.
        StartCoroutine(WaitDispWindow(1.0f, () =>
            {
                m_PauseWindow.SetActive(m_Pause);
                m_ContinueWindow.SetActive(m_Continue);
        }));
    }

    /// <summary>
    /// プリンセスの処理を行います。
    /// </summary>
    private void PrincessAction(MstPrincessWord.BattleTriggerEnum num)
    {
        // Voice, line and motion all come from the same word detail, picked from the battle's
        // princess by trigger.
        MstPrincessWordDetail mstPrincessWord = BattleData.GetPrincess().GetBattleTriggerWord(num);

        SoundManager.Instance.PlayVoice(mstPrincessWord.Voice);
        // Any line still running is stopped before the new one is put.
        m_SerifFrame.StopSerif();
        m_SerifFrame.PutSerif(BattleData.GetPrincess().Name,
                        mstPrincessWord.Text, null);
        m_MotionType = mstPrincessWord.MotionType;
        // The motion is deferred to PricessWait, which runs from Update until a model is
        // available.
        m_state = PricessWait;
    }
    #endregion // public

    #region private

    /// <summary>
    /// クエスト中断処理を行います。
    /// </summary>
    void PauseEndQuest ()
    {
        // The result flags are set inside the fade callback, right before the Result scene loads.
        Fade.StartAlphaFade(Color.black, 0, 1.0f, 0.0f, () =>
            {
                BattleData.GetResultData().Lose = false;
                BattleData.GetResultData().Retire = true;
                SysLoad.SceneLoad ("Result");
            });
    }

    /// <summary>
    /// コンテニュー中断処理を行います。
    /// </summary>
    void ContinueEndQuest()
    {
        Fade.StartAlphaFade(Color.black, 0, 1.0f, 0.0f, () =>
            {
                // Mirrors PauseEndQuest with the flags reversed: a declined continue counts as a
                // loss, not a retirement.
                BattleData.GetResultData().Lose = true;
                BattleData.GetResultData().Retire = false;
                SysLoad.SceneLoad("Result");
            });
    }

    #endregion // private
}
