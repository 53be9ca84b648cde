/*
 * Pages between a fixed set of GameObjects by sliding them horizontally, driven by prev/next
 * buttons or swipes. The constructor builds two position tweens around the origin that span the
 * container panel's width, and wires the buttons when isOverrideButton is set. Initialize
 * activates every page, lays them out with PrepareTweenPage and puts page 1 at the origin. Each
 * turn tweens the leaving page, calls PrepareTweenPage to reposition all pages for the new current
 * page, then tweens the arriving page. A shared ExclusiveAction wraps the handlers, and Unlock is
 * called on refusal or after the final tween.
 */
using System;
using UnityEngine;

public class CommonPageController {
    private UIButton m_prevButton;
    private UIButton m_nextButton;
    public UIRect SwipeAreaRect;

    private SwipeDetector m_swipeDetector;
    private UIPanel m_containerPanel;
    private GameObject m_tweenSlideOutLeft;
    private GameObject m_tweenSlideInLeft;
    private int m_currentPage = 1;
    private int m_lastPage;

    private GameObject[] m_pages;

    private Camera m_camera;
    /// <summary>
    /// When false, the buttons are neither wired nor shown or hidden, so callers drive OnPrevClick
    /// and OnNextClick themselves.
    /// </summary>
    private bool m_isOverrideButton;
    /// <summary>
    /// Allows a next turn from the last page, which moves the current page to m_lastPage+1 with no
    /// page in view.
    /// </summary>
    private bool m_canSwipeLastPage;
    private Gesture.SwipeEndHandler m_wrappedHandler;

    private ExclusiveAction m_exclusive = new ExclusiveAction();

    public CommonPageController(UIButton prevButton, UIButton nextButton, UIPanel containerPanel,
            bool isOverrideButton = true, bool canSwipeLastPage = false) {
        m_prevButton = prevButton;
        m_nextButton = nextButton;
        m_containerPanel = containerPanel;
        m_isOverrideButton = isOverrideButton;
        m_canSwipeLastPage = canSwipeLastPage;

        var layer = m_containerPanel.gameObject.layer;
        m_camera = GameObjectUtil.GetCameraForLayer(layer);
        m_swipeDetector = UnityEngine.Object.FindObjectOfType<SwipeDetector>();
        if (m_swipeDetector == null) {
            var inputEventObject = new GameObject("_SwipeDetector(generated)");
            m_swipeDetector = inputEventObject.AddComponent<SwipeDetector>();
            m_swipeDetector.minDistance = 200;
        }

        m_tweenSlideOutLeft = TweenManager.InstantiateTweenSource("SlideOutLeft");
        var slideOutTween = m_tweenSlideOutLeft.GetComponent<TweenPosition>();
        // Pages are placed relative to the origin: slide-out runs from 0 to minus the panel width,
        // and slide-in runs from plus the panel width to 0.
        slideOutTween.from = Vector3.zero;
        slideOutTween.to = slideOutTween.from - new Vector3(m_containerPanel.width, 0);

        m_tweenSlideInLeft = TweenManager.InstantiateTweenSource("SlideInLeft");
        var slideInTween = m_tweenSlideInLeft.GetComponent<TweenPosition>();
        slideInTween.to = Vector3.zero;
        slideInTween.from = slideInTween.to + new Vector3(m_containerPanel.width, 0);

        if (isOverrideButton) {
            EventDelegate.Set(m_prevButton.onClick, m_exclusive.WrapEventDelegate(() => OnPrevClick()));
            EventDelegate.Set(m_nextButton.onClick, m_exclusive.WrapEventDelegate(() => OnNextClick()));
        }
    }

    public void Initialize(GameObject[] pages) {
        // Swipes are handled only from Initialize until DetachEventHandler removes this same
        // delegate.
        m_wrappedHandler = m_exclusive.WrapSwipeHandler(OnSwipeEnd);
        Gesture.onSwipeEndE += m_wrappedHandler;

        m_currentPage = 1;
        // Pages are numbered from 1, so page n is m_pages[n-1].
        m_lastPage = pages.Length;
        m_pages = pages;
        foreach (var page in m_pages) {
            page.SetActive(true);
        }
        PrepareTweenPage();

        // NOTE: アニメーション用にposition を変更したので、最初のページを、最初の位置に移動.
        var tween = m_tweenSlideInLeft.GetComponent<TweenPosition>();
        // PrepareTweenPage has just placed page 1 to the right with the pages after it, so it is
        // moved to the slide-in end, which is the origin.
        m_pages[m_currentPage - 1].transform.localPosition = tween.to;
    }

    public void DetachEventHandler() {
        Gesture.onSwipeEndE -= m_wrappedHandler;
    }


