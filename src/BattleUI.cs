/*
 * Drives the battle HUD. SetData wires the operation and order panels to the battle and its units,
 * then fills the clock, enemy count, ooparts icon, face icons and stage icon. After that, the
 * battle calls the small update methods as values change. The clock swaps between a normal and a
 * flashing label around ten seconds, and the enemy counter swaps between a normal and a low-count
 * label. The remaining methods toggle panels, the cover and the hand pointers for tutorial steps,
 * mostly forwarding to OperationPanel.
 */
using UnityEngine;

/// <summary>
/// 戦闘中UI
/// </summary>
public class BattleUI : MonoBehaviour
{
    #region member
    /// <summary>
    /// ウィンドウを割り当てます。
    /// </summary>
    [SerializeField] private BattleWindow m_BattleWindow;
    /// <summary>
    /// BBスプライトを割り当てます。
    /// </summary>
    [SerializeField] private UISprite m_BlessGaugeSprite;
    /// <summary>
    /// オーパーツテクスチャを割り当てます。
    /// </summary>
    [SerializeField] private UITexture m_OpartsTexture;
    /// <summary>
    /// オーパーツエフェクトオブジェクトを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_OpartsEffect;
    /// <summary>
    /// テキスト「時間」を割り当てます。
    /// </summary>
    [SerializeField] private UILabel m_TimeLabel;
    /// <summary>
    /// テキスト「時間点滅」を割り当てます。
    /// </summary>
    [SerializeField] private UILabel m_TimeFlashLabel;
    /// <summary>
    /// テキスト「ゴールド」を割り当てます。
    /// </summary>
    [SerializeField] private UILabel m_GoldLabel;
    /// <summary>
    /// テキスト「財宝」を割り当てます。
    /// </summary>
    [SerializeField] private UILabel m_TreasureLabel;
    /// <summary>
    /// オペレーションパネルを割り当てます。
    /// </summary>
    [SerializeField] private OperationPanel m_OperationPanel;
    /// <summary>
    /// オーダーパネルを割り当てます。
    /// </summary>
    [SerializeField] private OrderPanel m_OrderPanel;
    /// <summary>
    /// UI 表示カメラを割り当てます。
    /// </summary>
    [SerializeField] private Camera m_UICamera;
    /// <summary>
    /// プリンセスパネルオブジェクトを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_PrincessPanel;
    /// <summary>
    /// バトルスピードパネルオブジェクトを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_BattleSpeedPanel;
    /// <summary>
    /// バトルスピードを割り当てます。
    /// </summary>
    [SerializeField] private BattleSpeed m_BattleSpeed;
    /// <summary>
    /// チュートリアル用の手のオブジェクトを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_HandObject;
    /// <summary>
    /// チュートリアル用の影のオブジェクトを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_CoverObject;
    /// <summary>
    /// チュートリアル用の二つ目の手のオブジェクトを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_Hand2Object;
    /// <summary>
    /// ステージアイコンを割り当てます。
    /// </summary>
    [SerializeField] private StageIcon m_StageIcon;
    /// <summary>
    /// 敵数パネルオブジェクトを割り当てます。
    /// </summary>
    [SerializeField] private GameObject m_EnemyNumber;
    /// <summary>
    /// 敵数パネル 普通の文字盤を割り当てます。
    /// </summary>
    [SerializeField] private UILabel m_EnemyNumberNormal;
    /// <summary>
    /// 敵数パネル 残りわずかの文字盤を割り当てます。
    /// </summary>
    [SerializeField] private UILabel m_EnemyNumberSomeTrace;
    /// <summary>
    /// 戦闘メインを保持します。
    /// </summary>
    private BattleMain m_BattleMain;
    #endregion // member
    #region property

    /// <summary>
    /// ユニットウィンドウのプロパティ。
    /// </summary>
    public BattleWindow BattleWindow
    {
        get { return m_BattleWindow; }
    }

    /// <summary>
    /// BBスプライトのプロパティ。
    /// </summary>
    public UISprite BlessGaugeSprite
    {
        get { return m_BlessGaugeSprite; }
    }

    /// <summary>
    /// オーパーツテクスチャのプロパティ。
    /// </summary>
    public UITexture OpartsTexture
    {
        get { return m_OpartsTexture; }
    }

    /// <summary>
    /// オーパーツエフェクトオブジェクトのプロパティ。
    /// </summary>
    public GameObject OpartsEffect
    {
        get { return m_OpartsEffect; }
    }

