/*
 * Shows a confirmation dialog before a gacha draw and sends the draw to the server once the player
 * confirms. SetData must run first: it stores the gacha, ticket flag, draw type and resolved
 * price, picks the currency icon and texts, hides the common UI, opens the dialog and wires the
 * yes/no handlers. OnFixGachaButton then reuses that stored state for the request, hiding
 * GachaMain while it runs and showing it again in each of the three callbacks. The tutorial
 * controller arrives asynchronously from Awake, and confirming does nothing until it has.
 */
using System;
using System.Linq;
using UnityEngine;
using Belrador.System.API;
using UnityEngine.SceneManagement;

public class GachaDialog : YesNoDialog
{
    /// <summary>ガシャメインを参照するあれ</summary>
    [SerializeField]
    private GachaMain m_GachaMain;

    /// <summary>クリスタルを参照する変数です。</summary>
    [SerializeField]
    private GameObject m_IconCrystal;
    /// <summary>チケットを参照する変数です。</summary>
    [SerializeField]
    private GameObject m_IconTicket;
    /// <summary>フレンドポイントを参照する変数です。</summary>
    [SerializeField]
    private GameObject m_IconHeart;
    /// <summary>イベントポイントを参照する変数です。</summary>
    [SerializeField]
    private GameObject m_IconEvent;

    /// <summary>コンテニューのラベルを変数に代入するよ</summary>
    [SerializeField]
    private UILabel m_HaveLabel;
    /// <summary>コンテニューの数値ラベルを変数に代入するよ</summary>
    [SerializeField]
    private UILabel m_HaveNumberLabel;
    /// <summary>コンテニューのラベルを変数に代入するよ</summary>
    [SerializeField]
    private UILabel m_ConsumptionLabel;
    /// <summary>コンテニューの数値ラベルを変数に代入するよ</summary>
    [SerializeField]
    private UILabel m_ConsumptionNumberLabel;
    /// <summary>コンテニューの後に書かれているラベルを代入するよ</summary>
    [SerializeField]
    private UILabel m_ConsumptionAfterLabel;
    /// <summary>ガシャの名前ラベル</summary>
    [SerializeField]
    private UILabel m_GachaLabel;
    /// <summary>ガシャの回数ラベル</summary>
    [SerializeField]
    private UILabel m_GachaNumberLabel;
    /// <summary>ガシャの名前ラベル</summary>
    [SerializeField]
    private UILabel m_TitleLabel;

    // ガシャ風船
    [SerializeField]
    private GameObject m_TenBallon;

    /// <summary>ガシャの構造体</summary>
    private Gacha m_Gacha;
    /// <summary>チケットを持っているかどうかの判別</summary>
    private bool m_Ticket;
    /// <summary>ガシャのチケットの回数図</summary>
    private int m_GachaType;
    /// <summary>ガシャの回削石の値段</summary>
    private int m_GachaPaice;
    // チュートリアルのさまざな用途で使うよ～
    private TutorialPhaseController m_phaseCtl;

    // 準備完了
    private bool m_init = false;

