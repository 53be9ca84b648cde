/*
 * Shows one gacha's purchase panel, plays its draw animation and then lists the prizes won. Update
 * runs whatever method m_state holds. StateInitialize reads the Gacha from
 * CommonUIMain.CurrentParameter, fills the panel that matches its GachaType, asks the server for
 * per-rarity rates and then clears m_state. GachaMoiveStart stores a GachaResponse, and LoadData
 * then switches m_state to MoiveUpdate, which steps m_MovieSequence from START through OPEN and
 * OPEN2 to LIST and WAIT. OnListButton sets END, and a user-status reload then puts
 * StateInitialize back so the panel is rebuilt with fresh counts.
 */
using UnityEngine;
using System;
using System.Collections;
using Belrador.System.API;

public class GachaMain : BelradorUIMain, ICustomBack
{
    [SerializeField]
    private BoxContent m_BoxContent;

    [SerializeField]
    private GameObject m_banner;

    [SerializeField]
    private GameObject m_textImage;

    [SerializeField]
    private UILabel m_Period;

    [SerializeField]
    private OkDialog m_Percentage;

    /// <summary>
    /// Filled by OnCheckDialog and OnCheckDialogTen with the current gacha, a flag and a pull mode
    /// of 1 or 2.
    /// </summary>
    [SerializeField]
    private GachaDialog m_CheckDialog;

    /// <summary>
    /// Hidden by GachaMoiveStart for the animation and shown again in the END step of MoiveUpdate.
    /// </summary>
    [SerializeField]
    private GameObject m_CommonObj;

    /// <summary>
    /// Disabled while the draw animation plays; LotCheckDisp enables it again when the result icons
    /// are built.
    /// </summary>
    [SerializeField]
    private GameObject m_UICamera;

    /// <summary>
    /// Result parent for prize lists that do not have exactly one entry; LotCheckDisp places icons
    /// on it using the ten checkwindowpos slots.
    /// </summary>
    [SerializeField]
    private GameObject m_LotTenCheckWindow;

    /// <summary>
    /// Result parent for a single-prize draw; its one icon is placed at the window centre.
    /// </summary>
    [SerializeField]
    private GameObject m_LotCheckWindow;

    //ガチャ一覧画面
    [SerializeField]
    private GameObject m_ProScout;          //プロスカウトUI
    /// <summary>
    /// Each crystal panel has four labels: owned tickets, single-pull price, ten-pull price and the
    /// per-pull ticket cost from TradeItemNum. The two prices may already include a campaign
    /// override.
    /// </summary>
    [SerializeField]
    private UILabel m_ProScoutTotalTicketLabel;
    [SerializeField]
    private UILabel m_ProScoutCrystalLabel;
    [SerializeField]
    private UILabel m_ProScoutCrystalTenLabel;
    [SerializeField]
    private UILabel m_ProScoutTicketLabel;
    [SerializeField]
    private GameObject m_Weapon;            //武器ガチャUI
    [SerializeField]
    private UILabel m_WeaponTotalTicketLabel;
    [SerializeField]
    private UILabel m_WeaponCrystalLabel;
    [SerializeField]
    private UILabel m_WeaponCrystalTenLabel;
    [SerializeField]
    private UILabel m_WeaponTicketLabel;
    [SerializeField]
    private GameObject m_Friend;            //フレンドガチャUI
    /// <summary>
    /// In the friend panel the first label shows the user's friend points instead of tickets, and
    /// the last label shows the pull count used for the multi-pull (ChainCount).
    /// </summary>
    [SerializeField]
    private UILabel m_FriendTotalPointLabel;
    [SerializeField]
    private UILabel m_FriendPointLabel;
    [SerializeField]
    private UILabel m_FriendPointTenLabel;
    [SerializeField]
    private UILabel m_FriendPointNumberLabel;
    /// <summary>
    /// These three objects are toggled by whether today's free friend pull has been used. The free
    /// marker and the second ten button show together, and the first ten button shows otherwise.
    /// </summary>
    [SerializeField]
    private GameObject m_FriendFree;
    [SerializeField]
    private GameObject m_FriendTenButton;
    [SerializeField]
    private GameObject m_FriendTenButton2;
    [SerializeField]
    private GameObject m_Event;             //イベントガチャUI
    [SerializeField]
    private UILabel m_EventTotalPointLabel;
    /// <summary>
    /// Event panels show ticket costs only: the per-pull TradeItemNum and ten times that value.
    /// </summary>
    [SerializeField]
    private UILabel m_EventPointLabel;
    [SerializeField]
    private UILabel m_EventPointTenLabel;
    [SerializeField]
    private GameObject m_EventBox;             //イベントガチャボックスUI
    [SerializeField]
    private UILabel m_EventBoxTotalPointLabel;
    [SerializeField]
    private UILabel m_EventBoxPointLabel;
    [SerializeField]
    private UILabel m_EventBoxPointTenLabel;
    [SerializeField]
    private GameObject m_Special;           //特別ガチャUI
    [SerializeField]
    private UILabel m_SpecialTotalTicketLabel;
    [SerializeField]
    private UILabel m_SpecialCrystalLabel;
    [SerializeField]
    private UILabel m_SpecialCrystalTenLabel;
    [SerializeField]
    private UILabel m_SpecialTicketLabel;
    [SerializeField]
    private GameObject m_SpecialBox;       //特別ガチャボックスUI
    [SerializeField]
    private UILabel m_SpecialBoxTotalTicketLabel;
    [SerializeField]
    private UILabel m_SpecialBoxCrystalLabel;
    [SerializeField]
    private UILabel m_SpecialBoxCrystalTenLabel;
    [SerializeField]
    private UILabel m_SpecialBoxTicketLabel;

    //当選率
    [SerializeField]
    private UILabel m_R_Label;
    [SerializeField]
    private UILabel m_HR_Label;
    [SerializeField]
    private UILabel m_SR_Label;

