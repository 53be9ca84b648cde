/*
 * Runs a tutorial as an ordered list of TutorialPanel entries of the kinds Text, Guidance, Story,
 * OpenScene and Other. Update runs m_currentState, which first waits for the user's princess and
 * then draws the current page. State_drawPage handles each panel kind: text pages slide through
 * the nested PageController, a story spawns a prefab whose finish calls OnNext, OpenScene changes
 * scene and finishes the phase, and Other hands control to the panel's OpenPanel. OnNext and
 * OnPrev, guarded by m_isBusy, move the index and schedule a redraw, and OnSkip jumps past a run
 * of text pages. Destroying the popup fires OnTutorialFinished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// チュートリアル用のポップアップ
// DungeonClear 用に分離させる必要がある。
public class TutorialFlowController : BelradorUIPopup, ITutorialController
{
	//
	// フィールド
	//
	[SerializeField] private UIButton	m_prevButton;
	[SerializeField] private UIButton	m_nextButton;
	/// <summary>
	/// The order is the flow; neighbouring Text pages form one swipeable group that shares a
	/// PageController setup.
	/// </summary>
	[SerializeField] private TutorialPanel[]	m_pages;
	/// <summary>
	/// Enabled on text pages and disabled on guidance and story pages; panels of kind Other reach
	/// it through Cover.
	/// </summary>
	[SerializeField] private GameObject m_cover;

    public GameObject PrevButton { get { return m_prevButton.gameObject; } }
    public GameObject NextButton { get { return m_nextButton.gameObject; } }
    public GameObject Cover { get { return m_cover; } }

  /// <summary>
  /// When it is set, pages marked SkipInResume are skipped just as they are during a resume.
  /// </summary>
  public bool ForceResume { set { m_forceResume = value; } }

	private int			m_currentPageIndex;
	private Princess	m_princess;
	private GameObject	m_touchEffect;
	System.Action		m_currentState;
	/// <summary>
	/// Set by OnPrev and OnNext and cleared by State_drawPage, so clicks and swipes are ignored
	/// until the redraw.
	/// </summary>
	private bool m_isBusy;
	private bool m_forceResume;
    public Action OnTutorialFinished { get; set; }
	private enum PageDirection { None, Next, Prev }

	private PageController m_pageController;
	/// <summary>
	/// Kept so that a text page reached after a story reinitializes the PageController only when
	/// moving forward.
	/// </summary>
	private PageDirection m_direction;

	/// <summary>
	/// Cleared by HideCurrentStep, so redraws then keep every non-text page hidden until
	/// ShowCurrentStep.
	/// </summary>
	private bool m_showPage = true;

	// コンストラクタ
	public TutorialFlowController() {}

	//
	// API
	//

	protected override void Awake() {
        base.Awake();

        // Created with no pages; it is set up later, when a text page is drawn.
        m_pageController = new PageController();
        m_pageController.OnNextClick = this.OnNext;
        m_pageController.OnPrevClick = this.OnPrev;

        // タッチエフェクトを生成
        m_touchEffect = TouchEffect.Create();
	}

	void Start() {
		m_currentState = State_WaitForPrincess;
	}

	void Update() {
		if( null != m_currentState ) {
			m_currentState();
		}
	}

    void OnDisable() {
      // Resets the page controller, which unsubscribes its swipe handler and forces a new setup
      // the next time a text page is drawn.
      m_pageController.Reset();
    }

	// デストロイ時の処理
	void OnDestroy() {
		if( m_touchEffect != null ){
			GameObject.Destroy( m_touchEffect.gameObject );
		}
		
		if (OnTutorialFinished != null) {
			OnTutorialFinished();
		}
	}
	
	/// <summary>
	/// Returns an array the same length as m_pages, with null in every non-text slot so indices
	/// still match; [Text, Story, Text] gives [page0, null, page2].
	/// </summary>
	private GameObject[] GetTextPages() {
		var list = new List<GameObject>();
		for (int i = 0; i < m_pages.Length; ++i) {
			if( m_pages[i].PanelType == TutorialPanel.PanelTypeEnum.Text ) {
				list.Add(m_pages[i].gameObject);
			}
			else {
				// ストーリーなど
				list.Add(null);
			}
		}
		return list.ToArray();
	}

	// 王女が見つからない場合には待機する。
	private void State_WaitForPrincess(){
		// Polled once per frame until both the user and the princess exist; until then nothing is
		// drawn.
		var user = DataManager.Instance.User;
		if( null == user ) {
			return;
		}
		if( null == user.Princess ) {
			return;
		}
		m_princess = user.Princess;

        // 準備ができたので表示に移る
        m_currentState = State_drawPage;

		m_direction = PageDirection.None;
	}

	// ページを描画する
	private void State_drawPage() {
		Debug.Log("*** draw page : " + m_currentPageIndex );
		TutorialPanel prevSetting = null;
		if( 0 < m_currentPageIndex ){
			prevSetting = m_pages[ m_currentPageIndex -1 ];
		}

		TutorialPanel setting = m_pages[ m_currentPageIndex ];
		// A skipped page clears m_isBusy first so that OnNext is not blocked, and OnNext then
		// schedules the next draw.
		if( setting.SkipInResume ) {
			// 強制修了が有効な場合
			if( TutorialProgress.IsResuming || m_forceResume) {
				m_isBusy = false;
				OnNext();
				return;
			}
		}

		// Only non-text pages are switched here; text pages stay active and are shown or hidden by
		// their position, which PageController sets.
		for( int i=0; i<m_pages.Length; i++ ) {
			if( m_pages[ i ].PanelType != TutorialPanel.PanelTypeEnum.Text ) {
				if( m_showPage ) {
					m_pages[ i ].gameObject.SetActive( i == m_currentPageIndex );
				} else {
					m_pages[ i ].gameObject.SetActive( false );
				}
			}
		}

		// 直前がテキストで今回がテキスト以外の場合には前のテキストパネルを非表示にする
		if( null != prevSetting
		    && prevSetting.PanelType == TutorialPanel.PanelTypeEnum.Text ) {
			// Leaving a text group for a non-text page hides every earlier text page.
			if( setting.PanelType != TutorialPanel.PanelTypeEnum.Text ) {
				for( int i=0; i<m_currentPageIndex; i++ ) {
					if( m_pages[ i ].PanelType == TutorialPanel.PanelTypeEnum.Text ) {
						m_pages[ i ].gameObject.SetActive( false );
					}
				}
			}
		}

		// 直前がストーリーだった場合にはテキストパネルを準備しておく
		// ストーリー終了後にテキストを表示するため
		if( null != prevSetting && prevSetting.PanelType != TutorialPanel.PanelTypeEnum.Text ) {
		    if( setting.PanelType == TutorialPanel.PanelTypeEnum.Text ) {
				// Moving forward from a story into text sets the controller up again at this index
				// so the page starts at the centre.
				if( m_direction == PageDirection.Next ) {
					m_pageController.Initialize( GetTextPages(), m_currentPageIndex );
				}
		    }
        }

		switch( setting.PanelType ) {
		case TutorialPanel.PanelTypeEnum.Text:
			// Any other first arrival at a text page sets the controller up once.
			if( !m_pageController.IsInitialized ) {
				m_pageController.Initialize( GetTextPages(), m_currentPageIndex );
			}

			// 今のページのボタン表示
			m_prevButton.gameObject.SetActive( HasPrevPage );
			// Prev is shown only when the page before is also text, so it never leads back into a
			// story; next is hidden on the last page.
			m_nextButton.gameObject.SetActive( HasNexPage );

			// 先頭ページでは戻るボタンを無効にする
			m_prevButton.isEnabled = ( 0 < m_currentPageIndex );

			// ボタンのイベント管理のためにカバーを有効にする。
			m_cover.SetActive( true );
			break;
		case TutorialPanel.PanelTypeEnum.Guidance:
			// ガイドパネルは戻るボタンと次へボタンを非表示にする。
			m_prevButton.gameObject.SetActive( false );
			m_nextButton.gameObject.SetActive( false );
			// このパネルではボタンを触らせないようにする。
			m_cover.SetActive( false );
			break;
		case TutorialPanel.PanelTypeEnum.Story:
			// ストーリーのアニメーション中は戻るボタンを無効にする。
			m_prevButton.gameObject.SetActive( false );
			m_nextButton.gameObject.SetActive( false );
			// ストーリーの表示
			var story = setting as TutorialStoryPanel;
			// Loaded by the story panel's PrefabName and instantiated unparented; its finish
			// callback advances the flow and then destroys the instance.
			var prefab = PersistentAssetLoader.GetTutorial( story.PrefabName );
			var instance = GameObject.Instantiate( prefab ) as GameObject;
			instance.transform.parent = null;
			var tutorialStory = instance.GetComponent<TutorialStory>();
			tutorialStory.OnFinishFunc = () => {
				// ストーリー終了で次へ
				OnNext();
				// ページ削除
				GameObject.Destroy( instance );
			};
			tutorialStory.Princess = m_princess;
			// ストーリー中はカバーを無効にする。
			m_cover.SetActive( false );
			break;
		case TutorialPanel.PanelTypeEnum.OpenScene:
			var openPanel = setting as TutorialOpenScenePanel;

			// 指定した画面を開く
			CommonUIMain.GotoNextScene( openPanel.SceneName, true );

			// このタイミングでチュートリアルフェーズを終了扱いとする。
			TutorialProgress.FinishCurrentPhase();
			break;
		case TutorialPanel.PanelTypeEnum.Other:
			// チュートリアル用のパネルを開く個別実装
			setting.OpenPanel( this );
			break;
		}

		// Drawing runs only once for each change of index.
		m_isBusy = false;
		m_currentState = null;
	}

	private bool HasPrevPage{
		get {
			if( m_currentPageIndex < 1 ) {
				return false;
			}
			return m_pages[ m_currentPageIndex - 1 ].PanelType == TutorialPanel.PanelTypeEnum.Text;
		}
	}
	private bool HasNexPage{
		get {
			return m_currentPageIndex < m_pages.Length -1;
		}
	}

	public void OnPrev() {
		if( m_isBusy ) {
			return;
		}
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);
		// On page 0 the sound plays but the index stays where it is.
		if( m_currentPageIndex <= 0 ) {
			return;
		}
		
		if( m_pages[ m_currentPageIndex ].PanelType == TutorialPanel.PanelTypeEnum.Text
		    && !m_prevButton.gameObject.activeSelf ){
			return;
		}

		// 現在のページを求める。
		m_isBusy = true;
		m_direction = PageDirection.Prev;
		// Text pages slide and redraw from the tween callback; other pages redraw on the next
		// frame, and in both cases the index below changes first.
		if( m_pages[ m_currentPageIndex ].PanelType == TutorialPanel.PanelTypeEnum.Text ) {
			m_pageController.TweenPrev( m_currentPageIndex, () => {
				m_currentState = State_drawPage;
			});
		}
		else {
			m_currentState = State_drawPage;
		}

		m_currentPageIndex--;
		if( m_currentPageIndex <= 0 ){
			m_currentPageIndex = 0;
		}
	}

	public void OnNext() {
		if( m_isBusy ) {
			return;
		}
		SoundManager.Instance.PlaySE(SoundManager.SE_02, false);

		// 次のページがあるかどうかを確認する。
		if( m_currentPageIndex >= m_pages.Length -1 ){
			// ページが無いので終了
			return;
		}

		// テキストパネルで次へボタンが非表示の場合は何もしない。
		if( m_pages[ m_currentPageIndex ].PanelType == TutorialPanel.PanelTypeEnum.Text
		    && !m_nextButton.gameObject.activeSelf ){
			return;
		}

		m_isBusy = true;
		m_direction = PageDirection.Next;
		if( m_pages[ m_currentPageIndex ].PanelType == TutorialPanel.PanelTypeEnum.Text ) {
			// 次ページを表示
			m_pageController.TweenNext( m_currentPageIndex, () => {
				m_currentState = State_drawPage;
			});
		}
		else {
			m_currentState = State_drawPage;
		}

		// The earlier check keeps the index at most Length - 1 here.
		m_currentPageIndex++;
		if( m_currentPageIndex >= m_pages.Length ){
			// 最後まで来たのでチュートリアルを終了
			GameObject.Destroy( this.gameObject );
			return ;
		}
	}

	public void OnSkip() {
		if (m_pages[ m_currentPageIndex ].PanelType != TutorialPanel.PanelTypeEnum.Text ) {
			return;
		}

		// Scans forward for the first non-text page; with [Text, Text, Text, Story] and index 0, c
		// stops at 3.
		int c = m_currentPageIndex + 1;
		for (; c < m_pages.Length; ++c) {
			if (m_pages[ c ].PanelType != TutorialPanel.PanelTypeEnum.Text ) {
				break;
			}
		}
		
		// When only text pages remain, skipping ends the tutorial by destroying the popup.
		if (c >= m_pages.Length) {
			// 最後まで来たのでチュートリアルを終了
			GameObject.Destroy( this.gameObject );
			return;
		}
		
		// The reset makes a later text group set up its own pages and tweens.
		m_pageController.Reset();
		m_currentPageIndex = c;
		m_currentState = State_drawPage;
		m_direction = PageDirection.None;
	}

	public void HideCurrentStep() {
		// Hides the current page and blocks later redraws from showing non-text pages until
		// ShowCurrentStep is called.
		m_pages[ m_currentPageIndex ].gameObject.SetActive( false );

		m_showPage = false;
	}

	public void ShowCurrentStep() {
		m_pages[ m_currentPageIndex ].gameObject.SetActive( true );

		m_showPage = true;
	}


	public void Close() {
		GameObject.Destroy( this.gameObject );
	}

	// コンテンツをスワイプしてページを送るクラス
	// パネルに対して Drag Scroll View と Generic Panel を付加しておく。
	private class PageController {

		/// <summary>
		/// Set by Initialize and cleared by Reset, and State_drawPage reads it to decide whether to
		/// set the controller up.
		/// </summary>
		public bool IsInitialized = false;
		/// <summary>
		/// Separate from the popup's own flag; it blocks swipes and new tweens while a slide chain
		/// runs.
		/// </summary>
		public bool m_isBusy;
		public PageController() {
			m_swipeDetector = GameObject.FindObjectOfType<SwipeDetector>();
			if( null == m_swipeDetector ) {
				// 自動生成してあれこれ設定する必要がある。
				var swipeObj = new GameObject( "_SwipeDetector(generated)" );
				m_swipeDetector = swipeObj.AddComponent<SwipeDetector>();
				m_swipeDetector.minDistance = 200f;
			}
		}

		public Action OnPrevClick { get; set; }
		public Action OnNextClick { get; set; }

		//
		// フィールド
		//
		private SwipeDetector	m_swipeDetector;
		private Camera			m_camera;
		private GameObject		m_tweenSlideOutLeft;
		private GameObject		m_tweenSlideInLeft;
		private GameObject[]	m_panelPages;
		private UIPanel			m_containerPanel;

		//
		// 初期化
		//
		public void Initialize( GameObject[] pages, int startIndex=0 ) {
			// Uses the first BelradorUIMain found in the scene for the slide width; it must exist
			// when the first text page is drawn.
			m_containerPanel = GameObject.FindObjectOfType<BelradorUIMain>().GetComponent<UIPanel>();
			var layer = ((Component)m_containerPanel).gameObject.layer;
			m_camera = GameObjectUtil.GetCameraForLayer( layer );

			// 左へフリックしてコンテンツをスライドアウトさせるアニメーション
			m_tweenSlideOutLeft = TweenManager.InstantiateTweenSource( "SlideOutLeft" );
			var tweenPos1 = m_tweenSlideOutLeft.GetComponent<TweenPosition>();
			tweenPos1.from = Vector3.zero;
			tweenPos1.to = tweenPos1.from - new Vector3( m_containerPanel.width + 100 ,0); //画面幅の分左にスライド

			// 画面右からコンテンツをスライドインさせるアニメーション
			m_tweenSlideInLeft = TweenManager.InstantiateTweenSource( "SlideInLeft" );
			var tweenPos2 = m_tweenSlideInLeft.GetComponent<TweenPosition>();
			tweenPos2.to = Vector3.zero;
			tweenPos2.from = tweenPos2.to + new Vector3( m_containerPanel.width + 100 ,0); //画面幅の分右にスライド
			
			// Reset removes this subscription; the same method on the same instance matches the
			// delegate that was added here.
			Gesture.onSwipeEndE += this.OnSwipeEnd;
			
			m_panelPages = pages;
			
			IsInitialized = true;


			// とにかくすべてのオブジェクトを有効にする。
			foreach( GameObject obj in pages ){
				if( null != obj ){
					obj.SetActive( true );
				}
			}

			// 現在が開始ページの場合には左にスライドアウトするオブジェクトを
			// 画面外にセットしておかないといけない。
			PrepareTweenPage( startIndex + 1 );

			if( null != m_panelPages[ startIndex ] ){
				m_panelPages[ startIndex ].transform.localPosition = tweenPos2.to;
			}
		}

		/// <summary>
		/// Drops the pages and tween sources and unsubscribes, so Initialize must run again before
		/// any tween.
		/// </summary>
		public void Reset(){
			m_containerPanel = null;
			m_camera = null;
			m_tweenSlideOutLeft = null;
			m_tweenSlideInLeft = null;
			m_panelPages = null;
			DetachEventHandler();
			IsInitialized = false;
		}

		// スワイプイベントハンドラを解除
		public void DetachEventHandler() {
			Gesture.onSwipeEndE -= this.OnSwipeEnd;
		}

		void OnSwipeEnd( SwipeInfo info ) {
				if( m_isBusy ) {
					return;
				}
				// Swipes shorter than minDistance (200 when the detector is created here) are
				// ignored; a positive x goes back and a negative x goes forward.
				if( Math.Abs( info.direction.x ) < m_swipeDetector.minDistance ) {
					return ;//m_swipeDetector.minDistance をオーバーしていない
				}
				SoundManager.Instance.PlaySE("SE_003", false);
				if( info.direction.x >= 1f ) {
					OnPrevClick();
				}
				else if( info.direction.x <= -1f ) {
					OnNextClick();
				}
		}

		public void TweenPrev( int index, Action callback ){
			if( m_isBusy ) {
				return;
			}

			GameObject currentPage =  m_panelPages[ index ];
			GameObject prevPage = null;
			if ( 0 < index ) {
				prevPage = m_panelPages[ index - 1 ];
			}

			// 前のページが無い場合のガード
			if( null == prevPage ){
				return;
			}

			m_isBusy = true;

			// 現在のページを右へスライドアウトさせる
			TweenManager.PlayTween( currentPage, m_tweenSlideInLeft, false, false, () => {
				// 前のページを中央へ戻すようにアニメーションさせる。
				PrepareTweenPage( index );
				TweenManager.PlayTween( prevPage, m_tweenSlideOutLeft, false, false, () => {
					callback();
					m_isBusy = false;
				});
			});
		}

		public void TweenNext( int index, Action callback ){
			if( m_isBusy ) {
				return;
			}
			GameObject currentPage =  m_panelPages[ index ];
			GameObject nextPage = null;
			if ( index < m_panelPages.Length -1 ) {
				nextPage = m_panelPages[ index + 1 ];
			}

			m_isBusy = true;
			// 現在のページを左にスライドアウトさせる
			TweenManager.PlayTween( currentPage, m_tweenSlideOutLeft, true, false, () => {
				// When the next slot is null, such as a story page, the controller resets after
				// the slide-out so the next text group sets up again.
				if( null != nextPage ){
					// 次のページを右側へセットしておく
					PrepareTweenPage( index );
					
					// 次のページを右から中央へスライドインさせる
					TweenManager.PlayTween( nextPage, m_tweenSlideInLeft, true, false, () => {
						callback();
						m_isBusy = false;
					});
				}
				else { Reset();
					callback();
					m_isBusy = false;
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
