/*
 * Runs the princess room screen. After the base start and any open tutorial, Update steps through
 * states that wait for the Live2D model, load the princess and her storehouse items, and show an
 * opening line. The first touch or skip reveals the menu buttons. Later touches show lines chosen
 * by temper, which is the stored value plus a local fluctuation buffer; that buffer is sent to the
 * server when it needs renewal or when the scene exits. The menu buttons switch to dressup or
 * ooparts states, which hide the room, open a sub-panel, and restore the room and common UI
 * afterwards.
 */
using UnityEngine;
using System;
using System.Collections;
using Belrador.System.API;

// プリンセスの部屋
public class PrincessRoomMain : BelradorUIMain
{
    [SerializeField]
    private L2DPrincessController m_l2dPrincess;
    [SerializeField]
    private UIButton m_dressupButton;
    [SerializeField]
    private UIButton m_oopartsSettingButton;
    [SerializeField]
    private SerifFrame m_serifFrame;

    [SerializeField]
    private UIPanel m_buttonPanel;
    [SerializeField]
    private UIPanel m_serifPanel;
    [SerializeField]
    private UIPanel m_dressupPanel;
    [SerializeField]
    private UIPanel m_oopartsPanel;
    [SerializeField]
    private UIPanel m_oopartsDetailPanel;

    [SerializeField]
    private UISprite m_cover;

    private Princess m_princess;
    /// <summary>
    /// The state callback run each Update. Each state sets the next state or null, and button
    /// handlers, tween callbacks and server callbacks start it again.
    /// </summary>
    private Action m_currentState;
    /// <summary>
    /// False until the first skip or touch. That first action shows the button panel and clears the
    /// line instead of reacting to the touch.
    /// </summary>
    private bool m_isShowMenuButton;

    private FluctuationBuffer m_fluctuationBuffer;
    private Item[] m_princessItems;

    protected override void Awake()
    {
        base.Awake();

        this.m_serifPanel.gameObject.SetActive(true);
        this.m_buttonPanel.gameObject.SetActive(false);
        this.m_dressupPanel.gameObject.SetActive(false);
        this.m_oopartsPanel.gameObject.SetActive(false);
        this.m_oopartsDetailPanel.gameObject.SetActive(false);
        // A skip shows the buttons the first time, as the first touch does. On every skip it also
        // resets motion and emotion, clears the line and hides the speech frame.
        m_serifFrame.SetSkipFunc(()=>
            {
                if(!m_isShowMenuButton)
                {
                    m_isShowMenuButton = true;
                    TweenManager.PlayTween(
                        this.m_buttonPanel.gameObject,
                        TweenManager.TWEEN_PANEL_ZOOM_FADE_IN,
                        true,
                        false,
                        null
                        );
                }
                this.m_l2dPrincess.Live2DModel.PlayMotion(1);
                this.m_l2dPrincess.ResetEmotion();
                this.m_serifFrame.ClearSerif();
                this.m_serifFrame.ToggleTween(false);
            }
         );
    }

