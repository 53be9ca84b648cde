/*
 * Shows a popup made of a fixed list of pages, one at a time, which are paged by the previous and
 * next buttons or by horizontal swipes. Update runs m_currentState each frame. State_drawPage
 * activates only the current page, sets the button visibility, unlocks m_exclusive and clears
 * itself, so the page is drawn once for each change. The nested PageController listens to the
 * static swipe event and plays slide tweens, and the callback at the end of each tween schedules
 * State_drawPage again. The static ShowTutorial creates the popup from a code, shows it and stores
 * the callback that OnDestroy runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// チュートリアル用のポップアップ
public class TutorialController : BelradorUIPopup
{
	//
	// フィールド
	//
	[SerializeField] private UIButton	m_prevButton;
	[SerializeField] private UIButton	m_nextButton;
	/// <summary>
	/// The array order defines the page index, and GetPages passes the pages to PageController in
	/// this same order.
	/// </summary>
	[SerializeField] private UIWidget[]	m_pages;

	/// <summary>
	/// Kept within 0 to m_pages.Length - 1 by the clamps in OnPrev_Impl and OnNext_Impl.
	/// </summary>
	private int			m_currentPageIndex;
	private GameObject	m_touchEffect;
	/// <summary>
	/// Run once per frame by Update, and null means idle; tween callbacks set it to State_drawPage
	/// to request a redraw.
	/// </summary>
	System.Action		m_currentState;
	private PageController m_pageController;
    /// <summary>
    /// The same instance is passed to PageController, so button clicks and swipes both pass through
    /// it, and State_drawPage unlocks it after each redraw.
    /// </summary>
    private ExclusiveAction m_exclusive = new ExclusiveAction();
	/// <summary>
	/// Assigned by ShowTutorial and invoked from OnDestroy, so it fires whenever the popup is
	/// destroyed, whether it was closed early or not.
	/// </summary>
	private System.Action OnTutorialFinished { get; set; }

	// コンストラクタ
	public TutorialController() {}

	//
	// API
	//

	protected override void Awake() {
		base.Awake();
		// タッチエフェクトを生成
		m_touchEffect = TouchEffect.Create();
	
		// Any UIKeyBinding under the popup is disabled, and a warning names its object, so only
		// the buttons and swipes drive paging.
		UIKeyBinding key = GetComponentInChildren<UIKeyBinding>();
		if( null != key ) {
			Debug.LogWarning("*** チュートリアルパネルのオブジェクトに設定された KeyBinding は無効化されます : " + ((Component)key).gameObject.name, ((Component)key).gameObject );
			key.enabled = false;
		}
	}

	void Start() {
		// Created in Start rather than Awake, and it reads the UIPanel on this same GameObject, so
		// the popup prefab needs one.
		m_pageController = new PageController( gameObject, m_exclusive );
		m_pageController.Initialize( GetPages() );

		// Swipes call the _Impl methods directly, because Initialize already wraps the swipe
		// handler with m_exclusive; calling OnNext here would wrap it a second time.
		m_pageController.OnNextClick = OnNext_Impl;
		m_pageController.OnPrevClick = OnPrev_Impl;

		// The first frame draws page 0.
		m_currentState = State_drawPage;
	}

	void Update() {
		if( null != m_currentState ) {
			m_currentState();
		}
	}

	void OnDisable() {
		// Removes the swipe handler so that a disabled popup stops reacting to the static swipe
		// event.
		m_pageController.DetachEventHandler();
	}

	// デストロイ時の処理
	void OnDestroy() {
		if( m_touchEffect != null ){
			GameObject.Destroy( m_touchEffect.gameObject );
		}

		// Runs only if ShowTutorial assigned a callback; instances that were not opened through it
		// finish silently.
		if (OnTutorialFinished != null) {
			OnTutorialFinished();
		}
	}

	/// <summary>
	/// Converts the widgets to their GameObjects so that PageController indices match m_pages.
	/// </summary>
	private GameObject[] GetPages() {
		var list = new List<GameObject>();
		foreach (UIWidget w in m_pages ) {
			list.Add(((Component)w).gameObject);
		}
		return list.ToArray();
	}

	// ページを描画する
	private void State_drawPage() {
		Debug.Log("*** draw page : " + m_currentPageIndex );
		// With 3 pages at index 0, only page 0 is active, prev is hidden and next is shown; at
		// index 2, prev is shown and next is hidden.
		for( int i=0; i<m_pages.Length; i++ ) {
			((Component)m_pages[i]).gameObject.SetActive( i == m_currentPageIndex );
		}
		((Component)m_prevButton).gameObject.SetActive( (0 < m_currentPageIndex)); //戻るボタンが出現
		((Component)m_nextButton).gameObject.SetActive( ( m_currentPageIndex < (m_pages.Length - 1) ));
        // Unlocking here, after the page is drawn, lets the next button press or swipe through;
        // clearing the state stops Update from redrawing every frame.
        m_exclusive.Unlock();
        m_currentState = null;
	}

	public void OnPrev() {
        // The public entry for the button goes through m_exclusive, and the swipe path reaches
        // OnPrev_Impl through the wrapped swipe handler.
        m_exclusive.InvokeWrappedAction(OnPrev_Impl);
    }

    private void OnPrev_Impl()
    {
        SoundManager.Instance.PlaySE( SoundManager.SE_02, false );
        // A tween plays only when there is an earlier page; on page 0 the popup just redraws.
        if ( m_currentPageIndex > 0 ) {
            m_pageController.TweenPrev( m_currentPageIndex, () => {
                m_currentState = State_drawPage;
            } );
        }
        else {
			m_currentState = State_drawPage;
		}

		// The index changes immediately, before the tween ends, so State_drawPage, which the
		// callback runs later, reads the new index; at 0 the value becomes -1 and is clamped back
		// to 0.
		m_currentPageIndex--;
		if( m_currentPageIndex <= 0 ){
			m_currentPageIndex = 0;
		}
	}

	public void OnNext() {
        m_exclusive.InvokeWrappedAction(OnNext_Impl);
    }

    private void OnNext_Impl()
    {
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        // On the last page there is no tween, only a redraw; with 3 pages, index 2 becomes 3 and
        // is clamped back to 2.
        if ( m_currentPageIndex < m_pages.Length -1 ) {
            m_pageController.TweenNext( m_currentPageIndex, () => {
                m_currentState = State_drawPage;
            } );
        }
        else {
            m_currentState = State_drawPage;
		}

		m_currentPageIndex++;
		if( m_currentPageIndex >= m_pages.Length ){
			m_currentPageIndex = m_pages.Length -1;
		}
	}

	public void OnBack(){
        SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
        // Hides the popup with an empty completion callback.
        Hide(() =>
        {
        }, true);
	}

	/// <summary>
	/// With isBattle false the page is shown even if already seen. The code is marked seen as
	/// soon as it opens, so closing early still counts as viewed.
	/// </summary>
	public static void ShowTutorial( string code, Action onTutorialFinishedFunc, bool isBattle = true ){
		//シリアルコードとチュートリアルフラグを満たしていない場合のみ実行
		if (isBattle && TutorialStatus.IsFinished(code)) {
			// Returns without invoking onTutorialFinishedFunc when the code is already finished in
			// a battle context.
			return;
		}

		// If no prefab is found for the code, nothing opens, nothing is marked seen and the
		// callback is never run.
		var go = PersistentAssetLoader.GetTutorial(code);
		if( null != go ){
			// チュートリアルを開く
			var tutorial = GameObject.Instantiate(go) as GameObject;
			tutorial.transform.localPosition = Vector3.one;
			var controller = tutorial.GetComponent<TutorialController>();
			controller.Show(null);

			// チュートリアルを閲覧済みとして記録する。
			TutorialStatus.SetFinished( code );
			// Set after Show, and it is read only in OnDestroy, so it is in place before the popup
			// can be closed through OnBack.
			controller.OnTutorialFinished = onTutorialFinishedFunc;
		}
	}

	// コンテンツをスワイプしてページを送るクラス
	// パネルに対して Drag Scroll View と Generic Panel を付加しておく。
	private class PageController {
		/// <summary>
		/// Reuses a SwipeDetector that is already in the scene; otherwise it creates one with a 200
		/// minimum distance, which OnSwipeEnd compares against.
		/// </summary>
		public PageController( GameObject obj, ExclusiveAction exclusive ) {
            m_exclusive = exclusive;
            m_containerPanel = obj.GetComponent<UIPanel>();
			var layer = ((Component)m_containerPanel).gameObject.layer;
			m_camera = GameObjectUtil.GetCameraForLayer( layer );
			m_swipeDetector = GameObject.FindObjectOfType<SwipeDetector>();
			if( null == m_swipeDetector ) {
				// 自動生成してあれこれ設定する必要がある。
				var swipeObj = new GameObject( "_SwipeDetector(generated)" );
				m_swipeDetector = swipeObj.AddComponent<SwipeDetector>();
				m_swipeDetector.minDistance = 200f;
			}
			// 左へフリックしてコンテンツをスライドアウトさせるアニメーション
			m_tweenSlideOutLeft = TweenManager.InstantiateTweenSource( "SlideOutLeft" );
			var tweenPos1 = m_tweenSlideOutLeft.GetComponent<TweenPosition>();
			tweenPos1.from = Vector3.zero;
			// For a panel 720 wide, the slide-out ends at x = -820 and the slide-in starts at x =
			// 820, so the extra 100 keeps pages fully off screen.
			tweenPos1.to = tweenPos1.from - new Vector3( m_containerPanel.width +100 ,0); //画面幅の分左にスライド

			// 画面右からコンテンツをスライドインさせるアニメーション
			m_tweenSlideInLeft = TweenManager.InstantiateTweenSource( "SlideInLeft" );
			var tweenPos2 = m_tweenSlideInLeft.GetComponent<TweenPosition>();
			tweenPos2.to = Vector3.zero;
			tweenPos2.from = tweenPos2.to + new Vector3( m_containerPanel.width +100 ,0); //画面幅の分右にスライド
		}

		public Action OnPrevClick { get; set; }
		public Action OnNextClick { get; set; }

        /// <summary>
        /// Set to false while a tween chain plays and restored in its final callback; swipes that
        /// arrive in between are dropped and only unlock m_exclusive.
        /// </summary>
        public System.Boolean IsEnable = true;

		//
		// フィールド
		//
		private SwipeDetector	m_swipeDetector;
        /// <summary>
        /// The wrapped delegate is kept so DetachEventHandler removes the exact instance that was
        /// added.
        /// </summary>
        private Gesture.SwipeEndHandler m_wrappedSwipeHandler;
		private Camera			m_camera;
		private GameObject		m_tweenSlideOutLeft;
		private GameObject		m_tweenSlideInLeft;
		private GameObject[]	m_panelPages;
		private UIPanel			m_containerPanel;
        private ExclusiveAction m_exclusive;
        //
        // 初期化
        //
        public void Initialize( GameObject[] pages, int startIndex=0 ) {
            // The handler is subscribed here, so DetachEventHandler in OnDisable or TweenNext must
            // be balanced against this call.
            m_wrappedSwipeHandler = m_exclusive.WrapSwipeHandler(this.OnSwipeEnd);
            Gesture.onSwipeEndE += m_wrappedSwipeHandler;
			m_panelPages = pages;
			// とにかくすべてのオブジェクトを有効にする。
			foreach( GameObject obj in pages ){
				if( null != obj ){
					// All pages are enabled so their positions can be set; State_drawPage later
					// deactivates every page but the current one.
					obj.SetActive( true );
				}
			}

			// 現在が開始ページの場合には左にスライドアウトするオブジェクトを
			// 画面外にセットしておかないといけない。
			PrepareTweenPage( startIndex + 1 );

			if( null != m_panelPages[ startIndex ] ){
				var tweenSlideInPos = m_tweenSlideInLeft.GetComponent<TweenPosition>();
				// The start page is then moved to the slide-in target, which is the centre at
				// zero.
				m_panelPages[ startIndex ].transform.localPosition = tweenSlideInPos.to;
			}
		}

		// スワイプイベントハンドラを解除
		public void DetachEventHandler() {
            Gesture.onSwipeEndE -= m_wrappedSwipeHandler;
		}

        void OnSwipeEnd( SwipeInfo info ) {
            if ( !IsEnable )
            {
                m_exclusive.Unlock();
                return;
            }
            // A horizontal distance below minDistance counts as no swipe; with 200, x = -150 is
            // ignored while x = 250 moves to the previous page.
            if( Math.Abs( info.direction.x ) < m_swipeDetector.minDistance ) {
                m_exclusive.Unlock();
                return ;//m_swipeDetector.minDistance をオーバーしていない
            }
            SoundManager.Instance.PlaySE("SE_003", false);
			// A rightward swipe (positive x) goes back and a leftward swipe goes forward.
			if( info.direction.x >= 1f ) {
                OnPrevClick();
			}
			else if( info.direction.x <= -1f ) {
                OnNextClick();
			}
		}

		/// <summary>
		/// Returns without running the callback when there is no previous page, so no redraw is
		/// scheduled from here.
		/// </summary>
		public void TweenPrev( int index, Action callback ){
			GameObject currentPage =  m_panelPages[ index ];
			GameObject prevPage = null;
			if ( 0 < index ) {
				prevPage = m_panelPages[ index - 1 ];
			}

			// 前のページが無い場合のガード
			if( null == prevPage ){
				return;
			}

            IsEnable = false;
			// 現在のページを右へスライドアウトさせる
			TweenManager.PlayTween( currentPage, m_tweenSlideInLeft, false, false, () => {
				// 前のページを中央へ戻すようにアニメーションさせる。
				PrepareTweenPage( index );
				TweenManager.PlayTween( prevPage, m_tweenSlideOutLeft, false, false, () => {
					callback();
                    IsEnable = true;
				});
			});
		}

		public void TweenNext( int index, Action callback ){
			GameObject currentPage =  m_panelPages[ index ];
			GameObject nextPage = null;
			if ( index < m_panelPages.Length -1 ) {
				nextPage = m_panelPages[ index + 1 ];
			}

            // Swipes are disabled until the whole chain has finished.
            IsEnable = false;
            // 現在のページを左にスライドアウトさせる
            TweenManager.PlayTween( currentPage, m_tweenSlideOutLeft, true, false, () => {
				if( null != nextPage ){
					// 次のページを右側へセットしておく
					PrepareTweenPage( index );

					// 次のページを右から中央へスライドインさせる
					TweenManager.PlayTween( nextPage, m_tweenSlideInLeft, true, false, () => {
						callback();
                        IsEnable = true;
					});
				}
				else {
				        // After the last page slides out, the swipe handler is removed before the
				        // callback runs.
				        DetachEventHandler();
					callback();
                    IsEnable = true;
				}
			});
		}

		//
		// ムーブチュートリアルの前準備
		//
		private void PrepareTweenPage( int currentPage ){

			var outPos = m_tweenSlideInLeft.GetComponent<TweenPosition>().from;
			var inPos = m_tweenSlideOutLeft.GetComponent<TweenPosition>().to;

			// currentPage -1 以降のオブジェクトを outPos にセットしておく
			int startShow = currentPage -1;
			for( int i=0; i<m_panelPages.Length; i++ ) {
				if( null!= m_panelPages[ i ] ) {
					if( startShow <= i ){
						// outPos に移動させる
						m_panelPages[ i ].transform.localPosition = outPos;
					}
					else {
						m_panelPages[ i ].transform.localPosition = inPos;
					}
				}
			}
		}
	}
}
