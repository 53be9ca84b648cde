/*
 * Shows the maintenance page in a web view that is kept above the bottom bar. Closing the view
 * returns to the Title scene.
 */
using UnityEngine;
using System.Collections;

public class MaintenanceView : BelradorUIMain {
  public static readonly string SceneName = "Maintenance";

  [SerializeField]
  private WebViewController m_webView;

  [SerializeField] private UISprite m_bottomBar;
  [SerializeField] private UIWidget m_bottomMargin;

  private bool m_isReturnToHome = false;

  //! UI用カメラ
  private Camera m_uiCamera;

  protected override void Awake() {
    base.Awake();
      m_uiCamera = GameObjectUtil.GetCameraForObject(m_bottomBar.gameObject);
      m_webView.m_url = ServerInfo.URLs.Maintenance;
  }

  protected override IEnumerator Start() {
    yield return StartCoroutine(base.Start());

    // Corner 1 of an NGUI widget is its top-left, so this screen y is the pixel height from the
    // screen bottom to the top of the margin widget. It is measured only after the base Start has
    // finished.
    Vector3 top = m_uiCamera.WorldToScreenPoint(m_bottomMargin.worldCorners[1]);
    m_webView.bottomMargin = (int)top.y;
  }

  public void OnClose() {
    CommonUIMain.GotoNextScene("Title", false);
  }
}
