/*
 * Pages an array of items through a grid one page at a time, moved by prev/next buttons or
 * horizontal swipes. The constructor builds two position tweens from the grid's home position and
 * the enclosing panel's width, then wires the buttons. Initialize sets the list, the callback and
 * the page count, and shows page 1. Each page change slides the grid out, runs ProceedPageChange
 * to hand the new page's items to the caller's coroutine, then slides the grid back in. A shared
 * ExclusiveAction wraps the button and swipe handlers, and Unlock is called when a request is
 * refused or after the last tween finishes.
 */
using System;
using System.Collections;
using UnityEngine;

public class CommonListController<T> {
    private UIButton m_prevButton;
    private UIButton m_nextButton;
    private UIGrid m_targetGrid;
    public UIRect SwipeAreaRect;

    private SwipeDetector m_swipeDetector;
    private UIPanel m_panel;
    private GameObject m_tweenSlideOutLeft;
    private GameObject m_tweenSlideInLeft;

    private int m_itemsPerPage = 10;
    private int m_currentPage = 1;
    private int m_lastPage;

    private T[] m_list;
    /// <summary>
    /// When set, this item goes first on every page and each page holds one fewer list item; set it
    /// before Initialize, because Initialize sizes m_lastPage from it.
    /// </summary>
    private T m_fixedItem;
    private Func<int, T[], IEnumerator> m_onPageChanged;

    private Camera m_camera;
    /// <summary>
    /// Kept so that Initialize and DetachEventHandler remove exactly the delegate that was added to
    /// Gesture.onSwipeEndE.
    /// </summary>
    private Gesture.SwipeEndHandler m_wrappedHandler;

    private ExclusiveAction m_exclusive = new ExclusiveAction();

    public CommonListController(UIButton prevButton, UIButton nextButton, UIGrid targetGrid, int itemsPerPage) {
        m_prevButton = prevButton;
        m_nextButton = nextButton;
        m_targetGrid = targetGrid;
        m_itemsPerPage = itemsPerPage;

        var layer = m_targetGrid.gameObject.layer;
        Debug.Log("*** layer : " + layer);
        Debug.Log("*** layer name : " + LayerMask.LayerToName(layer));
        Debug.Log("*** layer mask : " + LayerMask.GetMask(LayerMask.LayerToName(layer)));
        // The camera that renders the grid's layer; OnSwipeEnd uses it to turn the swipe area's
        // world corners into screen coordinates.
        m_camera = GameObjectUtil.GetCameraForLayer(layer);

        // A SwipeDetector already in the scene is reused; otherwise one is created with a minimum
        // distance of 200, which is the threshold OnSwipeEnd checks against.
        m_swipeDetector = UnityEngine.Object.FindObjectOfType<SwipeDetector>();
        if (m_swipeDetector == null) {
            var inputEventObject = new GameObject("_SwipeDetector(generated)");
            m_swipeDetector = inputEventObject.AddComponent<SwipeDetector>();
            m_swipeDetector.minDistance = 200;
        }

        m_panel = m_targetGrid.GetComponentInParent<UIPanel>();
        m_tweenSlideOutLeft = TweenManager.InstantiateTweenSource("SlideOutLeft");
        var slideOutTween = m_tweenSlideOutLeft.GetComponent<TweenPosition>();
        // Slide-out moves the grid from its home position one panel width to the left, and
        // slide-in moves it from one width to the right back home. With a 600-wide panel and home
        // at x 0, out runs from 0 to -600 and in runs from 600 to 0.
        slideOutTween.from = m_targetGrid.transform.localPosition;
        slideOutTween.to = slideOutTween.from - new Vector3(m_panel.width, 0);

        m_tweenSlideInLeft = TweenManager.InstantiateTweenSource("SlideInLeft");
        var slideInTween = m_tweenSlideInLeft.GetComponent<TweenPosition>();
        slideInTween.to = m_targetGrid.transform.localPosition;
        slideInTween.from = slideInTween.to + new Vector3(m_panel.width, 0);

        EventDelegate.Set(m_prevButton.onClick, m_exclusive.WrapEventDelegate(() => OnPrevClick()));
        EventDelegate.Set(m_nextButton.onClick, m_exclusive.WrapEventDelegate(() => OnNextClick()));
    }

    public void Initialize(T[] allList, Func<int, T[], IEnumerator> pageChangedCallback) {
        // Removing the previous handler first lets Initialize be called again for a new list
        // without subscribing twice.
        Gesture.onSwipeEndE -= m_wrappedHandler;
        m_wrappedHandler = m_exclusive.WrapSwipeHandler(OnSwipeEnd);
        Gesture.onSwipeEndE += m_wrappedHandler;

        m_currentPage = 1;
        // With a fixed item each page holds m_itemsPerPage-1 list items: 20 items at 10 per page
        // gives ceil(20/9)=3 pages, and without it ceil(20/10)=2.
        if (m_fixedItem != null)
            m_lastPage = (int)Math.Ceiling((allList.Length) / (double)(m_itemsPerPage - 1)); // NOTE: 固定アイテムがあると、ページが余計に必要。
        else
            m_lastPage = (int)Math.Ceiling((double)allList.Length / m_itemsPerPage);
        // An empty list gives 0 pages; this raises it to 1 so that page 1 can still be shown.
        m_lastPage = Math.Max(1, m_lastPage);

        m_list = allList;
        m_onPageChanged = pageChangedCallback;

        // The first page loads without any tween and without a callback.
        m_targetGrid.StartCoroutine(ProceedPageChange());
    }

