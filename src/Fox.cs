/*
 * Sends one-off and per-purchase events through FoxPlugin. Tutorial completion and first payment
 * are guarded by persisted AppConfig flags, so each is sent at most once until Reset deletes the
 * flags, while amount and purchase events are sent on every call. The event ID for each kind comes
 * from a two-element table indexed by DeviceIndex.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// FOXに送信するイベントを管理するクラス
/// </summary>
public class Fox
{

  public static class Config
  {
    /// <summary>
    /// チュートリアルクエストの名前をいれます。クエストを変更したら一発で直せるように
    /// </summary>
    public static string TutorialQuest = "QUE_RUM_NORMAL_0_4";

  }

  private static Belrador.System.AppConfig<bool> mIsTutorialFinished;
  private static Belrador.System.AppConfig<bool> mIsFirstPayment;
  /// <summary>
  /// Each entry holds two IDs: index 0 is used on iPhone and index 1 on any other device.
  /// </summary>
  private static Dictionary<string, int[]> mLtvIDs;

  static Fox()
  {
    mIsTutorialFinished = new Belrador.System.AppConfig<bool>(
      "Belrador.Fox.Flag.IsTutorialFinished", false, "チュートリアルクエストを完了したかどうか");

    mIsFirstPayment = new Belrador.System.AppConfig<bool>(
      "Belrador.Fox.Flag.FirstPayment", false, "最初の課金が完了したかどうか");

    mLtvIDs = new Dictionary<string, int[]>
    {
      { "Tutorial", new[] { 4096, 4100 } },
      { "FirstPurchase", new[] { 4097, 4101 } },
      { "Amount", new[] { 4098, 4102 } },
    };
  }

  private static int DeviceIndex
  {
    get
    {
      // Android and an unknown device both map to index 1.
      return ClientInfo.DeviceType.IsIPhone ? 0 : 1;
    }
  }

  private static int LtvTutorialFinished
  {
    get
    {
      return mLtvIDs["Tutorial"][Fox.DeviceIndex];
    }
  }

  private static int LtvFirstPayment
  {
    get
    {
      return mLtvIDs["FirstPurchase"][Fox.DeviceIndex];
    }
  }

  private static int LtvAmount
  {
    get
    {
      return mLtvIDs["Amount"][Fox.DeviceIndex];
    }
  }

  /// <summary>
  /// チュートリアル完了のに対応するFOXにイベント送信する
  /// 複数回呼んでも初回時にだけ送信する
  /// TutorialDataProgress.Finish() から使ってください
  /// </summary>
  public static void SendTutorialFinished()
  {
    // Returns before sending if the stored flag is already true.
    if (mIsTutorialFinished)
    {
      return;
    }

		Debug.Log(">>>> START FOX FoxPlugin.sendLtv : " + LtvTutorialFinished);
		FoxPlugin.sendLtv(LtvTutorialFinished);
		Debug.Log("<<<< END   FOX FoxPlugin.sendLtv : " + LtvTutorialFinished);
    // Set only after sendLtv returns, so an exception from the plugin leaves the flag false and
    // the event is attempted again on the next call.
    mIsTutorialFinished.Value = true;

  }

  /// <summary>
  /// 初回課金完了に対応するFOXにイベント送信する
  /// 複数回呼んでも初回時にだけ送信する
  /// </summary>
  public static void SendFirstPayment()
  {
    if (mIsFirstPayment)
    {
      return;
    }

		Debug.Log(">>>> START FOX FoxPlugin.sendLtv : " + LtvFirstPayment);
		FoxPlugin.sendLtv(LtvFirstPayment);
		Debug.Log("<<<< END   FOX FoxPlugin.sendLtv : " + LtvFirstPayment);
    mIsFirstPayment.Value = true;

  }

  /// <summary>
  /// タヌキからのジェムのやり取り(購入)に対応するFOXにイベント送信する
  /// </summary>
  /// <param name='amount'>プレミアムジェム数</param>
  public static void SendAmount(string code, string name, int amount)
  {
    // Both parameters are added before sendLtv is called for the amount event.
    FoxPlugin.addParameter("_price", amount.ToString());
	FoxPlugin.addParameter("code", code);
    Debug.Log(">>>> START FOX FoxPlugin.sendLtv : " + LtvAmount);
    Debug.Log("     Param: _price, Value: " + amount.ToString());
	Debug.Log("     Param: code, Value: " + code);
    FoxPlugin.sendLtv(LtvAmount);
    Debug.Log("<<<< END   FOX FoxPlugin.sendLtv : " + LtvAmount);
  }

  public static void SendPurchaseEvent(string productCode, string productName, int price)
  {
    // モバイル課金
    Debug.Log(">>>> START FOX FoxPlugin.sendEventPurchase : " + productCode);
    // Sends the product with quantity 1 and JPY as the currency; the three arguments after the
    // event name are null.
    FoxPlugin.sendEventPurchase("Purchase", null, null, null, productCode, productName, price, 1, "JPY");
    Debug.Log("<<<< END   FOX FoxPlugin.sendEventPurchase : " + productCode);
  }

  public static void Reset()
  {
    // Deleting the flags lets both one-time events be sent again; ClientInfo.Reset calls this when
    // it clears play data.
    mIsTutorialFinished.Delete();
    mIsFirstPayment.Delete();
  }
}