    private void OnSwipeEnd(SwipeInfo info) {
        if (m_swipeDetector.minDistance > Math.Abs(info.direction.x)) {
            m_exclusive.Unlock(); // NOTE: No handled event, the exclusive-action should be unlocked.
            return;
        }

        // SwipeArea内で開始されているかチェック
        if (SwipeAreaRect != null) {
            var point1 = SwipeAreaRect.worldCorners[0];
            var point2 = SwipeAreaRect.worldCorners[2];
            var screenPoint1 = m_camera.WorldToScreenPoint(point1);
            var screenPoint2 = m_camera.WorldToScreenPoint(point2);
            if ((info.startPoint.x < screenPoint1.x || screenPoint2.x < info.startPoint.x) || (info.startPoint.y < screenPoint1.y || screenPoint2.y < info.startPoint.y)) {
                m_exclusive.Unlock(); // NOTE: No handled event, the exclusive-action should be unlocked.
                return;
            }
        }
        // Rightward swipes go back and leftward ones go forward; the sound plays only when the
        // turn was accepted.
        if (info.direction.x >= 1f) {
            if (OnPrevClick()) {
                SoundManager.Instance.PlaySE("SE_003");
            }
        } else if (info.direction.x <= -1f) {
            if (OnNextClick()) {
                SoundManager.Instance.PlaySE("SE_003");
            }
        }
    }

    public bool OnPrevClick() {
        if (m_currentPage <= 1) {
            m_exclusive.Unlock(); // NOTE: No handled event, the exclusive-action should be unlocked.
            return false;
        }
        // The old page number is kept so that the leaving page can still be indexed after
        // m_currentPage changes.
        int currentPage = m_currentPage;
        m_currentPage--;
        // Reached only after a next turn past the last page with m_canSwipeLastPage set.
        if (currentPage > m_lastPage) {
            // Past the last page, nothing slides out and only the last page slides back in.
            PrepareTweenPage();
            TweenManager.PlayTween(m_pages[m_currentPage - 1], m_tweenSlideOutLeft, false, onFinished: () => {
                m_exclusive.Unlock(); // NOTE: Completed event, the exclusive-action must be unlocked.
            });
            return true;
        }
        TweenManager.PlayTween(m_pages[currentPage - 1], m_tweenSlideInLeft, false, onFinished: () => {
            PrepareTweenPage();
            TweenManager.PlayTween(m_pages[m_currentPage - 1], m_tweenSlideOutLeft, false, onFinished: () => {
                m_exclusive.Unlock(); // NOTE: Completed event, the exclusive-action must be unlocked.
            });
        });
        return true;
    }

    public bool OnNextClick() {
        // With 3 pages, a turn from page 3 is refused unless m_canSwipeLastPage is set, in which
        // case the page becomes 4; a turn from page 4 is always refused.
        if ((m_currentPage >= m_lastPage && !m_canSwipeLastPage) || m_currentPage > m_lastPage) {
            m_exclusive.Unlock(); // NOTE: No handled event, the exclusive-action should be unlocked.
            return false;
        }
        int currentPage = m_currentPage;
        m_currentPage++;
        TweenManager.PlayTween(m_pages[currentPage - 1], m_tweenSlideOutLeft, true, onFinished: () => {
            // After a turn past the last page there is no page to slide in, so only the slide-out
            // has run before Unlock.
            if (m_currentPage <= m_lastPage) {
                PrepareTweenPage();
                TweenManager.PlayTween(m_pages[m_currentPage - 1], m_tweenSlideInLeft, true, onFinished: () => {
                    m_exclusive.Unlock(); // NOTE: Completed event, the exclusive-action must be unlocked.
                });
            } else {
                m_exclusive.Unlock(); // NOTE: 最終ページにきていて、canSwipeLastPage = true の場合にはここに来る。
            }

        });
        return true;
    }

    private void PrepareTweenPage() {
        if (m_isOverrideButton) {
            m_prevButton.gameObject.SetActive(m_currentPage > 1);
            // Past the last page the next button stays hidden, and prev shows whenever the current
            // page is above 1.
            m_nextButton.gameObject.SetActive(m_currentPage < m_lastPage);
        }

        var slideInTween = m_tweenSlideInLeft.GetComponent<TweenPosition>();
        var slideOutTween = m_tweenSlideOutLeft.GetComponent<TweenPosition>();

        var pageIndex = m_currentPage - 1;
        for (var i = 0; i < m_pages.Length; i++) {
            // With 3 pages and page 2 current, page 1 goes to minus the panel width, while pages 2
            // and 3 go to plus the panel width, ready to tween in.
            if (pageIndex <= i) {
                // NOTE: currentPage以降のページは、move-in 用の場所に移動.
                m_pages[i].transform.localPosition = slideInTween.from;
            }
            else {
                // NOTE: currentPage以前のページは、move-out 用の場所に移動.
                m_pages[i].transform.localPosition = slideOutTween.to;
            }
        }
    }
}
