/*
 * Shows a web page inside the UI using a static URL. It sizes the web view's bottom margin so the
 * page stays above the bottom bar.
 */
using UnityEngine;
using System.Collections;
using Belrador.System.API;

using System.Collections.Generic;

public class GachaWebView : BelradorUIMain
{
	public static readonly string SceneName = "GachaWebView";

	public static string weburl;
	
	[SerializeField]
	WebViewController m_webView;

	[SerializeField]
	UISprite m_bottomBar;

	[SerializeField]
	UIWidget m_bottomMargin;

	bool m_isReturnToHome = false;

	//! 画面表示カメラ
	Camera m_uiCamera;


	#region Unity

	protected override void Awake()
	{
		base.Awake();

		//UICameraを取得する
		m_uiCamera= GameObjectUtil.GetCameraForObject(m_bottomBar.gameObject);
		
		// Copied in Awake, so weburl must be set before this scene loads.
		m_webView.m_url=weburl;
	}
	
	// Use this for initialization
	protected override IEnumerator Start ()
	{
		// 初期化
		yield return StartCoroutine(base.Start());
		// NGUI orders worldCorners from bottom-left clockwise, so index 1 is the top-left corner.
		// Its screen y, measured in pixels from the screen bottom, becomes the margin.
		Vector3 top = m_uiCamera.WorldToScreenPoint(m_bottomMargin.worldCorners[1]);
		m_webView.bottomMargin = (int)top.y;
	}

	#endregion

	#region Callback

	//! バックボタン押し
	public void OnClose()
	{
		CommonUI.ExecuteBack();
	}

	#endregion
}
