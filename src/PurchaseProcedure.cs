/*
 * Drives an in-app crystal purchase through the PurchaseState singleton, which saves and restores
 * purchase progress, and reports each outcome to shopMain. Update runs the steps as a state
 * machine: a call sets m_currentState, and that step runs on the next frame. A purchase goes from
 * the purchasability check to payment, then to receipt validation. An unfinished purchase found
 * earlier is routed to retry dialogs instead. m_isPurchasing blocks overlapping purchases, and
 * IsBusy tells the shop screen and the link methods that a procedure is running.
 */
using UnityEngine;
using System;
using Belrador.System.API;
using Belrador.Extensions;

/// <summary>
/// 購入手続関連の方法を提供する
/// </summary>
public class PurchaseProcedure : MonoBehaviour
{
    #region Field

    /// <summary>
    /// 購入状態を示すオブジェクト
    /// </summary>
    public IShopMainUI shopMain;

    /// <summary>
    /// クリスタルのリスト
    /// </summary>
    private ShopItem[] m_crystals;

    /// <summary>
    /// 現在処理中かどうかを表すフラグ
    /// </summary>
    private bool m_isPurchasing;

    /// <summary>
    /// 現在購入しているアイテム
    /// </summary>
    private ShopItem m_currentPurchaseItem;

    /// <summary>
    /// 現在のステート
    /// </summary>
    private System.Action m_currentState;

    /// <summary>
    /// 年齢区分情報
    /// </summary>
    private MstShop.AgeRange m_age;

    #endregion // Field

    #region Props

    /// <summary>
    /// 購入手続に有効かを取得する
    /// </summary>
    public bool IsBusy { get; set; }

    #endregion // Props

    void Update()
    {
        if (m_currentState != null)
        {
            // Thrown only while a step is pending, so a missing shopMain shows up before any
            // callback on it is needed.
            if (shopMain == null)
            {
                throw new System.InvalidOperationException("ShopMain not set.");
            }
            m_currentState();
        }
    }

    /// <summary>
    /// クリスタルのリストを Belrador Server から取得する
    /// </summary>
    /// <param name="callback">通信完了コールバック</param>
    public void LoadShopItems(Action<ShopItem[]> callback)
    {

        Server.Instance.ShopsList(
            (res) =>
            {
                // Keeps only the crystal products. The failure callback is null, so the caller's
                // callback runs only on success.
                m_crystals = res.Data.FilterCrystals();

                if (callback != null)
                {
                    callback(m_crystals);
                }
            }, null);
    }

    /// <summary>
    /// 購入してから完了していない手続がないかを確認する
    /// </summary>
    public void CheckPurchaseStatus()
    {
        // IsBusy is raised before the saved state is restored. If nothing is unfinished, it drops
        // again at once; otherwise it stays raised until a retry path clears it.
        IsBusy = true;

        // 購入中に毎購入情報が保存されました
        PurchaseState.Instance.RestoreLastState();

        if (PurchaseState.Instance.HasUnfinishedPurchase)
        {
            m_currentState = State_RetryUnfinishedPurchase;
            // Set so that Purchase calls are refused while the retry dialogs are open.
            m_isPurchasing = true;
        }
        else
        {
            shopMain.OnStatusCheckSucceeded();
            IsBusy = false;
        }
    }

    /// <summary>
    /// 完了していない手続を再開する
    /// </summary>
    private void State_RetryUnfinishedPurchase()
    {
        m_currentState = null;

        // States before a confirmed payment go to the payment retry dialog with the stored product
        // restored, so StartPayment retries the same item. States after a successful payment go to
        // the validation retry dialog.
        switch (PurchaseState.Instance.CurrentState)
        {
            case PurchaseState.StateEnum.BeforePurchase:
            case PurchaseState.StateEnum.PaymentStarted:
            case PurchaseState.StateEnum.PaymentError:
                m_currentPurchaseItem = PurchaseState.Instance.CurrentShopItem;
                shopMain.OnPurchaseFailure();
                break;

            case PurchaseState.StateEnum.PaymentSucceeded:
            case PurchaseState.StateEnum.ValidationRequested:
            case PurchaseState.StateEnum.ValidationFailed:
                shopMain.OnValidationFailure();
                break;

            default:
                // 今の実装の方法では尋ねることがない、なければ例を投げる
                IsBusy = false;
                throw new Belrador.System.Exception.ApplicationError("想定していない購入状態: " + PurchaseState.Instance.CurrentState);
        }
    }