    protected override void Awake()
    {
        base.Awake();

        // m_init becomes true only inside this callback, after m_phaseCtl is assigned, so the
        // early return in OnFixGachaButton keeps m_phaseCtl from being read before it exists.
        TutorialPhaseController.GetInstanceAsync(this, ctl =>
        {
            m_phaseCtl = ctl;
            m_init = true;
        });
    }
    /// <summary>
    /// ガシャの準備です。
    /// </summary>
    /// <param name="gacha"></param>
    /// <param name="ticket"></param>
    /// <param name="gachatype"></param>
    public void SetData(Gacha gacha, bool ticket, int gachatype)
    {
        m_Gacha = gacha;

        m_Ticket = ticket;

        m_GachaType = gachatype;

        m_IconCrystal.SetActive(false);
        m_IconTicket.SetActive(false);
        m_IconHeart.SetActive(false);
        m_IconEvent.SetActive(false);

        // 開催中のキャンペーンを調べます。
        MstGachaCampaign[] mstCampaigns = MstGachaCampaign.FindByCodeWithCurrentDate(m_Gacha.MstGacha.Code);

        // If gachatype is neither Single nor Continuity, both counts stay 0 and m_GachaPaice keeps
        // whatever an earlier call left in it.
        int gachaCount = 0;
        int tradeItemNum = 0;
        if (m_GachaType == (int)Gacha.GachaType.Single)
        {
            gachaCount = 1;
            m_GachaPaice = m_Gacha.MstGacha.Price;

            tradeItemNum = m_Gacha.MstGacha.TradeItemNum;

        }
        else if (m_GachaType == (int)Gacha.GachaType.Continuity)
        {
            gachaCount = m_Gacha.MstGacha.ChainCount;
            m_GachaPaice = m_Gacha.MstGacha.ChainPrice;

            // The consecutive ticket cost is always ten times the single cost, not ChainCount
            // times it; for example, TradeItemNum 1 gives 10 tickets.
            tradeItemNum = m_Gacha.MstGacha.TradeItemNum * 10;
        }
        // 開催中のキャンペーンで値段が変更されているかを確認
        foreach (var campaign in mstCampaigns)
        {
            if (campaign.GachaCampaignType == (int)Gacha.GachaCampaignType.Alld)
            {
                if (m_GachaType == (int)Gacha.GachaType.Single)
                {
                    m_GachaPaice = campaign.Price;
                }
                else if (m_GachaType == (int)Gacha.GachaType.Continuity)
                {
                    m_GachaPaice = campaign.ChainPrice;
                }
            }
        }

        m_GachaNumberLabel.text = gachaCount.ToString();
        m_GachaLabel.text = string.Format("{0}を", m_Gacha.MstGacha.Name);
        // For a gacha named X with ChainCount 10 this gives "X 10連"; a single draw gives "X 1連".
        m_TitleLabel.text = string.Format("{0} {1}連", m_Gacha.MstGacha.Name, gachaCount);


        if (m_GachaType == (int)Gacha.GachaType.Continuity)
        {
            m_TenBallon.SetActive(true);
        }
        else
        {
            m_TenBallon.SetActive(false);
        }

        // The master GachaType is compared against GachaCampaignType values in order: Normal uses
        // friend points, Event uses tickets, then the caller's ticket flag selects tickets, and
        // anything else falls back to crystals.
        if (m_Gacha.MstGacha.GachaType == (int)Gacha.GachaCampaignType.Normal)
        {
            m_IconHeart.SetActive(true);

            m_HaveLabel.text = "ポイント所持";
            m_HaveNumberLabel.text = DataManager.Instance.User.FriendPoint.ToString();
            m_ConsumptionLabel.text = "フレンドポイントを";
            m_ConsumptionAfterLabel.text = "使用して";

            // 1日1回無料
            if (!DataManager.Instance.User.GetGachaFreeOnceDay(m_Gacha.MstGacha.Code))
            {
                m_ConsumptionNumberLabel.text = "0";
            }
            else
            {
                m_ConsumptionNumberLabel.text = string.Format("{0}", m_GachaPaice);
            }

        }
        else if (m_Gacha.MstGacha.GachaType == (int)Gacha.GachaCampaignType.Event)
        {
            m_IconTicket.SetActive(true);

            m_HaveLabel.text = "枚所持";
            m_HaveNumberLabel.text = DataManager.Instance.GetTicketsCount(m_Gacha.MstGacha.TradeItemCode).ToString();
            m_ConsumptionLabel.text = "チケットを";
            m_ConsumptionNumberLabel.text = tradeItemNum.ToString();

            m_ConsumptionAfterLabel.text = "枚使用して";

            // Forces a ticket draw for event gachas, so the server request uses tickets even if
            // the caller passed false.
            m_Ticket = true;
        }
        else if (m_Ticket)
        {
            m_IconTicket.SetActive(true);

            m_HaveLabel.text = "枚所持";
            m_HaveNumberLabel.text = DataManager.Instance.GetTicketsCount(m_Gacha.MstGacha.TradeItemCode).ToString();
            m_ConsumptionLabel.text = "チケットを";
            m_ConsumptionNumberLabel.text = tradeItemNum.ToString();


            m_ConsumptionAfterLabel.text = "枚使用して";
        }
        else
        {

            m_IconCrystal.SetActive(true);
            m_HaveLabel.text = "個所持";
            m_HaveNumberLabel.text = DataManager.Instance.User.Crystal.ToString();
            m_ConsumptionLabel.text = "クリスタルを";
            m_ConsumptionNumberLabel.text = string.Format("{0}", m_GachaPaice);
            m_ConsumptionAfterLabel.text = "個使用して";
        }

        CommonUIMain.Instance.HideCommonUI(true, true, true, true);
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        Show(null);
        SetYesClicked(OnFixGachaButton, false);
        SetNoClicked(OnReturnButton, false);

    }

    /// <summary>サーバーとお話しするー</summary>
    private void OnFixGachaButton()
    {
        if (!m_init)
            return;

        // GachaMain stays hidden while the request is pending; the success, crystal shortage and
        // failure callbacks each make it active again.
        m_GachaMain.gameObject.SetActive(false);

        Server.Instance.Gacha(m_Gacha.MstGacha.GetGachaTypeString(), m_Gacha.MstGacha.Code, m_GachaType, m_GachaPaice, m_Ticket, (GachaResponse gachaRes) =>
        {
            Debug.Log("gachaRes: " + gachaRes.ToString());

            // During the tutorial a successful draw advances to the next phase before the result
            // movie starts.
            if (m_phaseCtl.IsShown)
            {
                m_phaseCtl.ShowNextPhase(null, true, false);
                m_phaseCtl.OverrideEvent<GachaDialog>(this, null);
            }

            m_GachaMain.gameObject.SetActive(true);

            // The movie is started only after GachaMain is active again, since it is driven by
            // that object.
            m_GachaMain.GachaMoiveStart(gachaRes);
        }, () =>
        {

            m_GachaMain.gameObject.SetActive(true);

            // Second callback, crystal shortage: asks whether to buy crystals; yes opens the
            // crystal shop through GachaMain, no restores the common UI.
            YesNoDialog.Open(gameObject, "クリスタル不足", "クリスタルが足りません。\nクリスタルを購入しますか？", () =>
            {


                m_GachaMain.OnCrystalShop();
            }, () =>
            {
                CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
            });

        }, () =>
        {

            // Third callback restores both the common UI hidden in SetData and GachaMain.
            CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
            m_GachaMain.gameObject.SetActive(true);
        });

        // Runs once the Server.Gacha call returns, hiding the current tutorial step while the draw
        // is handled.
        if (m_phaseCtl.IsShown)
        {
            m_phaseCtl.HideCurrentStep();
        }
    }

    /// <summary>キャンセルボタンを押したよ～～ん</summary>
    private void OnReturnButton()
    {
        // Cancel only brings back the common UI that SetData hid; no request is sent and no stored
        // state is reset.
        CommonUIMain.Instance.ShowCommonUI(true, true, true, false);
    }
}
