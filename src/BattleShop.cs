/*
 * Runs the in-battle crystal shop as a small state machine driven from Update through the m_state
 * delegate. SetStart resets the screen and asks the purchase procedure for a status check. Each
 * frame then polls until the procedure is no longer busy, shows the age check, and on success
 * loads the item list once into the grid. The IShopMainUI callbacks answer purchase outcomes with
 * dialogs, and the legal-document buttons do nothing until the age check has passed. OnEnd stops
 * the state machine, hides the shop and brings the pause UI back.
 */
using System;
using UnityEngine;
using Belrador.System;
using Belrador.System.API;

/// <summary>
/// バトル内クリスタルショップ
/// </summary>
public class BattleShop : MonoBehaviour, IShopMainUI
{
    #region member
    /// <summary>
    /// バトルUI一時停止スクリプトを割り当てます。
    /// </summary>
    [SerializeField]
    private BattleUIPause m_BattleUIPause;
    /// <summary>
    /// クリスタル購入プロシージャを割り当てます。
    /// </summary>
    [SerializeField]
    private PurchaseProcedure m_purchaseProc;
    /// <summary>
    /// 表示するサンプルの枠オブジェクトを割り当てます。
    /// </summary>
    [SerializeField]
    private GameObject m_CrystalFrame;
    /// <summary>
    /// クリスタル購入品をリストで表示するための UIGrid を割り当てます。
    /// </summary>
    [SerializeField]
    private UIGrid m_Grid;
    /// <summary>
    /// 購入品リスト表示した際の ScrollView を割り当てます。
    /// </summary>
    [SerializeField]
    private UIScrollView m_View;
    /// <summary>
    /// 透かせないオブジェクトが割り当てます。
    /// </summary>
    [SerializeField]
    private GameObject[] m_IgnoreObj;
    /// <summary>
    /// Update 処理を更新するデリゲート状態。
    /// </summary>
    private Action m_state;
    /// <summary>
    /// 年齢確認の完了フラグ。
    /// true の場合 規約 / 特商法 / 資金決済法の表示を可能にします。
    /// </summary>
    private bool m_isAgeVerifyFinished;
    #endregion // member
    #region method

    /// <summary>
    /// オブジェクト生成を行います。
    /// </summary>
    private void Awake()
    {
        // Gives the purchase procedure a reference back to this shop before any purchase call is
        // made; every purchase step below goes through this same procedure.
        m_purchaseProc.shopMain = this;
    }

    /// <summary>
    /// 各フレーム更新処理を行います。
    /// </summary>
    private void Update()
    {
        // m_state is null whenever the shop is idle, so a closed or fully loaded shop does no
        // per-frame work.
        if (null != m_state)
        {
            m_state();
        }
    }

    /// <summary>
    /// アイテムをロードして画面に表示します。
    /// </summary>
    private void LoadShopItems()
    {
        // These objects stay hidden while the list is rebuilt; the callback turns them back on
        // once the grid is filled.
        foreach (GameObject go in m_IgnoreObj)
        {
            go.SetActive(false);
        }
        // Everything that needs the items is done inside the callback, which receives the loaded
        // crystals from the procedure.
        m_purchaseProc.LoadShopItems((crystals) =>
        {
            // Clears frames left from an earlier load so items are not listed twice.
            GameObjectUtil.ClearGrid(m_Grid);
            foreach (ShopItem item in crystals)
            {
                // Each item gets its own copy of the template frame, switched on explicitly before
                // it joins the grid.
                var go = (GameObject)Instantiate(m_CrystalFrame);
                go.SetActive(true);
                m_Grid.AddChild(go.transform);
                // Scale is reset after parenting so the frame keeps unit scale under the grid.
                go.transform.localScale = Vector3.one;
                var frame = go.GetComponent<BattleCrystalShopFrame>();
                frame.SetItem(m_purchaseProc, item);
            }
            m_Grid.Reposition();
            foreach (GameObject go in m_IgnoreObj)
            {
                go.SetActive(true);
            }
            // Scrollbars and drag position are refreshed only after Reposition, so the view
            // measures the new content and scrolls back to its start.
            m_View.UpdateScrollbars();
            m_View.SetDragAmount(0.0f, 0.0f, false);
        });
        // Cleared right after the request so Update calls LoadShopItems only once.
        m_state = null;
    }
    
    /// <summary>
    /// クリスタル購入状態のチェック中に呼ばれる処理を実行します。
    /// </summary>
    private void State_WaitForPurchaseCheck()
    {
        // The status check started in SetStart must finish before the age check is shown.
        if (m_purchaseProc.IsBusy)
        {
            return;
        }
        m_state = State_AgeVerification;
    }