    #region MonoBehaviour Implements

    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());

        // Waits one frame at a time while a tutorial is open, so the buffer and the states start
        // only after it closes.
        while (TutorialOpened)
        {
            yield return null;
        }

        // The buffer is created only here, so BeforeExitScene treats a null buffer as nothing to
        // send.
        m_fluctuationBuffer = new FluctuationBuffer();
        this.m_currentState = State_InitLive2D;
    }

    private void Update()
    {
        if (this.m_currentState != null)
        {
            this.m_currentState();
        }
    }

    private void OnDisable()
    {
    }


    #endregion

    #region Console Debug

    string GetPrincessTemper()
    {
        if (m_princess != null && m_fluctuationBuffer != null)
        {
            return string.Format(
                "ご機嫌値:{0}",
                m_princess.Temper + m_fluctuationBuffer.UpdatedValue);
        }
        return string.Empty;
    }

    #endregion



    #region Public Methods

    /// <summary>
    /// A non-zero buffered fluctuation is sent to the server as a touch cause. canClose(true) then
    /// runs in the response callback, after the buffer is reset and saved. With no buffer or a zero
    /// value, the scene closes at once.
    /// </summary>
    public override void BeforeExitScene(Action<bool> canClose, bool isBack)
    {
        if (m_fluctuationBuffer == null)
        {
            canClose(true);
            return;
        }

        if (m_fluctuationBuffer.UpdatedValue != 0)
        {
            Server.Instance.PrincessTemper(
                MstPrincess.FluctuationCause.Touch,
                m_fluctuationBuffer.UpdatedValue,
                (PrincessesTemperResponse res) =>
                {
                    m_fluctuationBuffer.ResetValue();
                    m_fluctuationBuffer.Save();
                    canClose(true);
                }
            );
        }
        else
        {
            canClose(true);
        }
    }



    private void OnTouchPrincess(MstPrincessWord.TouchPartEnum touchPart)
    {
        Debug.Log("*** touch part : " + touchPart.ToString());

        if (!m_isShowMenuButton)
        {
            m_isShowMenuButton = true;

            TweenManager.PlayTween(
                this.m_buttonPanel.gameObject,
                TweenManager.TWEEN_PANEL_ZOOM_FADE_IN,
                true,
                false,
                null
                );

            this.m_l2dPrincess.Live2DModel.PlayMotion(1);
            this.m_l2dPrincess.ResetEmotion();
            this.m_serifFrame.ClearSerif();
            this.m_serifFrame.ToggleTween(false);
            return;
        }

        // The touch line is built in the speech frame's show-tween callback from the stored temper
        // plus the buffered fluctuation. For example, a stored temper of 50 with +3 buffered picks
        // the line for 53.
        this.m_serifFrame.ToggleTween(true, () =>
            {
                int temper = this.m_princess.Temper + this.m_fluctuationBuffer.UpdatedValue;
                Debug.Log("fluctuation: " + this.m_fluctuationBuffer.UpdatedValue);
                Debug.Log("temper: " + temper);

                MstPrincessWordDetail word = this.m_princess.GetTouchingWord(touchPart, temper);

                this.m_serifFrame.PutSerif(this.m_princess.Name, word.Text);
                this.m_l2dPrincess.Live2DModel.PlayMotion(word.MotionType);
                this.m_l2dPrincess.SetEmotion(word.EmotionType);
                if (!string.IsNullOrEmpty(word.Voice))
                {
                    SoundManager.Instance.PlayVoice(word.Voice);
                }

                // When the buffer needs renewal, its value is sent and the buffer is renewed in
                // the response. In that case this touch's fluctuation is not added.
                if (this.m_fluctuationBuffer.IsNeedRenewal)
                {
                    Server.Instance.PrincessTemper(
                        MstPrincess.FluctuationCause.Touch,
                        this.m_fluctuationBuffer.UpdatedValue,
                        (PrincessesTemperResponse res) =>
                        {
                            this.m_fluctuationBuffer.Renewal();
                        }
                    );
                }
                else
                {
                    try
                    {
                        Debug.Log("fluctuation by word: "+word.Fluctuation);
                        // An expired counter throws; the catch skips the addition, so the line
                        // still plays.
                        this.m_fluctuationBuffer.AddFluctuation(word.Fluctuation);
                    }
                    catch (Belrador.System.Exception.FluctuationBufferExpiredException)
                    {
                        Debug.LogWarning("カウンタの有効期限外のため変動値加算は行わない");
                    }
                }
            }
        );
    }

    public void OnDressup()
    {
        this.m_currentState = State_DressupOpenStart;
    }

    public void OnOopartsCollection()
    {
        this.m_currentState = State_OopartsOpenStart;
    }


    #endregion

    #region Private Methods: Process


    private void State_InitLive2D()
    {
        // Returns and retries on each Update until the model is initialized; only then is the
        // touch handler attached.
        while (!this.m_l2dPrincess.IsInitialized)
        {
            return;
        }

        this.m_l2dPrincess.OnTouch = OnTouchPrincess;
        this.m_l2dPrincess.TouchEnabled = true;

        this.m_currentState = State_GetUserData;
    }

    private void State_GetUserData()
    {
        // Cleared first, so missing user data or a missing princess leaves the screen idle. Only
        // the storehouse response moves on to State_DisplayLive2D.
        this.m_currentState = null;

        if (CommonUI.UserData == null)
        {
            return;
        }

        if (CommonUI.UserData.Princess == null)
        {
            return;
        }

        this.m_princess = CommonUI.UserData.Princess;
        Server.Instance.PrincessesStorehouse(res =>
        {
            // The storehouse entries become the Items shared by the dressup and ooparts panels.
            m_princessItems = Array.ConvertAll(
                res.Data,
                (Belrador.System.API.PrincessesStorehouseResponse.PrincessItemInfo i) => { return i.ToItem(); }
            );
            this.m_currentState = State_DisplayLive2D;
        }, null);
    }

    private void State_DisplayLive2D()
    {
        if (!this.m_l2dPrincess.IsInitialized)
        {
            return;
        }

        this.m_currentState = State_ShowSerif;
    }

    /// <summary>
    /// 定時呟き/好感度セリフ/吹き出しON
    /// </summary>
    private void State_ShowSerif()
    {
        this.m_currentState = null;

        MstPrincessWordDetail mstWord = this.m_princess.GetRoomWordByDate();
        // A date line is used only when one exists and its code differs from the one last stored
        // in ClientInfo; otherwise the feelings line is used. Storing the code keeps the same date
        // line from showing again.
        if (mstWord == null || ClientInfo.LastRoomWordByDate.Value == mstWord.MstPrincessWordCode)
        {
            // 日時設定サブセリフが無ければ好感度セリフを表示
            mstWord = this.m_princess.GetRoomWordByFeelings();
        }
        else
        {
            // 日時セリフは度も起動に１回のみ
            ClientInfo.LastRoomWordByDate.Value = mstWord.MstPrincessWordCode;
        }

        if(mstWord == null)
        {
            // Falls back to MstPrincessWordDetail.NULL so that the calls below get a non-null
            // word.
            mstWord = MstPrincessWordDetail.NULL;
        }
        this.m_serifFrame.PutSerif(this.m_princess.Name, mstWord.Text);
        this.m_l2dPrincess.Live2DModel.PlayMotion(mstWord.MotionType);
        this.m_l2dPrincess.SetEmotion(mstWord.EmotionType);

        if (!string.IsNullOrEmpty(mstWord.Voice))
        {
            SoundManager.Instance.PlayVoice(mstWord.Voice);
        }
    }

    private void State_DressupOpenStart()
    {
        this.m_currentState = null;
        Debug.Log("*** State_DressupOpenStart");

        this.m_l2dPrincess.Live2DModel.PlayMotion(1);
        this.m_l2dPrincess.ResetEmotion();
        this.m_serifFrame.ClearSerif();

        TweenManager.PlayTween(
            this.m_buttonPanel.gameObject,
            TweenManager.TWEEN_PANEL_ZOOM_FADE_OUT,
            true,
            true,
            null
            );

        // The cover and princess tweens play forward, and touch stays off until the return tween
        // re-enables it. The next state is set only from the princess tween callback.
        TweenManager.PlayTween(this.m_cover.gameObject, true, false, null);
        this.m_l2dPrincess.TouchEnabled = false;
        TweenManager.PlayTween(this.m_l2dPrincess.gameObject, true, false, () =>
            {
                this.m_currentState = State_DressupOpenFinish;
            }
        );

        this.m_serifFrame.ToggleTween(false);
    }

    private void State_DressupOpenFinish()
    {
        this.m_currentState = null;
        Debug.Log("*** State_DressupOpenFinish");

        var dressup = this.m_dressupPanel.GetComponent<DressupPanelMain>();
        dressup.Items = m_princessItems;

        // Keeps the common UI state from before hiding so that the third GotoNextPanel callback
        // can restore it.
        CommonUIMain.UIState originalUIState = CommonUIMain.Instance.HideCommonUI(true, true, false, true);

        // Passes three callbacks. The first initializes the dressup panel and resets the face. The
        // second reverses the button and princess tweens and turns touch back on. The third
        // restores the UI and cover and, if the dressup was saved, shows a line chosen from the
        // coordination difference.
        CommonUIMain.GotoNextPanel(
            this.m_serifPanel.gameObject, 
            this.m_dressupPanel.gameObject, 
            () =>
            {
                var panel = this.m_dressupPanel.GetComponent<DressupPanelMain>();
                panel.InitialDisplay();
                this.m_l2dPrincess.ResetFace();
            },
            () =>
            {
                TweenManager.PlayTween(
                    this.m_buttonPanel.gameObject,
                    TweenManager.TWEEN_PANEL_ZOOM_FADE_OUT,
                    false,
                    false,
                    null
                    );
                TweenManager.PlayTween(this.m_l2dPrincess.gameObject, false, false, () =>
                {
                    this.m_l2dPrincess.TouchEnabled = true;
                });
            },
            () =>
            {
                CommonUIMain.Instance.RestoreUIState(originalUIState);
                TweenManager.PlayTween(this.m_cover.gameObject, false, false, null);
                if (dressup.IsSaved)
                {
                    this.m_serifFrame.ToggleTween(true,
                        () =>
                        {
                            var word = this.m_princess.GetDressupWord(dressup.CoordinationDiff);
                            this.m_serifFrame.PutSerif(this.m_princess.Name, word.Text);
                            this.m_l2dPrincess.Live2DModel.PlayMotion(word.MotionType);
                            this.m_l2dPrincess.SetEmotion(word.EmotionType);
                            if (!string.IsNullOrEmpty(word.Voice))
                            {
                                SoundManager.Instance.PlayVoice(word.Voice);
                            }
                        }
                    );
                }
            }
        );
    }

    private void State_OopartsOpenStart()
    {
        this.m_currentState = null;

        TweenManager.PlayTween(this.m_cover.gameObject, true, false, null);
        // The ooparts panel opens only after the speech frame's hide tween finishes.
        this.m_serifFrame.ToggleTween(false, () =>
        {
            this.m_currentState = State_OopartsOpen;
        });
    }

    private void State_OopartsOpen()
    {
        this.m_currentState = null;

        OopartsPanelMain oopartsPanel = this.m_oopartsPanel.GetComponent<OopartsPanelMain>();
        oopartsPanel.Items = m_princessItems;
        // The panel's inputs are set before it opens, because its State_Init reads Items on its
        // first Update.
        oopartsPanel.CurrentEquipment = new PrincessEquipment(m_princess);
        // Null if nothing is equipped or the item is not in the storehouse; the panel then shows
        // no frame as selected.
        oopartsPanel.EquippedOoparts = Array.Find<Item>(
            m_princessItems, 
            (i) => { return m_princess.Ooparts != null && i.Id == m_princess.Ooparts.ItemId; }
        );
        Debug.Log("*** ooparts : " + oopartsPanel.EquippedOoparts);

        this.m_l2dPrincess.Live2DModel.PlayMotion(1);
        this.m_l2dPrincess.ResetEmotion();
        this.m_serifFrame.ClearSerif();
        // The princess object stays inactive while the panel is open and is reactivated in the
        // second callback; the first callback does nothing.
        this.m_l2dPrincess.gameObject.SetActive(false);

        TweenManager.PlayTween( this.m_buttonPanel.gameObject,
            TweenManager.TWEEN_PANEL_ZOOM_FADE_OUT, 
            true,
            true,
            null
        );

        CommonUIMain.UIState originalUIState = CommonUIMain.Instance.HideCommonUI(true, true, false, true);

        CommonUIMain.GotoNextPanel(
            this.m_serifPanel.gameObject,
            this.m_oopartsPanel.gameObject,
            (()=>
            {
            }),
            (()=>
            {
                this.m_l2dPrincess.gameObject.SetActive(true);
                TweenManager.PlayTween(this.m_buttonPanel.gameObject, TweenManager.TWEEN_PANEL_ZOOM_FADE_OUT, false, false, null);
            }),
            (()=>
            {
                CommonUIMain.Instance.RestoreUIState(originalUIState);
                TweenManager.PlayTween(this.m_cover.gameObject, false, false, null);
            })
        );
    }
    
    public void OnLoadPrincess()
    {
        m_l2dPrincess.LoadL2DModel(null);
    }

    public void OnUnloadPrincess()
    {
        m_l2dPrincess.UnloadL2DModel();
    }



    #endregion
}