    /// <summary>
    /// 年齢認証を表示し、許可されたらNEXTを開始します。禁止されたら戻ります
    /// </summary>
    /// <param name="onPermitFunc">年齢認証の完了コールバック</param>
    /// <param name="onNotPermitFunc">年齢認証の中止コールバック</param>
    public void ShowAgeVerification(Action onPermitFunc, Action onNotPermitFunc)
    {
        var v = AgeVerification.Open(gameObject);
        v.OnAgeSelect =
            (age) =>
            {
                Debug.Log("Selected age : " + age);
                m_age = age;

                // Both under-20 ranges must confirm parental permission in a dialog before
                // onPermitFunc runs. Any other range permits directly through CallLater. In every
                // case m_age is stored first for the later CanPurchase call.
                switch (m_age)
                {
                    // 満１６歳未満
                    case MstShop.AgeRange.Under16:
                    // 満16歳以上-19歳以下
                    case MstShop.AgeRange.From16To19:
                        YesNoDialog.Open(gameObject, "遊んでいるみなさんへ", "クリスタルを購入するには\n本物のお金が必要となります。\n\n必ず保護者の方のおゆるしをもらってから\n購入してください。\n\nおゆるしはもらいましたか？",
                            () =>
                            {
                                onPermitFunc();
                            },
                            () =>
                            {
                                onNotPermitFunc();
                            });
                        break;
                    // 満20歳以上
                    default:
                        this.CallLater(() =>
                        {
                            onPermitFunc();
                        });
                        break;

                }
            };
    }

    /// <summary>
    /// クリスタルを購入する
    /// </summary>
    public void Purchase(ShopItem crystal)
    {
        // コールバックが完了するまで購入同じ動作を繰り返さない
        if (m_isPurchasing) return;
        // Set before anything else so repeated taps are ignored until cancellation, refusal, abort
        // or successful validation clears it.
        m_isPurchasing = true;

        // ショッピング中にアプリケーションがキャンセルされました
        PurchaseState.Instance.RestoreLastState();
        // The saved state is restored again so that a purchase left unfinished goes to the retry
        // dialogs instead of starting a new one.
        if (PurchaseState.Instance.HasUnfinishedPurchase)
        {
            m_currentState = State_RetryUnfinishedPurchase;
            return;
        }

        Debug.Log("*** Buy item : " + crystal);
        m_currentPurchaseItem = crystal;
        m_currentState = State_CheckPurchasable;
    }

    /// <summary>
    /// 購入できるかどうかをチェックする
    /// </summary>
    private void State_CheckPurchasable()
    {
        m_currentState = null;

        // The age is passed as its enum's integer value. A refusal clears m_isPurchasing so
        // another product can be chosen.
        PurchaseState.Instance.CanPurchase(m_currentPurchaseItem, (int)m_age, (canPurchase) =>
        {
            if (!canPurchase)
            {
                Debug.Log("*** Can't purchase item.");
                m_isPurchasing = false;
                shopMain.OnPurchaseNotAllowed();
                return;
            }

            m_currentState = StartPayment;
        });
    }