    /// <summary>
    /// Background hidden by LoadData while the animation runs and shown again by LotCheckDisp.
    /// </summary>
    [SerializeField]
    private GameObject m_Bg;

    /// <summary>
    /// Template cloned once for each prize flagged is_send_box and attached under that prize's
    /// icon.
    /// </summary>
    [SerializeField]
    private GameObject m_BoxLabel;

    public static readonly string SceneName = "Gacha";

    /// <summary>
    /// Per-frame handler called by Update. When it is null, the scene sits idle until a callback
    /// sets it again.
    /// </summary>
    Action m_state;
    /// <summary>
    /// Set from CommonUIMain.CurrentParameter on every StateInitialize pass. OnBack writes it back
    /// so a re-run finds the same gacha.
    /// </summary>
    Gacha m_Gacha;
    /// <summary>
    /// Snapshot of owned tickets taken in StateInitialize. It is refreshed only when
    /// StateInitialize runs again after a draw or a return.
    /// </summary>
    int m_TicketNum;
    /// <summary>
    /// Indexed by GachaType - 1, so types 1 to 5 load Lot_Friend, Lot_Event, Lot_Scout, Lot_Weapon
    /// and Lot_Event. Type 5 shares the second entry's name.
    /// </summary>
    static string[] Lot_Moive = {"Lot_Friend","Lot_Event","Lot_Scout","Lot_Weapon","Lot_Event"};

    //演出用
    GameObject m_LotMovieObj; //演出のゲームオブジェクト
    /// <summary>
    /// These movie references are assigned in LoadData and are meaningful only while MoiveUpdate is
    /// the active state.
    /// </summary>
    Motion m_LotMovieMotion; //演出のモーションスクリプト
    GameObject m_LotTexture; //演出の画像更新パネル
    Belrador.System.API.GachaResponse m_GachaResponse; //ガチャ結果を保持
    /// <summary>
    /// Icons built by LotCheckDisp, kept so OnListButton can destroy them.
    /// </summary>
    GameObject[] m_CheckIcon; //アイコン保持
    /// <summary>
    /// Index after the last rarity-4 prize already revealed. The OPEN2 step resumes its scan from
    /// here.
    /// </summary>
    int m_SR_Open2_Count; //SR以上が出現した時のカウント

    /// <summary>
    /// Normal flow is START, then OPEN, optionally OPEN2 repeated, then LIST, WAIT and END, and
    /// finally NONE. A centre touch in START, OPEN or OPEN2 jumps straight to LIST.
    /// </summary>
    private enum MOVIE_SEQUENCE
    {
        NONE,
        START,
        OPEN,
        OPEN2,
        LIST,
        WAIT,
        END,
    }

    /// <summary>
    /// These values are passed as ints to Motion.MotionPlay and compared with
    /// Motion.GetStateNumber, so they must match the motion numbers set up on the movie object.
    /// </summary>
    private enum MOVIE_MOTION
    {
        MOVIE00 = 1,  //演出00
        MOVIE01 = 2,  //演出01   
        SINGLE_N = 3, //単発N
        SINGLE_R = 4, //単発R
        SINGLE_HR = 5, //単発HR
        SINGLE_SR = 6, //単発SR
        MULTI_N = 7,   //10連N
        MULTI_R = 8,   //10連R
        MULTI_HR = 9,  //10連HR
        MULTI_SR = 10, //10連SR
        MULTI_SR_2 = 11, //10連SR2つ以上目
        MULTI_SR_2_1 = 12, //10連SR2つ以上目
    };

    /// <summary>
    /// Read only by MoiveUpdate. WAIT leaves it unchanged until OnListButton sets END.
    /// </summary>
    MOVIE_SEQUENCE m_MovieSequence;

    //結果ウインドウ座標
    static Vector3[] checkwindowpos = new Vector3[]{
        new Vector3(-60f,100f,0f),
        new Vector3(60f,100f,0f),
        new Vector3(-180f,-15f,0f),
        new Vector3(-60f,-15f,0f),
        new Vector3(60f,-15f,0f),
        new Vector3(180f,-15f,0f),
        new Vector3(-180f,-130f,0f),
        new Vector3(-60f,-130f,0f),
        new Vector3(60f,-130f,0f),
        new Vector3(180f,-130f,0f)
    };