    /// <summary>
    /// ゴールドテキストのプロパティ。
    /// </summary>
    public UILabel GoldLabel
    { 
        get { return m_GoldLabel; }
    }

    /// <summary>
    /// 財宝テキストのプロパティ。
    /// </summary>
    public UILabel TreasureLabel
    {
        get { return m_TreasureLabel; }
    }

    /// <summary>
    /// UIカメラのプロパティ。
    /// </summary>
    public Camera UICamera
    {
        get { return m_UICamera; }
    }

    /// <summary>
    /// バトルスピードパネルオブジェクトのプロパティ。
    /// </summary>
    public GameObject BattleSpeedPanel
    {
        get { return m_BattleSpeedPanel; }
    }

    #endregion // property

    #region public
    /// <summary>
    /// 各オブジェクトのデータをセットします。
    /// </summary>
    /// <param name="unitmain">ユニットメイン</param>
    public void SetData(BattleMain b_main, UnitMain[] unitmain, float time, int num)
    {
        // Kept for BlessStart, which reads its pause flag and sets its tutorial trigger, so
        // BlessStart needs SetData to have run first.
        m_BattleMain = b_main;

        m_OperationPanel.SetData(b_main, unitmain);
        m_OrderPanel.SetData(b_main, unitmain);

        m_OpartsTexture.mainTexture = BattleData.GetPrincess().Ooparts.MstItem.IconTexture;
        // Both are called here so the clock and counter show correct values before the first later
        // update.
        TimeUpdate(time);
        DispCountEenemy(num);

        m_BattleWindow.SetFaceIcon(unitmain, BattleData.GetPtincessNumber());

        m_StageIcon.DispIcon(BattleData.GetStageData().Code, BattleData.GetStageData().TimeType, BattleData.GetStageData().WeatherType);
    }

    public bool PanelUpdate(int no)
    {
        // Returns false for an empty unit slot; otherwise it returns the result of that slot's SP
        // gauge update.
        return m_OperationPanel.PanelUpDate(no);
    }

    public void TimeUpdate(float time)
    {
        // Whichever of the two labels is active receives the text; if neither is active nothing is
        // written.
        if (m_TimeLabel.gameObject.activeSelf)
        {
            // Minutes and zero-padded seconds, both truncated: 125.7 gives 2 and 5, shown as 2:05.
            m_TimeLabel.text = string.Format("{0}:{1:D2}", 
                (int)(time / 60), (int)(time % 60));

            // The switch happens below 10 and back only above 10, so exactly 10 stays on whichever
            // label is current. The label that becomes visible keeps its old text until the next
            // call: at 9.5 the normal label gets 0:09 and is then hidden.
            if (time < 10)
            {
                m_TimeFlashLabel.gameObject.SetActive(true);
                m_TimeLabel.gameObject.SetActive(false);
            }

        }
        else if (m_TimeFlashLabel.gameObject.activeSelf)
        {
            m_TimeFlashLabel.text = string.Format("{0}:{1:D2}", 
                (int)(time / 60), (int)(time % 60));

            if (time > 10)
            {
                m_TimeFlashLabel.gameObject.SetActive(false);
                m_TimeLabel.gameObject.SetActive(true);
            }
        }

    }

    public void BlessStart()
    {
        // The tutorial trigger is set before the pause check, so the press is recorded even while
        // paused.
        m_BattleMain.TutorialTrigger = 1;

        if (m_BattleMain.GetPause)
        {
            return;
        }

        m_BattleMain.BlessStart();

        // The sounds change only when the blessing was actually started.
        SoundManager.Instance.PlaySE(SoundManager.SE_01, false);
        SoundManager.Instance.StopSE(SoundManager.SE_26);
    }

    public void SetClearActive()
    {
        // Hides the in-battle controls on clear; ActiveOff then releases guard on every unit and
        // clears the guard wait.
        m_OperationPanel.gameObject.SetActive(false);
        m_OrderPanel.gameObject.SetActive(false);
        m_PrincessPanel.SetActive(false);
        m_BattleSpeedPanel.SetActive(false);
        m_OperationPanel.ActiveOff();
    }

    public void ActiveOff()
    {
        gameObject.SetActive(false);
        // Performs the same guard release as SetClearActive, here with the whole HUD hidden.
        m_OperationPanel.ActiveOff();
    }

