/*
 * Shows the announcement page in an embedded web view and decides where the close button leads.
 * Awake passes the URL to WebViewController, whose Start waits for one to be set. Start then
 * chooses the close target from the scene parameter and sizes the web view's bottom margin from
 * the button bar.
 */
using System.Collections;
using UnityEngine;



public class AnnouncementsMain : BelradorUIMain
{
    #region Field

    /// <summary>
    /// シーン名
    /// </summary>
    public static readonly string SceneName = "Annuncements";

    /// <summary>
    /// Web
    /// </summary>
    [SerializeField]
    private WebViewController m_webView = null;

    /// <summary>
    /// ボタン設置バー
    /// </summary>
    [SerializeField]
    private UISprite m_bottomBar = null;

    /// <summary>
    /// UiWidget
    /// </summary>
    [SerializeField]
    private UIWidget m_bottomMargin = null;

    private bool         m_isReturnToHome;
    private Camera       m_uiCamera;
    #endregion

    protected override void Awake()
    {
        base.Awake();
        m_uiCamera = GameObjectUtil.GetCameraForObject(m_bottomBar.gameObject);

        m_webView.m_url = ServerInfo.URLs.Announcement;
    }

    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());

        // A null parameter casts without error and takes the else branch. A parameter that is not
        // a string would throw InvalidCastException.
        if ((string)CommonUIMain.CurrentParameter == "ApplicationStart")
        {
            m_isReturnToHome = true;
        }
        else
        {
            m_isReturnToHome = false;
        }

        // In NGUI, worldCorners[1] is the widget's top-left corner. Its screen y, counted up from
        // the bottom, becomes the web view's bottom margin, so the page stops above the button
        // bar.
        var top = m_uiCamera.WorldToScreenPoint(m_bottomMargin.worldCorners[1]);
        m_webView.bottomMargin = (int)top.y;
    }

    #region ButtonFunc

    /// <summary>
    /// Closeボタン押下時呼び出し
    /// </summary>
    public void OnClose()
    {
        if (m_isReturnToHome)
        {
            CommonUIMain.GotoNextScene("Home", true);
        }
        else
        {
            CommonUI.ExecuteBack();
        }
    }

    #endregion

}