    /// <summary>
    /// 購入手続を開始する
    /// </summary>
    public void StartPayment()
    {
        m_currentState = null;

        IsBusy = true;

        PurchaseState.Instance.StartPurchase(m_currentPurchaseItem, (purchaseStatus) =>
        {
            switch (purchaseStatus)
            {
                case PurchaseState.StateEnum.PaymentSucceeded:

                    // The three Fox calls are wrapped so that an exception from them is only
                    // logged and validation still starts.
                    try
                    {
                        //Send AdTrack
                        Fox.SendFirstPayment();
                        // Send Amount
                        Fox.SendAmount(m_currentPurchaseItem.Code, m_currentPurchaseItem.Name, m_currentPurchaseItem.Price);
                        // Send Payment
                        Fox.SendPurchaseEvent(m_currentPurchaseItem.Code, m_currentPurchaseItem.Name, m_currentPurchaseItem.Price);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }

                    m_currentState = StartValidation;

                    break;

                case PurchaseState.StateEnum.PaymentCancelled:
                    // 前回の購入手続さをやめる
                    PurchaseState.Instance.CreateNewState();
                    m_isPurchasing = false;
                    shopMain.OnPaymentCancelled();
                    IsBusy = false;
                    break;

                case PurchaseState.StateEnum.PaymentError:
                    // m_isPurchasing and IsBusy stay set here. The failure dialog's choices
                    // continue through StartPayment or AbortPayment.
                    shopMain.OnPurchaseFailure();
                    break;

                default:
                    IsBusy = false;
                    throw new Belrador.System.Exception.ApplicationError("サポートしていない購入状態です：" + purchaseStatus);

            }

        });
    }

    /// <summary>
    /// 現在の購入手続きを中断する
    /// </summary>
    public void AbortPayment()
    {
        // The cancellation is saved before a fresh state is created, so the stored progress ends
        // as cancelled.
        PurchaseState.Instance.CurrentState = PurchaseState.StateEnum.PaymentCancelled;
        PurchaseState.Instance.Save();
        PurchaseState.Instance.CreateNewState();
        m_isPurchasing = false;
        IsBusy = false;
    }

    /// <summary>
    /// 処理中フラグをクリアして別の機会に購入する
    /// </summary>
    public void PendingPurchase()
    {
        // Leaves the saved state unfinished, so CheckPurchaseStatus or the next Purchase call
        // routes to the validation dialog again.
        m_isPurchasing = false;
    }

    /// <summary>
    /// クリスタル付与手続を開始する
    /// </summary>
    public void StartValidation()
    {
        m_currentState = null;

        IsBusy = true;

        PurchaseState.Instance.StartReceiptValidation((validationStatus) =>
        {
            switch (validationStatus)
            {
                case PurchaseState.StateEnum.ValidationSucceeded:
                    // 処理をリセットする
                    PurchaseState.Instance.CreateNewState();

                    m_isPurchasing = false;

                    shopMain.OnPurchaseSucceeded();
                    IsBusy = false;
                    break;

                case PurchaseState.StateEnum.ValidationFailed:
                    shopMain.OnValidationFailure();
                    break;
            }
        });
    }

    /// <summary>
    /// クリスタル利用規約を開く
    /// </summary>
    public void OpenPolicy()
    {
        // Returns while a procedure is running, as the two link methods below also do.
        if (IsBusy) return;

        Debug.Log("Open: クリスタル利用規約");
        Application.OpenURL(ServerInfo.URLs.Policy);
    }

    /// <summary>
    /// 特定商取引に基づく表示を開く
    /// </summary>
    public void OpenTransactionAct()
    {
        if (IsBusy) return;

        Debug.Log("Open: 特定商取引に基づく表示");
        Application.OpenURL(ServerInfo.URLs.SpecificRule);
    }


    /// <summary>
    /// 資金決済法に基づく表示を開く
    /// </summary>
    public void OpenFundsTransferAct()
    {
        if (IsBusy) return;

        Debug.Log("Open: 資金決済法に基づく表示");
        Application.OpenURL(ServerInfo.URLs.Settlement);
    }

    #region MonoBehaviour

    /// <summary>
    /// MonoBehaviour#OnEnable、ストアを開始する
    /// </summary>
    void OnEnable()
    {
        // On Android, the Soomla in-app billing service runs in the background only while this
        // component is enabled; OnDisable stops it again.
        if (ClientInfo.DeviceType.IsAndroid)
        {
            Debug.Log("*** CrystalShop : OnEnable - Start IAB Service in background");
            Soomla.Store.SoomlaStore.StartIabServiceInBg();
        }
    }

    /// <summary>
    /// MonoBehaviour#OnDisable、ストアを閉じます
    /// </summary>
    void OnDisable()
    {
        if (ClientInfo.DeviceType.IsAndroid)
        {
            Debug.Log("*** CrystalShop : OnDisable - Stop IAB Service in background");
            Soomla.Store.SoomlaStore.StopIabServiceInBg();
        }
    }

    #endregion
}