    public void DetachEventHandler() {
        Gesture.onSwipeEndE -= m_wrappedHandler;
    }

    public int ItemsPerPage {
        get { return m_itemsPerPage; }
    }

    public int LastPage {
        get { return m_lastPage; }
    }

    public int Length {
        get { return m_list.Length; }
    }

    public T[] SourceList {
        get { return m_list; }
    }

    public T FixedItem {
        get { return m_fixedItem; }
        set { m_fixedItem = value; }
    }

    private void OnSwipeEnd(SwipeInfo info) {
        // Horizontal travel under the detector's minimum is not a page turn; for example, 150
        // against 200 is ignored.
        if (m_swipeDetector.minDistance > Math.Abs(info.direction.x)) {
            m_exclusive.Unlock(); // NOTE: No handled event, the exclusive-action should be unlocked.
            return;
         }

        // SwipeArea内で開始されているかチェック
        if (SwipeAreaRect != null) {
            // Corners 0 and 2 are used as opposite corners of the swipe area, and a swipe that
            // starts outside the screen rectangle between them is ignored.
            var point1 = SwipeAreaRect.worldCorners[0];
            var point2 = SwipeAreaRect.worldCorners[2];
            var screenPoint1 = m_camera.WorldToScreenPoint(point1);
            var screenPoint2 = m_camera.WorldToScreenPoint(point2);
            if ((info.startPoint.x < screenPoint1.x || screenPoint2.x < info.startPoint.x) || (info.startPoint.y < screenPoint1.y || screenPoint2.y < info.startPoint.y)) {
                m_exclusive.Unlock(); // NOTE: No handled event, the exclusive-action should be unlocked.
                return;
            }
        }

        // A rightward swipe goes back a page and a leftward one goes forward; the sound plays only
        // when the page really changed.
        if (info.direction.x >= 1f) {
            if (OnPrevClick()) {
                SoundManager.Instance.PlaySE("SE_003");
            }
        }
        else if (info.direction.x <= -1f) {
            if (OnNextClick()) {
                SoundManager.Instance.PlaySE("SE_003");
            }
        }
        else {
            m_exclusive.Unlock(); // NOTE: No handled event, the exclusive-action should be unlocked.
        }
    }

    private bool OnPrevClick() {
        // Already on page 1: Unlock is called here because no tween callback will call it.
        if (m_currentPage <= 1) {
            m_exclusive.Unlock(); // NOTE: No handled event, the exclusive-action should be unlocked.
            return false;
        }
        // The page number changes before the tweens so that ProceedPageChange loads the new page.
        // The steps mirror OnNextClick in the opposite tween order, passing false where that
        // method passes true.
        m_currentPage--;
        TweenManager.PlayTween(m_targetGrid.gameObject, m_tweenSlideInLeft, false, onFinished: () => {
            m_targetGrid.StartCoroutine(ProceedPageChange(() => {
                TweenManager.PlayTween(m_targetGrid.gameObject, m_tweenSlideOutLeft, false, onFinished: () => {
                    m_exclusive.Unlock(); // NOTE: Completed event, the exclusive-action must be unlocked.
                });
            }));
        });
        return true;
    }

    private bool OnNextClick() {
        if (m_currentPage >= m_lastPage) {
            m_exclusive.Unlock(); // NOTE: No handled event, the exclusive-action should be unlocked.
            return false;
        }
        // Three steps run in order through callbacks: slide out, load the new page and wait for
        // the caller's coroutine, then slide in. Only the last tween's finish calls Unlock.
        m_currentPage++;
        TweenManager.PlayTween(m_targetGrid.gameObject, m_tweenSlideOutLeft, true, onFinished: () => {
            m_targetGrid.StartCoroutine(ProceedPageChange(() => {
                TweenManager.PlayTween(m_targetGrid.gameObject, m_tweenSlideInLeft, true, onFinished: () => {
                    m_exclusive.Unlock(); // NOTE: Completed event, the exclusive-action must be unlocked.
                });
            }));
        });
        return true;
    }

    private IEnumerator ProceedPageChange(Action callback = null) {
        // Prev shows only after page 1 and next only before the last page, so a single-page list
        // shows neither button.
        m_prevButton.gameObject.SetActive(m_currentPage > 1);
        m_nextButton.gameObject.SetActive(m_currentPage < m_lastPage);

        if (m_onPageChanged != null) {
            var allItemArray = m_list.ToArray();
            T[] pageItems;
            // The fixed item takes slot 0 and the page's list items follow it; with 10 per page,
            // Paginate is asked for 9 items, so the result holds at most 10.
            if (m_fixedItem != null) {
                // NOTE: 固定アイテムがあると、他アイテムの表示数が減る。
                var items = allItemArray.Paginate(m_itemsPerPage-1, m_currentPage);
                pageItems = new T[items.Length+1];
                pageItems[0] = m_fixedItem;
                if (items.Length > 0)
                    Array.Copy(items, 0, pageItems, 1, items.Length);
            } else
                pageItems = allItemArray.Paginate(m_itemsPerPage, m_currentPage);

            var coroutine = m_onPageChanged(m_currentPage, pageItems);
            // Waiting here keeps the slide-in tween, which is started from callback, from
            // beginning before the caller's coroutine has finished.
            yield return m_targetGrid.StartCoroutine(coroutine);
        }
        else {
            yield return null;
        }

        // callback is null on the first load from Initialize.
        if (callback != null)
            callback();
    }
}