    public void DispCover(bool sw)
    {
        m_CoverObject.SetActive(sw);
    }

    /// <summary>
    /// バトルスピードパネル表示切替処理を行います。
    /// </summary>
    /// <param name="sw">表示する場合、true。</param>
    public void DispSpeedPanel(bool sw)
    {
        m_BattleSpeed.DispBattleSpeed(sw);
    }

    public void DispCountEenemy(int num)
    {
        // Negative counts are ignored and leave the panel as it was.
        if (0 > num)
        {
            return;
        }

        if (!m_EnemyNumber.activeSelf)
        {
            m_EnemyNumber.SetActive(true);
        }

        // More than three enemies uses the normal label and 0 to 3 use the low-count label, so 4
        // shows normally and 3 does not.
        if (3 < num)
        {
            m_EnemyNumberNormal.gameObject.SetActive(true);
            m_EnemyNumberSomeTrace.gameObject.SetActive(false);
            m_EnemyNumberNormal.text = num.ToString();
        }
        else
        {
            m_EnemyNumberNormal.gameObject.SetActive(false);
            m_EnemyNumberSomeTrace.gameObject.SetActive(true);
            m_EnemyNumberSomeTrace.text = num.ToString();
        }
    }

    /// <summary>
    /// チュートリアル３の表示処理を行います。
    /// </summary>
    public void DispTutorial03()
    {
        m_OperationPanel.gameObject.SetActive(true);
        // DispTutorial03 hides the guard, all-select and move buttons, which also stops the
        // panel's Update from showing the move buttons again.
        m_OperationPanel.DispTutorial03();
    }

    /// <summary>
    /// チュートリアルの手の表示処理を行います。
    /// </summary>
    /// <param name="v">ポジション設定</param>
    /// <param name="ang">角度設定</param>
    public void DispTutorialHand(Vector3 v, float ang = 180)
    {
        m_HandObject.SetActive(true);

        m_HandObject.transform.localPosition = v;
        // Only the Z rotation is set; the default 180 turns the hand half a turn in the screen
        // plane.
        m_HandObject.transform.localEulerAngles = new Vector3(0, 0, ang);
    }

    public void DispTutorialOffHand()
    {
        m_HandObject.SetActive(false);
    }

    /// <summary>
    /// チュートリアル８のフラグ時の表示処理を行います。
    /// </summary>
    public void DispTutorial08()
    {
        // Leaves only the unit panels and all-select button of the operation panel; DispTutorial17
        // does the same but keeps the princess panel visible.
        m_PrincessPanel.SetActive(false);
        m_BattleSpeedPanel.SetActive(false);
        m_OperationPanel.DispTutorialUnitToALLPanel();
    }

    /// <summary>
    /// チュートリアル１７のフラグ時の表示処理を行います。
    /// </summary>
    public void DispTutorial17()
    {
        m_BattleSpeedPanel.SetActive(false);
        m_OperationPanel.DispTutorialUnitToALLPanel();
    }

    public void DispTutorialCover(bool sw)
    {
        m_CoverObject.SetActive(sw);

        // Color is a struct, so the copy is changed and then assigned back: alpha 1 when shown and
        // 0 when hidden.
        var col = m_CoverObject.GetComponent<UISprite>().color;

        if (sw)
        {
            col.a = 1.0f;
        }
        else
        {
            col.a = 0.0f;
        }
        m_CoverObject.GetComponent<UISprite>().color = col;
    }

    public void DispTutorial27(bool sw)
    {
        DispTutorialCover(sw);

        // Turning off hides both hands and sets the princess panel depth and the move buttons'
        // sprite depth to 1.
        if (!sw)
        {
            m_HandObject.SetActive(false);
            m_Hand2Object.SetActive(false);

            m_PrincessPanel.GetComponent<UIPanel>().depth = 1;
            m_OperationPanel.DispTutorial27(1);
        }
        else
        {
            m_HandObject.SetActive(true);
            // Turning on places the first hand at a fixed spot and shows the second hand. It drops
            // the princess panel to depth -1 and sets the move buttons' sprites to depth 30,
            // alongside the opaque cover shown above.
            m_HandObject.transform.localPosition = new Vector3(490.0f, -120.0f, 0.0f);

            m_Hand2Object.SetActive(true);

            m_PrincessPanel.GetComponent<UIPanel>().depth = -1;
            m_OperationPanel.DispTutorial27(30);
        }
    }
    #endregion // public
}
