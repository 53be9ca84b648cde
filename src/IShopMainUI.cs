/*
 * Six callbacks that take no arguments: one for a passed status check and five for purchase
 * outcomes.
 */
using UnityEngine;

/// <summary>
/// 課金が走ってサーバー通信して
/// UI接続されたオブジェクトが送ってくるコールバックI/Fです
/// </summary>
public interface IShopMainUI {
	void OnStatusCheckSucceeded();
	void OnPurchaseSucceeded ();
	void OnPurchaseNotAllowed ();
	void OnPaymentCancelled ();
	void OnPurchaseFailure ();
	void OnValidationFailure ();
}
