/*
 * Runs the crystal shop screen as a per-frame state machine on top of the PurchaseProcedure on the
 * same object. First it loads products into the grid, then asks PurchaseProcedure to check for an
 * unfinished earlier purchase, polls its IsBusy until that check resolves, and then shows age
 * verification. PurchaseProcedure reports results back through the IShopMainUI methods here, which
 * open the result and retry dialogs. IsInitialized blocks every button until both loading and the
 * age check are done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using Belrador.Extensions;

/// <summary>
/// クリスタルショップ画面のメイン
/// </summary>
/// <seealso cref="IShopMainUI" />
public class CrystalShopMain : BelradorUIMain, IShopMainUI
{
    #region SerializeField

    /// <summary>
    /// クリスタルプレハブ
    /// </summary>
    [SerializeField]
    private GameObject m_crystalPrefab = null;

    /// <summary>
    /// グリッド
    /// </summary>
    [SerializeField]
    private UIGrid m_grid = null;

    #endregion // SerializeField

    #region Field

    /// <summary>
    /// 購入手続き
    /// </summary>
    private PurchaseProcedure m_purchaseProc;

    /// <summary>
    /// 現在のステート
    /// </summary>
    private System.Action m_currentState;

    /// <summary>
    /// 年齢認証完了したかどうか
    /// </summary>
    private bool m_isAgeVerifyFinished = false;

    /// <summary>
    /// アイテムのロードが完了したかどうか
    /// </summary>
    private bool m_isLoadItemFinished = false;

    #endregion // Field

    protected override void Awake()
    {
        base.Awake();
        // PurchaseProcedure must be on this same GameObject. Its Update throws while a step is
        // pending and shopMain is unset, so the link is made here, before any step can run.
        m_purchaseProc = GetComponent<PurchaseProcedure>();
        m_purchaseProc.shopMain = this;
    }

    /// <summary>
    /// Starts this instance.
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());
        CommonUIMain.Instance.HideCommonUI(true, true, true, true);
        m_currentState = State_LoadShopItems;
    }

    /// <summary>
    /// Updates this instance.
    /// </summary>
    void Update()
    {
        if (m_currentState != null)
        {
            // Each state either clears m_currentState before starting asynchronous work, so it
            // runs only once, or sets the next state, which runs on the following frame.
            m_currentState();
        }
    }

    /// <summary>
    /// アイテムをロードしてグリッドに表示する
    /// </summary>
    private void State_LoadShopItems()
    {
        // Cleared first so Update does not send another shop list request every frame while this
        // one is in flight.
        m_currentState = null;

        m_purchaseProc.LoadShopItems((crystals) =>
        {
            GameObjectUtil.ClearGrid(m_grid);

            foreach (var i in crystals)
            {
                var frame = Instantiate(m_crystalPrefab) as GameObject;
                m_grid.AddChild(frame.transform);
                frame.transform.localScale = Vector3.one;

                var itemFrame = frame.GetComponent<ItemFrameController>();
                itemFrame.Item = i;
                // Each frame's button routes to OnPurchase, which reads the product back from the
                // frame's Item.
                itemFrame.OnSubmit = OnPurchase;
                itemFrame.FrameType = ItemFrameController.FrameTypeEnum.CrystalShop;
            }

            m_grid.Reposition();

            m_isLoadItemFinished = true;

            // The check starts only after the grid is built. The wait state advances when IsBusy
            // drops: at once if nothing is unfinished, or later when AbortPayment, a cancelled
            // payment or a successful validation clears it.
            m_purchaseProc.CheckPurchaseStatus();
            m_currentState = State_WaitForPurchaseCheck;
        });
    }

    /// <summary>
    /// Check Purchase Status が完了するまで待機
    /// </summary>
    private void State_WaitForPurchaseCheck()
    {
        if (m_purchaseProc.IsBusy) return;
        m_currentState = State_AgeVerification;
    }

    /// <summary>
    /// 年齢認証を表示する
    /// </summary>
    private void State_AgeVerification()
    {
        m_currentState = null;
        // The common UI stays hidden during the age dialog. The permit path shows it again and
        // sets the flag that completes IsInitialized; refusal leaves the screen through
        // ExecuteBack.
        CommonUIMain.Instance.HideCommonUI(true, true, true, true);
        m_purchaseProc.ShowAgeVerification(
            () =>
            {
                CommonUIMain.Instance.ShowCommonUI();
                m_isAgeVerifyFinished = true;
            },
            () =>
            {
                CommonUIMain.Instance.ExecuteBack();
            });
    }

    /// <summary>
    /// 初期化完了を検査
    /// </summary>
    protected override bool IsInitialized
    {
        get { return base.IsInitialized && m_isLoadItemFinished && m_isAgeVerifyFinished; }
    }

    /// <summary>
    /// Purchase Statusチェック完了
    /// </summary>
    public void OnStatusCheckSucceeded()
    {

    }

    /// <summary>
    /// 購入不可
    /// </summary>
    public void OnPurchaseNotAllowed()
    {
    }

    /// <summary>
    /// 購入手続きに失敗した時に呼ばれます。会計を再開するかどうかを表示します
    /// </summary>
    public void OnPurchaseFailure()
    {
        // Shown when a stored purchase stopped before payment succeeded. Resume retries payment
        // for the restored product; cancel records a cancellation and clears the busy flags.
        YesNoDialog.Open(gameObject, "クリスタルショップ", "前回のクリスタル購入が完了していません、\n購入処理を再開しますか？", "再開する", "購入キャンセル",
       () =>
       {
           m_purchaseProc.StartPayment();

       },
       () =>
       {
           m_purchaseProc.AbortPayment();
       });
    }

    /// <summary>
    /// 購入によるクリスタルの付与に失敗した時に呼ばれます。クリスタルの付与を再開するかどうかを表示します
    /// </summary>
    public void OnValidationFailure()
    {
        // Shown when payment went through but the crystals were not granted. Resume reruns receipt
        // validation; "later" only clears the purchasing flag, so the stored state is found again
        // on the next check.
        YesNoDialog.Open(gameObject, "クリスタルショップ", "前回のクリスタル購入によるクリスタル付与が完了していません、\nクリスタル付与を再開しますか？", "再開する", "あとで",
          () =>
          {
              m_purchaseProc.StartValidation();
          },
          () =>
          {
              m_purchaseProc.PendingPurchase();
          });
    }

    /// <summary>
    /// クリスタル購入成功
    /// </summary>
    public void OnPurchaseSucceeded()
    {
        OkDialog.Open(gameObject, "クリスタルショップ", "クリスタルの購入が完了しました。");

        CommonUI.ReloadUserStatus(null, false);
    }

    /// <summary>
    /// クリスタル購入キャンセル
    /// </summary>
    public void OnPaymentCancelled()
    {
        OkDialog.Open(gameObject, "クリスタルショップ", "クリスタルの購入はキャンセルされました。");
    }

    /// <summary>
    /// アイテム購入
    /// </summary>
    /// <param name="itemFrame">アイテム画像</param>
    public void OnPurchase(ItemFrameController itemFrame)
    {
        // Ignored until IsInitialized is true. That includes a finished age check, so
        // PurchaseProcedure has a selected age before its purchasability check.
        if (!IsInitialized) return;

        m_purchaseProc.Purchase(itemFrame.Item as ShopItem);
    }

    /// <summary>
    /// クリスタル利用規約を開く
    /// </summary>
    public void OnPolicy()
    {
        if (!IsInitialized) return;
        m_purchaseProc.OpenPolicy();
    }

    /// <summary>
    /// 特定商取引に基づく表示を開く
    /// </summary>
    public void OnTransactionAct()
    {
        if (!IsInitialized) return;
        m_purchaseProc.OpenTransactionAct();
    }

    /// <summary>
    /// 資金決済法に基づく表示を開く
    /// </summary>
    public void OnFundsTransferAct()
    {
        if (!IsInitialized) return;
        m_purchaseProc.OpenFundsTransferAct();
    }

}