    /// <summary>
    /// 年齢確認ダイアログを表示する処理を実行します。
    /// </summary>
    private void State_AgeVerification()
    {
        // Cleared before the dialog opens so it is shown once rather than every frame; only the
        // dialog's callbacks choose the next state.
        m_state = null;
        m_purchaseProc.ShowAgeVerification(
            () =>
            {
                // Success unlocks the legal-document buttons and queues the item load for the next
                // Update; the other callback closes the shop through OnEnd.
                m_isAgeVerifyFinished = true;
                m_state = LoadShopItems;
            },
            () =>
            {
                OnEnd();
            });
    }

    #endregion // method

    #region override

    /// <summary>
    /// 課金が失敗した場合の処理
    /// </summary>
    public void OnPurchaseFailure()
    {
        YesNoDialog.Open(
            gameObject,
            "クリスタルショップ",
            "前回のクリスタル購入が完了していません、\n購入処理を再開しますか？",
            "再開する",
            "購入キャンセル",
            () =>
            {
                // Resuming restarts payment; the other button aborts it.
                m_purchaseProc.StartPayment();
            },
            () =>
            {
                m_purchaseProc.AbortPayment();
            });
    }

    /// <summary>
    /// バリデーションチェック中にエラーが発生、もしくは失敗した場合の処理
    /// </summary>
    public void OnValidationFailure()
    {
        YesNoDialog.Open(
            gameObject,
            "クリスタルショップ",
            "前回のクリスタル購入によるクリスタル付与が完了していません、\nクリスタル付与を再開しますか？",
            "再開する",
            "あとで",
            () =>
            {
                // Resuming restarts validation; the other button leaves the purchase pending.
                m_purchaseProc.StartValidation();
            },
            () =>
            {
                m_purchaseProc.PendingPurchase();
            });
    }

    /// <summary>
    /// 課金が成功した場合の処理
    /// </summary>
    public void OnPurchaseSucceeded()
    {
        OkDialog.Open(
            gameObject,
            "クリスタルショップ",
            "クリスタルの購入が完了しました。",
            () =>
            {
                // The user data is reloaded after the dialog is dismissed; both result callbacks
                // are empty.
                DataManager.Instance.ReloadUser(
                    (user) => {},
                    () => {});
            });
    }

    /// <summary>
    /// 支払いがキャンセルされた場合の処理
    /// </summary>
    public void OnPaymentCancelled()
    {
        OkDialog.Open(
            gameObject,
            "クリスタルショップ",
            "クリスタルの購入はキャンセルされました。",
            null);
    }

    /// <summary>
    /// ステータスチェックが成功した場合の処理
    /// </summary>
    public void OnStatusCheckSucceeded()
    {
    }

    /// <summary>
    /// 購入が許可されておらず、購入処理が中断された場合の処理
    /// </summary>
    public void OnPurchaseNotAllowed()
    {
    }

    /// <summary>
    /// 規約ボタン押下時の処理
    /// </summary>
    public void OnPolicy()
    {
        // The same gate is used by the two buttons below: the flag is set only by a successful age
        // check and reset by every SetStart.
        if (!m_isAgeVerifyFinished)
        {
            return;
        }
        m_purchaseProc.OpenPolicy();
    }

    /// <summary>
    /// 特商法ボタン押下時の処理
    /// </summary>
    public void OnTransactionAct()
    {
        if (!m_isAgeVerifyFinished)
        {
            return;
        }
        m_purchaseProc.OpenTransactionAct();
    }

    /// <summary>
    /// 資金決済法ボタン押下時の処理
    /// </summary>
    public void OnFundsTransferAct()
    {
        if (!m_isAgeVerifyFinished)
        {
            return;
        }
        m_purchaseProc.OpenFundsTransferAct();
    }

    #endregion // override

    #region public

    /// <summary>
    /// クリスタルショップの起動時に呼び出し処理を実行します。
    /// </summary>
    public void SetStart()
    {
        gameObject.SetActive(true);
        // Frames from a previous visit are unparented before Destroy so the grid stops listing
        // them at once, since Destroy only takes effect at the end of the frame.
        foreach(var child in m_Grid.GetChildList())
        {
            child.parent = null;
            Destroy(child.gameObject);
        }
        m_isAgeVerifyFinished = false;
        m_purchaseProc.CheckPurchaseStatus();
        // Starts the state machine; the next Update begins polling the status check.
        m_state = State_WaitForPurchaseCheck;
    }
    /// <summary>
    /// 購入画面終了時に呼び出す、処理を行います。
    /// </summary>
    public void OnEnd()
    {
        // The pause script hides itself when it opens the shop (BattleUIPause.OnContinueYes), so
        // it is reactivated here as the shop closes.
        m_state = null;
        gameObject.SetActive(false);
        m_BattleUIPause.gameObject.SetActive(true);
    }

    #endregion // public
}