    /// <summary>
    /// 四捨五入関数
    /// </summary>
    /// <param name="dValue">変換前の値</param>
    /// <param name="iDigits">丸める小数点数</param>
    /// <returns></returns>
    double ToHalfAdjust(double dValue, int iDigits)
    {
        // For iDigits 2 the coefficient is 100, so the value is shifted two places before rounding
        // and shifted back after.
        double dCoef = System.Math.Pow(10, iDigits);

        // Halves round away from zero on both signs. For example, 3.14159 becomes 314.159 + 0.5 =
        // 314.659, which floors to 314 and gives 3.14. A negative value is mirrored with Ceiling
        // and - 0.5.
        return dValue > 0 ? System.Math.Floor((dValue * dCoef) + 0.5) / dCoef :
                            System.Math.Ceiling((dValue * dCoef) - 0.5) / dCoef;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override IEnumerator Start()
    {
        // The base start coroutine must finish before the tutorial hook and the initial state are
        // set. Until then m_state stays null and Update does nothing.
        yield return StartCoroutine(base.Start());

        m_tutorialPhaseCtrl.OverrideEvent<GachaMain>(this);

        // Initialisation happens on the next Update, not here, so everything set up by the base
        // start is ready first.
        m_state = StateInitialize;
    }

    void Update()
    {
        // Only one handler runs per frame: StateInitialize, MoiveUpdate, or nothing when the state
        // is null.
        if (m_state != null)
        {
            m_state();
        }
    }

    /// <summary>
    /// Runs once per visit in the normal case. It clears m_state before starting the rate request,
    /// so the request is sent a single time.
    /// </summary>
    void StateInitialize()
    {
        if (CommonUIMain.CurrentParameter != null)
        {
            var param = CommonUIMain.CurrentParameter;
            // A parameter of type Action<BelradorUIMain> is called with this screen, so the caller
            // can act on it.
            if (param is Action<BelradorUIMain>)
            {
                (param as Action<BelradorUIMain>)(this);
            }
        }
        else
        {
            // m_state is left unchanged here, so Update retries on every frame until a parameter
            // appears.
            return;
        }

        m_Gacha = CommonUIMain.CurrentParameter as Gacha;
        Debug.Log(m_Gacha);
        Debug.Log(m_Gacha.MstGacha.GetGachaTypeString());
        Debug.Log(m_Gacha.MstGacha.Code);
        Debug.Log(m_Gacha.MstGacha.LotteryType);

        // The tutorial moves to its next phase only while it is shown, its phase number is 24, and
        // the user owns none of this gacha's trade item.
        if (m_tutorialPhaseCtrl.IsShown && TutorialProgress.CurrentPhaseNo == 24 && DataManager.Instance.GetTicketsCount(m_Gacha.MstGacha.TradeItemCode) == 0)
        {
            m_tutorialPhaseCtrl.ShowNextPhase();
            m_tutorialPhaseCtrl.OverrideEvent<GachaMain>(this);
        }

        GameObject banner = m_Gacha.GetBanner();

        // Assigning transform.parent keeps the world transform, so local position and scale are
        // reset to make the banner fit its slot.
        banner.transform.parent = m_banner.transform;
        banner.transform.localPosition = Vector3.zero;
        banner.transform.localScale = Vector3.one;
        banner.GetComponent<Banner>().NotClick = true;

        GameObject textimage = m_Gacha.GetTextImage();

        textimage.transform.parent = m_textImage.transform;
        textimage.transform.localPosition = Vector3.zero;
        textimage.transform.localScale = Vector3.one;

        //開催期間
        if (!string.IsNullOrEmpty(m_Gacha.MstGacha.SaleStartAt))
        {
            // The period text is written only when a start time exists. Otherwise the label keeps
            // whatever text it already had.
            DateTime startAt = DateUtil.Parse(m_Gacha.MstGacha.SaleStartAt, null);
            DateTime endAt = DateUtil.Parse(m_Gacha.MstGacha.SaleEndAt, null);
            m_Period.text = string.Format("開催期間{0}{1}〜 {2}まで！", Environment.NewLine, startAt, endAt);
        }

        //自身の持つチケット
        m_TicketNum = DataManager.Instance.GetTicketsCount(m_Gacha.MstGacha.TradeItemCode);

        //ガチャキャンペーン判定
        MstGachaCampaign[] mstGachaCampaign = MstGachaCampaign.FindByCodeWithCurrentDate(m_Gacha.MstGacha.Code);

        //デフォルトの値をセット
        int gachaPrice = m_Gacha.MstGacha.Price;
        int chainCount = m_Gacha.MstGacha.ChainCount;
        int chainPrice = m_Gacha.MstGacha.ChainPrice;
        // The per-pull ticket cost comes only from the master data. The campaign loop below never
        // changes it.
        int ticketnum = m_Gacha.MstGacha.TradeItemNum;

        //該当ガチャキャンペーンが存在するかどうか
        foreach (var campaign in mstGachaCampaign)
        {
            // Only campaigns of type 2 override prices. If several are active, the last one in the
            // returned order wins.
            if (campaign.GachaCampaignType != 2)
            {
                continue;
            }
            gachaPrice = campaign.Price;
            chainCount = campaign.ChainCount;
            chainPrice = campaign.ChainPrice;
        }


        //GachaType = 3 プロスカウトUI
        if (m_Gacha.MstGacha.GachaType == 3)
        {
            // Exactly one panel is enabled for each GachaType, and a LotteryType other than 1 or 2
            // for types 2 and 5 enables none. GachaMoiveStart hides all of them again before the
            // animation.
            m_ProScout.SetActive(true);
            m_ProScoutTotalTicketLabel.text = m_TicketNum.ToString();
            m_ProScoutCrystalLabel.text = gachaPrice.ToString();
            m_ProScoutCrystalTenLabel.text = chainPrice.ToString();
            m_ProScoutTicketLabel.text = ticketnum.ToString();
        }

        //GachaType = 4 武器ガチャUI
        else if (m_Gacha.MstGacha.GachaType == 4)
        {
            m_Weapon.SetActive(true);
            m_WeaponTotalTicketLabel.text = m_TicketNum.ToString();
            m_WeaponCrystalLabel.text = gachaPrice.ToString();
            m_WeaponCrystalTenLabel.text = chainPrice.ToString();
            m_WeaponTicketLabel.text = ticketnum.ToString();
        }

        //GachaType = 1 フレンドガチャUI
        else if (m_Gacha.MstGacha.GachaType == 1)
        {
            m_Friend.SetActive(true);
            // The friend gacha is priced in friend points, so the owned total comes from the user
            // record instead of m_TicketNum.
            m_FriendTotalPointLabel.text = DataManager.Instance.User.FriendPoint.ToString();
            m_FriendPointLabel.text = gachaPrice.ToString();
            m_FriendPointTenLabel.text = chainPrice.ToString();
            m_FriendPointNumberLabel.text = chainCount.ToString();

            //毎日引く機能
            //プレイヤーが無料ガチャを引いたことがあるかどうかによってラベル表示とボタン活性化を分ける
            if (!DataManager.Instance.User.GetGachaFreeOnceDay(m_Gacha.MstGacha.Code))
            {
                // This branch runs when GetGachaFreeOnceDay returns false for this gacha code.
                m_FriendFree.SetActive(true);
                m_FriendTenButton.SetActive(false);
                m_FriendTenButton2.SetActive(true);
            }
            else
            {
                m_FriendFree.SetActive(false);
                m_FriendTenButton.SetActive(true);
                m_FriendTenButton2.SetActive(false);
            }
        }
        //GachaType = 2 イベントガチャUI
        else if (m_Gacha.MstGacha.GachaType == 2)
        {
            //LotteryType=1 イベントガチャUI
            if (m_Gacha.MstGacha.LotteryType == 1)
            {
                m_Event.SetActive(true);
                m_EventTotalPointLabel.text = m_TicketNum.ToString();
                m_EventPointLabel.text = ticketnum.ToString();
                // The ten-pull cost is computed as ten single costs. A TradeItemNum of 5 shows
                // "50".
                m_EventPointTenLabel.text = string.Format("{0}", ticketnum * 10);
            }
            //LotteryType=2 イベントガチャUI
            else if (m_Gacha.MstGacha.LotteryType == 2)
            {
                // The box variant shows the same values in its own panel, which also gives access
                // to OnBoxDisp and OnBoxReset.
                m_EventBox.SetActive(true);
                m_EventBoxTotalPointLabel.text = m_TicketNum.ToString();
                m_EventBoxPointLabel.text = ticketnum.ToString();
                m_EventBoxPointTenLabel.text = string.Format("{0}", ticketnum * 10);
            }
        }

        //GachaType = 5 特別ガチャUI
        else if (m_Gacha.MstGacha.GachaType == 5)
        {
            //特別ガチャ
            if (m_Gacha.MstGacha.LotteryType == 1)
            {
                m_Special.SetActive(true);
                m_SpecialTotalTicketLabel.text = m_TicketNum.ToString();
                m_SpecialCrystalLabel.text = gachaPrice.ToString();
                m_SpecialCrystalTenLabel.text = chainPrice.ToString();
                m_SpecialTicketLabel.text = ticketnum.ToString();
            }
            //特別ボックスガチャ
            else if (m_Gacha.MstGacha.LotteryType == 2)
            {
                m_SpecialBox.SetActive(true);
                m_SpecialBoxTotalTicketLabel.text = m_TicketNum.ToString();
                m_SpecialBoxCrystalLabel.text = gachaPrice.ToString();
                m_SpecialBoxCrystalTenLabel.text = chainPrice.ToString();
                m_SpecialBoxTicketLabel.text = ticketnum.ToString();
            }
        }

        // The state is cleared before the asynchronous request, so later frames do not send it
        // again while waiting for the reply.
        m_state = null;

        //当選率表示
        Server.Instance.GachasPrizeRateMap(m_Gacha.MstGacha.Code, (Belrador.System.API.GachasPrizeRateMapResponse res) =>
        {
            //レアリティごとに当選率を設定
            foreach (Belrador.System.API.GachasPrizeRateMapResponse.ResponseData.RateMap rate in res.Data.Rate_map)
            {
                //R
                if (rate.Rarity == 2)
                {
                    // Rarity 2, 3 and 4 fill the R, HR and SR labels; other rarities in the map
                    // are ignored. A rate of 3.14159 shows as "3.14％".
                    m_R_Label.text = string.Format("{0}％", ToHalfAdjust(rate.Rate, 2));
                }
                //HR
                else if (rate.Rarity == 3)
                {
                    m_HR_Label.text = string.Format("{0}％", ToHalfAdjust(rate.Rate, 2));
                }
                //SR
                else if (rate.Rarity == 4)
                {
                    m_SR_Label.text = string.Format("{0}％", ToHalfAdjust(rate.Rate, 2));
                }
            }
            // The common UI is shown only after the rates arrive. On failure the user is sent to
            // the Home scene instead.
            CommonUIMain.Instance.ShowCommonUI(true, true, true);
        }, () =>
        {
            CommonUIMain.GotoNextScene("Home", false, null, null);
        });
    }

    //%ボタン　ページ連絡用
    public void OnPercentage()
    {
        // Each gacha type except 1 opens its own rate page. Type 1 and any other value return
        // without changing scene.
        if (m_Gacha.MstGacha.GachaType == 3)
        {
            GachaWebView.weburl = (string)ServerInfo.URLs.GachaProscout;
        }

        else if (m_Gacha.MstGacha.GachaType == 4)
        {
            GachaWebView.weburl = (string)ServerInfo.URLs.GachaWeapon;
        }

        else if (m_Gacha.MstGacha.GachaType == 2)
        {
            GachaWebView.weburl = (string)ServerInfo.URLs.GachaEvent;
        }

        else if (m_Gacha.MstGacha.GachaType == 5)
        {
            GachaWebView.weburl = (string)ServerInfo.URLs.GachaSpecail;
        }

        else
        {
            return;
        }

        // OnBack is handed over as the scene callback. It restores CurrentParameter so
        // StateInitialize can rebuild this panel.
        CommonUIMain.GotoNextScene("GachaWebView", false, null, OnBack);
    }

    public void OnPercentageOff()
    {
        CommonUIMain.Instance.ShowCommonUI(true, true, true);
    }


    //ガチャ回すときに確認するための枠、キャラの入った一枠回すとき
    public void OnCheckDialog()
    {
        // The flag is true when the owned tickets cover one pull's TradeItemNum. For example, 3
        // owned against a cost of 1 gives true, and 0 against 1 gives false.
        m_CheckDialog.SetData(m_Gacha, m_TicketNum >= m_Gacha.MstGacha.TradeItemNum ? true : false, 1);
        if (m_tutorialPhaseCtrl.IsShown)
        {
            m_tutorialPhaseCtrl.ShowNextStep();
        }
    }

    //ガチャ回すときに確認するための枠、10連ガチャ
    public void OnCheckDialogTen()
    {
        // For the ten-pull dialog the flag depends only on GachaType being 2, not on how many
        // tickets are owned.
        m_CheckDialog.SetData(m_Gacha, m_Gacha.MstGacha.GachaType == 2 ? true : false, 2);
    }

    //レア結晶追加
    public void OnCrystalShop()
    {
        CommonUIMain.GotoNextScene("Crystalshop", false, null, null);
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
    }

    //演出開始
    public void GachaMoiveStart(Belrador.System.API.GachaResponse gachares)
    {
        // Every panel is hidden, not just the active one, because the caller's panel choice is not
        // tracked.
        m_ProScout.SetActive(false);
        m_Weapon.SetActive(false);
        m_Friend.SetActive(false);
        m_Event.SetActive(false);
        m_EventBox.SetActive(false);
        m_Special.SetActive(false);
        m_SpecialBox.SetActive(false);
        m_CommonObj.SetActive(false);
        m_UICamera.SetActive(false);
        // The response must be stored before LoadData runs, because every MoiveUpdate step and
        // LotCheckDisp read it.
        m_GachaResponse = gachares;

        // The coroutine loads the movie and then installs MoiveUpdate as the state.
        StartCoroutine(LoadData());
    }

    //演出用Update
    void MoiveUpdate()
    {
        switch (m_MovieSequence)
        {
            case MOVIE_SEQUENCE.START:
                //m_LotMovieMotion.IsPlaying()と画面タッチは同時におこなう
                //画面中央をタッチした場合はリザルト画面を表示
                if (GameTouch.GetTouch(1))
                {
                    // Touching the centre skips the rest of the animation. The results are shown
                    // and the flow jumps to LIST.
                    LotCheckDisp();
                    m_MovieSequence = MOVIE_SEQUENCE.LIST;
                }
                else
                {
                    //モーションが再生中の場合モーションをスキップ
                    if (m_LotMovieMotion.IsPlaying())
                    {
                        //単発
                        if (m_GachaResponse.Data.Gacha_prizes.Length == 1)
                        {
                            // The motion is chosen from the single prize's rarity. Rarity 1 or
                            // lower plays N, and 2 plays R. Other rarities above 4 play nothing
                            // new but still move on to OPEN.
                            if (1 >= m_GachaResponse.Data.Gacha_prizes[0].Rarity)
                            {
                                m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.SINGLE_N);
                            }
                            else if (m_GachaResponse.Data.Gacha_prizes[0].Rarity == 2)
                            {
                                m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.SINGLE_R);
                            }
                            else if (m_GachaResponse.Data.Gacha_prizes[0].Rarity == 3)
                            {
                                // A rarity-3 prize shows the R motion when the roll falls in 0 to
                                // 4, which is 5 of 100 outcomes, and the HR motion otherwise.
                                int rand = UnityEngine.Random.Range(0, 100);
                                if (rand < 5)
                                {
                                    m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.SINGLE_R);
                                }
                                else
                                {
                                    m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.SINGLE_HR);
                                }
                            }
                            else if (m_GachaResponse.Data.Gacha_prizes[0].Rarity == 4)
                            {
                                // A rarity-4 roll over 0 to 999 splits into R for 0 to 9 (1%), HR
                                // for 10 to 499 (49%) and SR for 500 to 999 (50%).
                                int rand = UnityEngine.Random.Range(0, 1000);
                                if (rand < 10)
                                {
                                    m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.SINGLE_R);
                                }
                                else if (rand < 500)
                                {
                                    m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.SINGLE_HR);
                                }
                                else
                                {
                                    m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.SINGLE_SR);
                                }
                            }

                            // The card texture uses ChangeTexture's full image, not the small icon
                            // used on the result screen.
                            m_LotTexture.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = ChangeTexture(m_GachaResponse.Data.Gacha_prizes[0].PrizeType, m_GachaResponse.Data.Gacha_prizes[0].PrizeCode);
                            m_MovieSequence = MOVIE_SEQUENCE.OPEN;
                        }
                        //連発
                        else if (m_GachaResponse.Data.Gacha_prizes.Length == 10)
                        {
                            // Inactive children are included. The loop below writes texture[0] to
                            // texture[9], so the movie must contain at least ten UITexture
                            // children.
                            UITexture[] texture = m_LotTexture.GetComponentsInChildren<UITexture>(true);

                            // The highest rarity among the ten prizes decides the motion. Starting
                            // at 0 means a list of rarity-1 prizes ends at 1 and plays MULTI_N.
                            int rarity = 0; //最大のレア度を取得
                            int num = 0;

                            foreach (var prizes in m_GachaResponse.Data.Gacha_prizes)
                            {
                                texture[num].mainTexture = ChangeTexture(prizes.PrizeType, prizes.PrizeCode);
                                if (rarity < prizes.Rarity)
                                {
                                    rarity = prizes.Rarity;
                                }
                                num++;
                            }

                            // The thresholds and rolls match the single-pull branch, using the
                            // MULTI motions.
                            if (1 >= rarity)
                            {
                                m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_N);
                            }
                            else if (rarity == 2)
                            {
                                m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_R);
                            }
                            else if (rarity == 3)
                            {
                                int rand = UnityEngine.Random.Range(0, 100);
                                if (rand < 5)
                                {
                                    m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_R);
                                }
                                else
                                {
                                    m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_HR);
                                }
                            }
                            else if (rarity == 4)
                            {
                                int rand = UnityEngine.Random.Range(0, 1000);
                                if (rand < 10)
                                {
                                    m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_R);
                                }
                                else if (rand < 500)
                                {
                                    m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_HR);
                                }
                                else
                                {
                                    m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_SR);
                                }
                            }
                            // A prize count other than 1 or 10 matches neither branch, so the flow
                            // stays in START until the centre is touched.
                            m_MovieSequence = MOVIE_SEQUENCE.OPEN;
                        }
                    }

                }
                break;
            case MOVIE_SEQUENCE.OPEN:
                //画面中央をタッチした場合はリザルト画面を表示
                if (GameTouch.GetTouch(1))
                {
                    LotCheckDisp();
                    m_MovieSequence = MOVIE_SEQUENCE.LIST;
                }
                else
                {
                    //モーションが再生中の場合モーションスキップ
                    if (m_LotMovieMotion.IsPlaying())
                    {
                        if (m_GachaResponse.Data.Gacha_prizes.Length == 10)
                        {
                            // The scan always restarts at index 0 here. OPEN2 continues from where
                            // this scan stops.
                            m_SR_Open2_Count = 0;
                            for (int i = m_SR_Open2_Count; i < m_GachaResponse.Data.Gacha_prizes.Length; i++)
                            {
                                //SR以上の結果があった場合はSR以上が出現したカードめくりに更新
                                if (m_GachaResponse.Data.Gacha_prizes[i].Rarity == 4)
                                {
                                    // Only rarity exactly 4 triggers a reveal. The first one found
                                    // is shown on the card, and its index + 1 is stored for OPEN2.
                                    m_LotTexture.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = ChangeTexture(m_GachaResponse.Data.Gacha_prizes[i].PrizeType, m_GachaResponse.Data.Gacha_prizes[i].PrizeCode);
                                    m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_SR_2);
                                    m_MovieSequence = MOVIE_SEQUENCE.OPEN2;
                                    // For example, with rarity-4 prizes at indices 3 and 7, this
                                    // stores 4; OPEN2 then finds 7 and stores 8, and its next pass
                                    // finds none and shows the results.
                                    m_SR_Open2_Count = i + 1;   //真、次開くパネルのカウント
                                    return;
                                }
                            }
                        }
                        // A single pull, or a ten-pull with no rarity-4 prize, goes straight to
                        // the result list.
                        LotCheckDisp();
                        m_MovieSequence = MOVIE_SEQUENCE.LIST;
                    }
                }
                break;
            case MOVIE_SEQUENCE.OPEN2:
                //画面中央をタッチした場合はリザルト画面を表示
                if (GameTouch.GetTouch(1))
                {
                    LotCheckDisp();
                    m_MovieSequence = MOVIE_SEQUENCE.LIST;
                }
                else
                {
                    //モーションが再生中の場合モーションをスキップ
                    if (m_LotMovieMotion.IsPlaying())
                    {
                        // The scan starts after the last revealed prize, so each rarity-4 prize is
                        // revealed exactly once.
                        for (int i = m_SR_Open2_Count; i < m_GachaResponse.Data.Gacha_prizes.Length; i++)
                        {
                            //2度目以降SR以上が出現した場合の処理
                            if (m_GachaResponse.Data.Gacha_prizes[i].Rarity == 4)
                            {
                                m_LotTexture.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = ChangeTexture(m_GachaResponse.Data.Gacha_prizes[i].PrizeType, m_GachaResponse.Data.Gacha_prizes[i].PrizeCode);
                                //モーションが SR_2　ならば SR_2_1　を
                                //モーションが SR_2_1　ならば SR_2　を実行して振動させてSRが存在することを演出
                                //10連ガチャ演出中のSR_2演出でバグの原因になっているのでmotionはm_MovieSequence = MOVIE_SEQUENCE.OPEN2で開始すること
                                if (m_LotMovieMotion.GetStateNumber() == (int)MOVIE_MOTION.MULTI_SR_2)
                                {
                                    // The motion alternates between SR_2 and SR_2_1 so each
                                    // further reveal restarts a motion. If the current state is
                                    // neither, no motion is started, but the index still advances.
                                    m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_SR_2_1);
                                }
                                else if (m_LotMovieMotion.GetStateNumber() == (int)MOVIE_MOTION.MULTI_SR_2_1)
                                {
                                    m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MULTI_SR_2);
                                }
                                m_SR_Open2_Count = i + 1;   //真、次開くパネルのカウント
                                return;
                            }
                        }
                        LotCheckDisp();
                        m_MovieSequence = MOVIE_SEQUENCE.LIST;
                    }
                }
                break;
            case MOVIE_SEQUENCE.LIST:
                // LIST lasts one frame: it moves to WAIT and shows the tutorial step. WAIT then
                // holds until OnListButton sets END.
                m_MovieSequence = MOVIE_SEQUENCE.WAIT;
                if (m_tutorialPhaseCtrl.IsShown)
                {
                    m_tutorialPhaseCtrl.ShowCurrentStep();
                }
                break;
            case MOVIE_SEQUENCE.WAIT:
                break;
            case MOVIE_SEQUENCE.END:
                //ガチャシーンに戻ってきたときに表示するために戻す
                m_CommonObj.SetActive(true);
                //ガチャが終了したので手持ちチケットを取り直す
                CommonUI.ReloadUserStatus((user) => {
                    //演出終了後BGMを戻す
                    SoundManager.Instance.PlayBGM(SoundManager.BGM_02_MAIN, true);
                    // State returns to StateInitialize only after the reload finishes, so the
                    // rebuilt panel reads the updated ticket count.
                    m_state = StateInitialize;
                }, false);
                if (m_tutorialPhaseCtrl.IsShown)
                {
                    m_tutorialPhaseCtrl.ShowNextStep();
                }

                // NONE does nothing, so MoiveUpdate stays installed but idle until the reload
                // callback replaces it.
                m_MovieSequence = MOVIE_SEQUENCE.NONE;
                break;
        }
    }
    //報酬種別ごとにテクスチャを取得する
    Texture ChangeTexture(int no, string str)
    {
        // The texture stays null for type 5, for an element name other than the five listed, and
        // for any type outside 1 to 9.
        Texture texture = null;
        //ゴールド
        if (no == 1)
        {
            texture = OtherItem.Gold.ImageTexture;
        }
        //チケット
        else if (no == 2)
        {
            MstItem ticket = MstItem.FindByCode(str);
            texture = ticket.Image;
        }
        //魔法石
        else if (no == 3)
        {
            switch (str)
            {
                case "fire":
                    texture = OtherItem.ElementFire.ImageTexture;
                    break;
                case "water":
                    texture = OtherItem.ElementWater.ImageTexture;
                    break;
                case "thunder":
                    texture = OtherItem.ElementThunder.ImageTexture;
                    break;
                case "light":
                    texture = OtherItem.ElementLight.ImageTexture;
                    break;
                case "dark":
                    texture = OtherItem.ElementDark.ImageTexture;
                    break;
                default:
                    break;
            }
        }
        //武器
        else if (no == 4)
        {
            MstItem weapon = MstItem.FindByCode(str);
            texture = weapon.Image;
        }
        //ドロップ宝箱（オーパーツ）
        else if (no == 5)
        {
            // Type 5 only logs an error and returns a null texture.
            Debug.LogError("ドロップ宝箱（オーパーツ）");
        }
        //アイテム
        else if (no == 6)
        {
            MstItem item = MstItem.FindByCode(str);
            texture = item.Image;
        }
        //キャラ
        else if (no == 7)
        {
            MstUnit unit = MstUnit.FindByCode(str);
            texture = unit.Image;
        }
        //経験値素材
        else if (no == 8)
        {
            texture = MstEvolveMaterial.FindByCode(str).IconTexture;
        }
        //限界突破素材
        else if (no == 9)
        {
            texture = MstEvolveMaterial.FindByCode(str).IconTexture;
        }

        return texture;
    }

    //演出終了後画像アイコン表示用
    void LotCheckDisp()
    {
        //演出終了のSEを止める
        SoundManager.Instance.StopAllSE();
        // LotCheckDisp ends the animation in every path: it stops SEs, restores the background and
        // camera, and destroys the movie object last.
        m_Bg.SetActive(true);

        m_UICamera.SetActive(true);
        GameObject obj;
        // Exactly one prize uses the single window, and any other count uses the ten window.
        if (m_GachaResponse.Data.Gacha_prizes.Length == 1)
        {
            obj = m_LotCheckWindow;

            m_LotCheckWindow.SetActive(true);
        }
        //10連
        else
        {
            obj = m_LotTenCheckWindow;
            m_LotTenCheckWindow.SetActive(true);
        }
        // The array is rebuilt on every call, and OnListButton destroys whatever it holds.
        m_CheckIcon = new GameObject[m_GachaResponse.Data.Gacha_prizes.Length];
        //画像設定
        for (int i = 0; i < m_GachaResponse.Data.Gacha_prizes.Length; i++)
        {
            m_CheckIcon[i] = ChangeIcon(obj, m_GachaResponse.Data.Gacha_prizes[i].PrizeType, m_GachaResponse.Data.Gacha_prizes[i].PrizeCode, m_GachaResponse.Data.Gacha_prizes[i].PrizeNum, m_GachaResponse.Data.Gacha_prizes[i].is_send_box);
            if (m_CheckIcon.Length == 1)
            {
                m_CheckIcon[i].transform.localPosition = Vector3.zero;
            }
            else
            {
                // checkwindowpos has ten slots in rows of 2, 4 and 4, so the index must stay below
                // 10. A single icon is centred instead.
                m_CheckIcon[i].transform.localPosition = checkwindowpos[i];
            }
            m_CheckIcon[i].transform.localScale = Vector3.one;
            // Characters (type 7) and weapons (type 4) carry their own icon components, so touch
            // is disabled on those components.
            if (m_GachaResponse.Data.Gacha_prizes[i].PrizeType == 7)
            {
                m_CheckIcon[i].GetComponent<UnitIcon>().DisableTouch = true;
            }
            else if (m_GachaResponse.Data.Gacha_prizes[i].PrizeType == 4)
            {
                m_CheckIcon[i].GetComponent<ItemIcon>().DisableTouch = true;
            }
        }

        // The movie is destroyed only after the icons are built, because m_LotMovieObj is not
        // needed once the results are shown.
        Destroy(m_LotMovieObj);
    }

    //報酬種別ごとにアイコンを生成する（ボックスへ直送された場合はラベルを付ける）
    GameObject ChangeIcon(GameObject parentobj, int no, string str, int num, bool box)
    {
        // Returns null for type 5 or an unknown type. The box label step below expects obj to be
        // set.
        GameObject obj = null;

        //ゴールド
        if (no == 1)
        {
            // Gold, elements, items, tickets and materials use a generic ItemIcon parented
            // directly. Only gold and element stones show a count.
            var item = ItemIcon.CreateItemIcon(parentobj);
            item.IconTexture = OtherItem.Gold.IconTexture;
            item.DisableTouch = true;
            item.SetNumber(num);
            obj = item.gameObject;
        }
        //チケット
        else if (no == 2)
        {
            var item = ItemIcon.CreateItemIcon(parentobj);
            item.IconTexture = MstItem.FindByCode(str).IconTexture;

            item.DisableTouch = true;
            obj = item.gameObject;
        }
        //魔法石
        else if (no == 3)
        {
            // An element name other than the five listed leaves the stone texture null, but the
            // icon is still created and numbered.
            Texture stone = null;
            if ("fire" == str)
            {
                stone = OtherItem.ElementFire.IconTexture;
            }
            else if ("water" == str)
            {
                stone = OtherItem.ElementWater.IconTexture;
            }
            else if ("thunder" == str)
            {
                stone = OtherItem.ElementThunder.IconTexture;
            }
            else if ("light" == str)
            {
                stone = OtherItem.ElementLight.IconTexture;
            }
            else if ("dark" == str)
            {
                stone = OtherItem.ElementDark.IconTexture;
            }
            var item = ItemIcon.CreateItemIcon(parentobj);
            item.IconTexture = stone;
            item.DisableTouch = true;
            item.SetNumber(num);
            obj = item.gameObject;
        }
        //武器
        else if (no == 4)
        {
            MstItem weapon = MstItem.FindByCode(str);
            Weapon icon = new Weapon(weapon.Code, weapon.ElementType);
            // The weapon icon is created under this object and then moved under the result window.
            obj = ItemIcon.CreateInstance(icon, this.gameObject);
            obj.transform.parent = parentobj.transform;
            obj.GetComponent<ItemIcon>().DisableTouch = true;
        }
        //ドロップ宝箱（オーパーツ）
        else if (no == 5)
        {
            Debug.LogError("ドロップ宝箱（オーパーツ）");
        }
        //アイテム
        else if (no == 6)
        {
            var item = ItemIcon.CreateItemIcon(parentobj);
            item.IconTexture = MstItem.FindByCode(str).IconTexture;
            item.DisableTouch = true;
            obj = item.gameObject;
        }
        //キャラ
        else if (no == 7)
        {
            MstUnit unit = MstUnit.FindByCode(str);
            // The unit is built with a level of 1 and a numeric value of 0 for its first argument,
            // and rarity and element from the master data, to draw the icon.
            Unit icon = new Unit(0, unit.Code, unit.ElementType, unit.Rarity, 1);
            obj = UnitIcon.CreateInstance(icon, null, this.gameObject);
            obj.transform.parent = parentobj.transform;
            obj.GetComponent<UnitIcon>().DisableTouch = true;
        }
        //経験値素材
        else if (no == 8)
        {
            var item = ItemIcon.CreateItemIcon(parentobj);
            item.IconTexture = MstEvolveMaterial.FindByCode(str).IconTexture;
            item.DisableTouch = true;
            obj = item.gameObject;
        }
        //限界突破素材
        else if (no == 9)
        {
            var item = ItemIcon.CreateItemIcon(parentobj);
            item.IconTexture = MstEvolveMaterial.FindByCode(str).IconTexture;
            item.DisableTouch = true;
            obj = item.gameObject;
        }

        if (box)
        {
            GameObject box_obj = (GameObject)GameObject.Instantiate(m_BoxLabel);
            box_obj.SetActive(true);
            box_obj.transform.parent = obj.transform;
            // The box label is placed 55 units below the icon's centre to mark a prize sent to the
            // box.
            box_obj.transform.localPosition = new Vector3(0, -55f, 0);
        }

        if(null==obj)
        {
            Debug.LogError(no);
        }

        return obj;
    }

    IEnumerator LoadData()
    {
        // The movie asset is chosen from the gacha type through Lot_Moive, for example type 3
        // loads "Lot_Scout".
        GameObject gachaMovie = PersistentAssetLoader.GetMovie(Lot_Moive[m_Gacha.MstGacha.GachaType - 1]);

        // Waits one frame after loading before reading the movie's Motion and LotTexture children.
        yield return null;

        m_LotMovieObj = gachaMovie;
        m_LotMovieMotion = gachaMovie.GetComponentInChildren<Motion>();
        m_LotTexture = gachaMovie.transform.FindChild("movie_base/LotTexture").gameObject;
        // The intro motion is MOVIE01 for a roll of 0 to 29 (30%) and MOVIE00 otherwise.
        int rand = UnityEngine.Random.Range(0, 100);
        if (rand < 30)
        {
            m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MOVIE01);
        }
        else
        {
            m_LotMovieMotion.MotionPlay((int)MOVIE_MOTION.MOVIE00);
        }

        m_MovieSequence = MOVIE_SEQUENCE.START;
        SoundManager.Instance.PlayBGM(SoundManager.BGM_08_GACHA, true);

        // From the next frame, Update drives MoiveUpdate, starting in the START step set above.
        m_state = MoiveUpdate;

        m_Bg.SetActive(false);
    }

    //演出終了後リスト画面を押したときに消すために
    public void OnListButton()
    {
        // Clears the result icons built by LotCheckDisp before ending the sequence, so the next
        // draw starts with no leftover icons.
        foreach (var obj in m_CheckIcon)
        {
            Destroy(obj);
        }
        m_LotCheckWindow.SetActive(false);
        m_LotTenCheckWindow.SetActive(false);
        // END is handled on the next frame by MoiveUpdate, which reloads the user's status and
        // restarts StateInitialize.
        m_MovieSequence = MOVIE_SEQUENCE.END;
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
    }

    public void OnBoxDisp()
    {
        m_BoxContent.SetStart(m_Gacha.MstGacha.Code);
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
    }

    public void OnBoxReset()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02);
        // The common UI stays hidden while the dialog is open. Every outcome (yes with success,
        // yes with failure, or no) shows it again.
        CommonUIMain.Instance.HideCommonUI(true, true, true, true);
        YesNoDialog.Open(gameObject, "確認", "ボックスガチャをリセットします。", OnBoxResetYes, OnBoxResetNo);
    }

    private void OnBoxResetYes()
    {
        // On success the user confirms a completion dialog before the common UI comes back. On
        // failure it comes back at once.
        Server.Instance.GachasResetGainedBoxPrize(m_Gacha.MstGacha.Code, (Belrador.System.API.GachasResetGainedBoxPrizesResponse res) =>
        {
            OkDialog.Open(gameObject, "リセット完了", "ボックスガチャをリセットしました", () => {
                CommonUIMain.Instance.ShowCommonUI(true, true, true);
            });
        }, () =>
        {
            CommonUIMain.Instance.ShowCommonUI(true, true, true);
        });
    }

    private void OnBoxResetNo()
    {
        CommonUIMain.Instance.ShowCommonUI(true, true, true);
    }

    public void OnBack(BelradorUIMain self)
    {
        // Restoring the parameter lets StateInitialize, run on the next frame, read this gacha
        // again.
        CommonUIMain.CurrentParameter = m_Gacha;
        m_state = StateInitialize;
    }
}
