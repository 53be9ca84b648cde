/*
 * Places the native WebViewObject on the same GameObject inside four pixel margins and loads m_url
 * into it. Start waits until a URL is set, then initializes the view, loads the page, applies the
 * margins and shows it. Later margin changes go through bottomMargin, or in the editor through
 * OnValidate and the next Update.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// WebViewController
/// </summary>
public class WebViewController : MonoBehaviour
{
    #region Propaty

    /// <summary>
    /// bottomマージン
    /// </summary>
    public int bottomMargin
    {

        set
        {
            m_bottom = value;
            // Until Awake has found the WebViewObject, the value is only stored; Start applies it
            // along with the other margins.
            if (null == m_webView) return;
            m_webView.SetMargins( m_left, m_top, m_right, m_bottom );
        }
    }

    #endregion

    #region Field

    /// <summary>
    /// 左マージン
    /// </summary>
    public int m_left;

    /// <summary>
    /// 上マージン
    /// </summary>
    public int m_top;

    /// <summary>
    /// 右マージン
    /// </summary>
    public int m_right;

    /// <summary>
    /// 底マージン
    /// </summary>
    public int m_bottom;

    /// <summary>
    /// WebURL
    /// </summary>
    public string m_url = string.Empty;

    private WebViewObject m_webView;

    private bool m_invalidate = false;

    #endregion
    void Awake()
    {
        m_webView = gameObject.GetComponent<WebViewObject>();
    }

    IEnumerator Start()
    {
        // Polls once per frame, so a caller such as AnnouncementsMain can set m_url in its own
        // Awake or later.
        while (string.IsNullOrEmpty(m_url))
        {
            yield return null;
        }

        m_webView.Init(
            cb: (url) => {
                Debug.Log("call from web : " + url);
            }
        );
        m_webView.LoadURL(m_url);
        m_webView.SetMargins(m_left, m_top, m_right, m_bottom);
        m_webView.SetVisibility(true);
    }

    void Update()
    {
        if (m_invalidate)
        {
            Redraw();
            m_invalidate = false;
        }
    }

    void OnValidate()
    {
        // OnValidate only flags the change; the redraw happens once, on the next Update.
        m_invalidate = true;
    }

    /// <summary>
    /// 画面描画
    /// </summary>
    private void Redraw()
    {
        m_webView.SetMargins(m_left, m_top, m_right, m_bottom);
    }
}
