/*
 * Plays a short dialogue scene inside a battle. It borrows up to four battle units, parents them
 * under fixed slots and fades in. It then steps through up to ten lines, each with a voice,
 * emotion icons over three speakers and a speech window, and at the end returns the units to their
 * stage positions. Start builds the speech frame and the two sub-character models, and
 * StartShortShory hands over the units and starts LoadData. Update then moves through INIT, LOAD
 * and PLAY. m_TextCount and the flags m_NextText and m_StopFlag are shared by NextTextMotion,
 * SetNext and TextUpdate, which together pace the lines against the inherited motion timeline.
 */
using UnityEngine;
using System.Collections;

public class BattleShortStory : Motion
{
	//----------------------
	// インスペクタ
	//----------------------
	[SerializeField] private GameObject		m_PrincessObj;			// プリンセスオブジェクト
	/// <summary>
	/// Holds the L2DPrincessSDController that LoadData polls until its Live2DModel exists.
	/// </summary>
	[SerializeField] private GameObject		m_PriSdObj;				// プリンセスオブジェクト
	/// <summary>
	/// Parent of the cloned Ruru prefab, and the owner of the "Emotion" child used by RuruEmtoion.
	/// </summary>
	[SerializeField] private GameObject		m_RuruObj;				// ルルオブジェクト
	/// <summary>
	/// Parent of the cloned Jii prefab, and the owner of the "Emotion" child used by JiiEmtoion.
	/// </summary>
	[SerializeField] private GameObject		m_JiiObj;				// ジーオブジェクト
	/// <summary>
	/// Slots 1 to 4 receive m_CharacterUnit[0] to [3] during LOAD; the CharacterUnitN motion
	/// methods search them for a UnitMotion. Slot 4 holds the helper unit.
	/// </summary>
	[SerializeField] private ShortStorySDUnit m_Character1;				// キャラクター１
	[SerializeField] private ShortStorySDUnit m_Character2;				// キャラクター2	
	[SerializeField] private ShortStorySDUnit m_Character3;				// キャラクター3
	[SerializeField] private ShortStorySDUnit m_Character4;				// キャラクター4
	/// <summary>
	/// One of the three dialogue sets; StartTextMotion picks 000, 001 or 002 when GetStateNumber
	/// returns 1, 2 or 3.
	/// </summary>
	[SerializeField] private ShortStoryText m_Pri000TextList;			// プリンセス０テキスト
	[SerializeField] private ShortStoryText m_Pri001TextList;			// プリンセス１テキスト
	[SerializeField] private ShortStoryText m_Pri002TextList;			// プリンセス２テキスト
	/// <summary>
	/// Parent of the cloned SerifFrame; its child Camera is also handed to the frame's UIStretch.
	/// </summary>
	[SerializeField] private GameObject		m_Serifwindow;				// セリフウィンドウ

	private Live2DModel			m_Princess;								// プリンセスモデル
	private UICharacterMotion	m_Ruru;									// ルルuスクリプト
	private UICharacterMotion	m_Jii;									// ジーｓクリプト 
	private SerifFrame			m_SerifFrame;							// セリフウィンドウ
	/// <summary>
	/// Stays null until StartTextMotion assigns it, and it keeps that value if GetStateNumber
	/// returns anything other than 1 to 3.
	/// </summary>
	private ShortStoryText		m_TextList;								// 現在のテキスト
	/// <summary>
	/// The three emotion fields each hold the one live emotion instance per speaker, so that the
	/// next line can destroy it before showing a new one.
	/// </summary>
	private GameObject			m_PriEmotion;							// プリンセスエモーション
	private GameObject			m_JiiEmotion;							// ジエモーション
	private GameObject			m_RuruEmotion;							// ルルエモーション
	/// <summary>
	/// Has 14 entries indexed by emotion value. Only the values used by the current text set are
	/// loaded, and entry 0 is never loaded, so emotion 0 just clears the speaker's icon.
	/// </summary>
	private GameObject[]		m_EmotionPrefab;						// エモーションプレハブ
	/// <summary>
	/// Supplied by StartShortShory. Indices 0 to 2 are party units and 3 is the helper, and code
	/// here reads up to index 3, so the array needs at least four entries, any of which may be
	/// null.
	/// </summary>
	private UnitMain[]		 	m_CharacterUnit;						// キャラ関係

	/// <summary>
	/// Set by the LoadData coroutine and consumed once by the INIT step of Update.
	/// </summary>
	private bool			m_LoadEnd;										// ロード終了
	/// <summary>
	/// Selects which numbered line TextUpdate shows, from 1 to 10. StartTextMotion sets it to 1 and
	/// NextTextMotion increments it.
	/// </summary>
	private int				m_TextCount;    								// テキストカウント
	/// <summary>
	/// When true, TextUpdate shows the line for m_TextCount on the next PLAY frame and then clears
	/// it.
	/// </summary>
	private bool			m_NextText;    									// 次のテキスト
	/// <summary>
	/// Set when NextTextMotion has paused the timeline, so that SetNext knows a resume is owed.
	/// </summary>
	private bool			m_StopFlag;    									// ストップフラグ

	//----------------------
	// メンバー
	//----------------------
	// 処理シーケンス
	private enum SEQUENCE
	{
		/// <summary>
		/// NONE is a holding state: LOAD switches to it right after starting the fade, so Update
		/// does nothing until the fade callback sets PLAY.
		/// </summary>
		NONE,
		INIT,				// 初期化
		LOAD,				// 読み込み
		PLAY,				// プレイ
		END,				// 終了
	};

	// シーケンス
	private SEQUENCE m_Sequence;

	//! 次のシーケンスに移行する
	private void NEXT_SCENE()
	{
		// 最後の場合は早期リターン
		if ( m_Sequence == SEQUENCE.END )
		{
			// END is the last value, so incrementing it would leave the enum's defined range.
			return;
		}

		// Relies on the enum order, so reordering SEQUENCE changes which step follows which.
		m_Sequence++;
	}

	void Start () 
	{		
		// Prepares the inherited motion timeline before anything here can start or pause it.
		MotionSetUp();
		m_TextCount = 0;
		m_NextText = false;
		m_StopFlag = false;
		// Update waits in INIT until LoadData, started later by StartShortShory, sets m_LoadEnd.
		m_Sequence = SEQUENCE.INIT;
		GameObject obj; 

		// SerifFrame
		Object serifFrameObj = Resources.Load("UI/Common/SerifFrame/SerifFrame");
		// The speech frame sits 262 units below the window origin at unit scale.
		obj = Instantiate ( serifFrameObj ) as GameObject;
		obj.transform.parent = m_Serifwindow.transform;
		obj.transform.localPosition = new Vector3(0, -262, 0);
		obj.transform.localScale = Vector3.one;
		m_SerifFrame = obj.GetComponent<SerifFrame>();
		// Points the frame's stretch component at the window's own camera so its size follows that
		// view.
		m_SerifFrame.GetComponentInChildren <UIStretch>().uiCamera = m_Serifwindow.GetComponentInChildren <Camera>();
		
		// ルル作成
		Object ruruObj = Resources.Load ( "UI/Common/SDUnit/Ruru" );
		obj = Instantiate ( ruruObj ) as GameObject;
		obj.transform.parent = m_RuruObj.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		// The UICharacterMotion may sit on a child of the prefab root, hence the search of
		// children; the Ruru and Jii motion methods depend on this reference.
		m_Ruru = obj.GetComponentInChildren<UICharacterMotion>();

		// ジー作成
		Object jiiObj = Resources.Load ( "UI/Common/SDUnit/Jii" );
		obj = Instantiate ( jiiObj ) as GameObject;
		obj.transform.parent = m_JiiObj.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		m_Jii = obj.GetComponentInChildren<UICharacterMotion>();
	}
	
	void Update () 
	{		
		switch ( m_Sequence )
		{
		case SEQUENCE.INIT:			// 初期化
			// m_LoadEnd is cleared before advancing, so a second load would have to set it again.
			if ( m_LoadEnd )
			{
				m_LoadEnd = false;
				NEXT_SCENE();
			}
			break;
			
		// This step runs for a single frame: it places the units, starts the fade and then parks
		// the sequence in NONE.
		case SEQUENCE.LOAD:			// 読み込み			
			// キャラクターUnit表示
			for ( int cnt = 0; cnt < m_CharacterUnit.Length;cnt++ )
			{
				if ( null == m_CharacterUnit [ cnt ] )
				{
					continue;
				}
				
				// Only indices 0 to 3 map to a slot; the slot's transform becomes the unit's
				// parent so that zeroing localPosition puts the unit on the slot.
				if ( 0 == cnt )
				{
					m_CharacterUnit [ cnt ].transform.parent = m_Character1.transform;
				}
				else if ( 1 == cnt )
				{
					m_CharacterUnit [ cnt ].transform.parent = m_Character2.transform;
				}
				else if ( 2 == cnt )
				{
					m_CharacterUnit [ cnt ].transform.parent = m_Character3.transform;
				}
				else if ( 3 == cnt )
				{
					m_CharacterUnit [ cnt ].transform.parent = m_Character4.transform;
				}
				
				m_CharacterUnit [ cnt ].transform.localPosition = new Vector3 ( 0f, 0f, 0f );
				m_CharacterUnit [ cnt ].transform.localPosition = new Vector3 ( 0f, 0f, 0f );
				// The units are activated only after being moved, so they appear directly at their
				// slots.
				m_CharacterUnit [ cnt ].gameObject.SetActive ( true );
			}

			// フェード処理
			Fade.StartAlphaFade(Color.black, 1, 1.0f, 0.0f, 
				() => {			
				// Registered only when the fade calls back, so the speech window's skip goes to
				// EndTextMotion and PLAY begins together.
				m_SerifFrame.SetSkipFunc(EndTextMotion);
				m_Sequence = SEQUENCE.PLAY;
			});
			// Set immediately after starting the fade so that later frames do not start the fade
			// again while it is still running.
			m_Sequence = SEQUENCE.NONE;			
			break;
			
		case SEQUENCE.PLAY:			// プレイ
			// Each PLAY frame checks for a pending line; nothing shows until StartTextMotion or
			// SetNext raises m_NextText.
			TextUpdate();			
			break;				
		}
	}

	//! ショートストーリー開始
	public void	StartShortShory( UnitMain[] unit )
	{
		// The array reference is kept as given, not copied, and the units in it are re-parented
		// and moved by LOAD and EndShoortStory.
		m_CharacterUnit = unit;
		StartCoroutine ( LoadData() );
	}

	// リソース読み込み
	private IEnumerator LoadData()
	{	
		// live2D生成待ち	
		while ( null == m_PriSdObj.GetComponent<L2DPrincessSDController>().Live2DModel )
		{	
			// Polls once per frame until the Live2D controller exposes its model.
			yield return null;
		}
		// m_Princess must be set before StartTextMotion runs, since every Pri motion method plays
		// on it.
		m_Princess = m_PriSdObj.GetComponent<L2DPrincessSDController>().Live2DModel;		

		// 残しているキャラクターの生成が終わるのを待つ
		while ( ConnectingPanel.GetConnectObjectEnd() == true )
		{
			yield return 0;
		}

		// 終了
		m_LoadEnd = true;
	}

	//! 次のステップに進んだかどうか
	public bool GetSetEnd()
	{
		// Callers can poll this to learn when the fade has finished and dialogue has begun; it is
		// false again in every other state.
		if ( m_Sequence == SEQUENCE.PLAY )
		{
			return true;
		}
		
		return false;
	}

	//! ショートストーリー終了
	public void EndShoortStory()
	{
		// Slots 0 to 2 go back to party positions by index, e.g. unit 1 is placed at
		// GetPartyPostion(1).
		for ( int i = 0; i < 3; i++ )
		{
			if ( null == m_CharacterUnit[i] )
			{
				continue;
			}
			
			// Detaching first keeps the unit alive when this object is destroyed below and lets
			// SetPos work in world space.
			m_CharacterUnit [ i ].transform.parent = null;
			m_CharacterUnit [ i ].SetPos ( BattleData.GetStageData().GetPartyPostion(i) );		//元の位置に戻す
			m_CharacterUnit [ i ].ChangeLook ( Status.LOOK.RIGHT );	   	//向き調整
		}

		//ヘルパーもここで戻す
		if ( null != m_CharacterUnit [ 3 ] )
		{
			m_CharacterUnit [ 3 ].transform.parent = null;
			m_CharacterUnit [ 3 ].SetPos( BattleData.GetStageData().GetHelperPostion() );		//元の位置に戻す
			m_CharacterUnit [ 3 ].ChangeLook ( Status.LOOK.RIGHT );	   	//向き調整
		}
		// Destroys this scene object last, after every borrowed unit has been detached from it.
		Destroy ( this.gameObject );
	}

	//! ネクスト解除	
	private void SetNext()
	{
		// Acts only if NextTextMotion already paused the timeline; a PutSerif callback that
		// arrives before that pause changes nothing.
		if ( m_StopFlag )
		{
			// Resumes the timeline and queues the line for the already-incremented m_TextCount,
			// which TextUpdate shows on the next frame.
			PauseRelese();
			m_StopFlag = false;
			m_NextText = true;
		}
	}

	//! テキスト更新
	private void TextUpdate()
	{
		// テキスト送り
		if ( m_NextText == false )
		{
			// Nothing is pending, so the frame passes without touching the text.
			return;
		}
		
		// テキスト用意ができたかどうか
		if ( 10 < m_TextCount )
		{
			// This check comes before m_NextText is cleared, so a count of 11 or more logs this
			// error every frame while the flag stays set.
			Debug.LogError ( "テキスト登録オーバー" );
			return;
		}
		
		// Cleared before the line is shown, so each raise of the flag shows exactly one line.
		m_NextText = false;
		
		// Each branch below has the same shape for line N: play voice N if it is not empty, set
		// the three emotions for N, then show name N and word N. When the frame finishes the line
		// it calls SetNext. A count of 0 matches no branch, so the flag is cleared and nothing is
		// shown.
		if ( 1 == m_TextCount )
		{
			// An empty voice string skips audio for this line but still shows its emotions and
			// text.
			if ( string.Empty != m_TextList.m_Voice1 )
			{
				SoundManager.Instance.PlayVoice( m_TextList.m_Voice1 );
			}
			
			// The emotion values index m_EmotionPrefab, so StartTextMotion must have loaded the
			// array before the first line.
			PriEmtoion ((int) m_TextList.m_EmotionPri1 );
			JiiEmtoion ((int) m_TextList.m_EmotionJii1 );
			RuruEmtoion ((int) m_TextList.m_EmotionRuru1 );
			m_SerifFrame.PutSerif( m_TextList.m_Name1, m_TextList.m_Word1, 
			() => {
				SetNext();	
			});
		}
		else if ( 2 == m_TextCount )
		{
			if ( string.Empty != m_TextList.m_Voice2 )
			{
				SoundManager.Instance.PlayVoice( m_TextList.m_Voice2 );
			}
			
			PriEmtoion ((int) m_TextList.m_EmotionPri2 );
			JiiEmtoion ((int) m_TextList.m_EmotionJii2 );
			RuruEmtoion ((int) m_TextList.m_EmotionRuru2 );
			m_SerifFrame.PutSerif( m_TextList.m_Name2, m_TextList.m_Word2, 
			() => {
				SetNext();	
			});
		}
		else if ( 3 == m_TextCount )
		{
			if ( string.Empty != m_TextList.m_Voice3 )
			{
				SoundManager.Instance.PlayVoice( m_TextList.m_Voice3 );
			}
			
			PriEmtoion ((int) m_TextList.m_EmotionPri3 );
			JiiEmtoion ((int) m_TextList.m_EmotionJii3 );
			RuruEmtoion ((int) m_TextList.m_EmotionRuru3 );
			m_SerifFrame.PutSerif( m_TextList.m_Name3, m_TextList.m_Word3, 
			() => {
				SetNext();	
			});
		}
		else if ( 4 == m_TextCount )
		{
			if ( string.Empty != m_TextList.m_Voice4 )
			{
				SoundManager.Instance.PlayVoice( m_TextList.m_Voice4 );
			}
			
			PriEmtoion ((int) m_TextList.m_EmotionPri4 );
			JiiEmtoion ((int) m_TextList.m_EmotionJii4 );
			RuruEmtoion ((int) m_TextList.m_EmotionRuru4 );
			m_SerifFrame.PutSerif( m_TextList.m_Name4, m_TextList.m_Word4,
			() => {
				SetNext();	
			});
			
		}
		else if ( 5 == m_TextCount )
		{
			if ( string.Empty != m_TextList.m_Voice5 )
			{
				SoundManager.Instance.PlayVoice( m_TextList.m_Voice5 );
			}
			
			PriEmtoion ((int) m_TextList.m_EmotionPri5 );
			JiiEmtoion ((int) m_TextList.m_EmotionJii5 );
			RuruEmtoion ((int) m_TextList.m_EmotionRuru5 );
			m_SerifFrame.PutSerif( m_TextList.m_Name5, m_TextList.m_Word5,
			() => {
				SetNext();	
			});			
		}
		else if ( 6 == m_TextCount )
		{
			if ( string.Empty != m_TextList.m_Voice6 )
			{
				SoundManager.Instance.PlayVoice( m_TextList.m_Voice6 );
			}
			
			PriEmtoion ((int) m_TextList.m_EmotionPri6 );
			JiiEmtoion ((int) m_TextList.m_EmotionJii6 );
			RuruEmtoion ((int) m_TextList.m_EmotionRuru6 );
			m_SerifFrame.PutSerif( m_TextList.m_Name6, m_TextList.m_Word6,
			() => {
				SetNext();	
			});
			
		}
		else if ( 7 == m_TextCount )
		{
			if ( string.Empty != m_TextList.m_Voice7 )
			{
				SoundManager.Instance.PlayVoice( m_TextList.m_Voice7 );
			}
			
			PriEmtoion ((int) m_TextList.m_EmotionPri7 );
			JiiEmtoion ((int) m_TextList.m_EmotionJii7 );
			RuruEmtoion ((int) m_TextList.m_EmotionRuru7 );
			m_SerifFrame.PutSerif( m_TextList.m_Name7, m_TextList.m_Word7,
			() => {
				SetNext();	
			});
			
		}
		else if ( 8 == m_TextCount )
		{
			if ( string.Empty != m_TextList.m_Voice8 )
			{
				SoundManager.Instance.PlayVoice( m_TextList.m_Voice8 );
			}
			
			PriEmtoion ((int) m_TextList.m_EmotionPri8 );
			JiiEmtoion ((int) m_TextList.m_EmotionJii8 );
			RuruEmtoion ((int) m_TextList.m_EmotionRuru8 );
			m_SerifFrame.PutSerif( m_TextList.m_Name8, m_TextList.m_Word8,
			() => {
				SetNext();	
			});
			
		}
		else if ( 9 == m_TextCount )
		{
			if ( string.Empty != m_TextList.m_Voice9 )
			{
				SoundManager.Instance.PlayVoice( m_TextList.m_Voice9 );
			}
			
			PriEmtoion ((int) m_TextList.m_EmotionPri9 );
			JiiEmtoion ((int) m_TextList.m_EmotionJii9 );
			RuruEmtoion ((int) m_TextList.m_EmotionRuru9 );
			m_SerifFrame.PutSerif( m_TextList.m_Name9, m_TextList.m_Word9,
			() => {
				SetNext();	
			});			
		}
		else if ( 10 == m_TextCount )
		{
			if ( string.Empty != m_TextList.m_Voice10 )
			{
				SoundManager.Instance.PlayVoice( m_TextList.m_Voice10 );
			}
			
			PriEmtoion ((int) m_TextList.m_EmotionPri10 );
			JiiEmtoion ((int) m_TextList.m_EmotionJii10 );
			RuruEmtoion ((int) m_TextList.m_EmotionRuru10 );
			m_SerifFrame.PutSerif( m_TextList.m_Name10, m_TextList.m_Word10,
			() => {
				SetNext();	
			});			
		}
	}
	
	// プリンセス感情
	private void PriEmtoion ( int no )
	{
		// Removes this speaker's previous icon first, so at most one icon stays live per speaker
		// even when the new entry is null.
		Destroy ( m_PriEmotion );
		// Entries that StartTextMotion did not load, including 0, stay null and leave the speaker
		// without an icon.
		if ( null == m_EmotionPrefab [ no ] )
		{
			return;
		}
				
		// The prefab was stored inactive, so the clone starts inactive and is switched on only
		// after it has been placed.
		m_PriEmotion = Instantiate ( m_EmotionPrefab [ no ] ) as GameObject;
		// Each speaker looks up its own child named "Emotion" by name, so renaming that child
		// breaks the parenting.
		m_PriEmotion.transform.parent = m_PrincessObj.transform.FindChild ( "Emotion" );
		m_PriEmotion.SetActive ( true );
		m_PriEmotion.transform.localPosition   = Vector3.zero;
		m_PriEmotion.transform.localScale = Vector3.one;
	}
		
	// ジー感情
	private void JiiEmtoion ( int no )
	{
		// Same steps as PriEmtoion, attached to Jii's "Emotion" child.
		Destroy ( m_JiiEmotion );
		if ( null == m_EmotionPrefab [ no ] )
		{
			return;
		}
						
		m_JiiEmotion = Instantiate ( m_EmotionPrefab [ no ] ) as GameObject;
		m_JiiEmotion.transform.parent = m_JiiObj.transform.FindChild ( "Emotion" );
		m_JiiEmotion.SetActive ( true );
		m_JiiEmotion.transform.localPosition   = Vector3.zero;
		m_JiiEmotion.transform.localScale = Vector3.one;
	}	
		
	// ルル感情
	private void RuruEmtoion( int no )
	{
		// Same steps as PriEmtoion, attached to Ruru's "Emotion" child.
		Destroy ( m_RuruEmotion );
		if ( null == m_EmotionPrefab [ no ] )
		{
			return;
		}
						
		m_RuruEmotion = Instantiate ( m_EmotionPrefab [ no ] ) as GameObject;
		m_RuruEmotion.transform.parent = m_RuruObj.transform.FindChild ( "Emotion" );
		m_RuruEmotion.SetActive ( true );
		m_RuruEmotion.transform.localPosition   = Vector3.zero;
		m_RuruEmotion.transform.localScale = Vector3.one;
	}
		
	// テキスト開始
	private void StartTextMotion()
	{
		// 各種モーション
		m_TextCount = 1;
		m_NextText = true;
		RuruMotion_Standby ();
		JiiMotion_Standby ();
		// The unit motion methods return early for empty slots, so a party with missing members is
		// handled here.
		CharacterUnit1Motion_Standby ();
		CharacterUnit2Motion_Standby ();
		CharacterUnit3Motion_Standby ();
		CharacterUnit4Motion_Standby ();
		
		// The timeline is started before the princess pose and text set are chosen, since
		// GetStateNumber is read after this call.
		MotionStart();
		// テキスト情報入れ替え
		switch  ( GetStateNumber() )
		{
		// State 1 picks set 000, 2 picks 001 and 3 picks 002; any other state leaves m_TextList as
		// it was.
		case 1:	
			Pri000Motion_Standby();
			m_TextList = m_Pri000TextList;
			break;
			
		case 2:
			Pri001Motion_Standby();
			m_TextList = m_Pri001TextList;
			break;
			
		case 3:
			Pri002Motion_Standby();
			m_TextList = m_Pri002TextList;
			break;
		}
		
		// エモーションの登録
		bool [] RegistEmotion = new bool[14];
		// Each emotion value must be below 14 or this indexing fails.
		RegistEmotion [ (int)m_TextList.m_EmotionPri1  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionPri2  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionPri3  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionPri4  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionPri5  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionPri6  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionPri7  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionPri8  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionPri9  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionPri10 ] = true;
		
		RegistEmotion [ (int)m_TextList.m_EmotionJii1  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionJii2  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionJii3  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionJii4  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionJii5  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionJii6  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionJii7  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionJii8  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionJii9  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionJii10 ] = true;
		
		RegistEmotion [ (int)m_TextList.m_EmotionRuru1  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionRuru2  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionRuru3  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionRuru4  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionRuru5  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionRuru6  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionRuru7  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionRuru8  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionRuru9  ] = true;
		RegistEmotion [ (int)m_TextList.m_EmotionRuru10 ] = true;
		
		// エモーションのロード
		m_EmotionPrefab = new GameObject[14];
		// Starts at 1, so value 0 is never loaded and always stays null.
		for ( int i = 1; i < RegistEmotion.Length; i++)
		{
			if ( RegistEmotion [ i ] == false )
			{
				continue;
			}
			
			// The value is padded to three digits, e.g. 5 loads "ef_emotion_SD_005".
			m_EmotionPrefab [ i ] = Resources.Load ( "Common/Princess/emotion_sd/ef_emotion_SD_" + i.ToString ( "D3" ) ) as GameObject;
			// Deactivates the loaded prefab so its clones start inactive until the emotion methods
			// place them.
			m_EmotionPrefab [ i ].SetActive ( false );
		}
	}

	// ネクスト取得
	private void NextTextMotion()
	{
		// If the current line is not yet finished, the timeline pauses here and m_StopFlag asks
		// SetNext to resume it later.
		if ( m_NextText == false )
		{
			Pause ();
			m_StopFlag = true;
		}

		// テキストカウント
		m_TextCount ++;
	}

	// テキスト終了
	private void EndTextMotion()
	{
		// Cuts off any voice still playing before the timeline is told to finish; this is also the
		// speech frame's skip target.
		SoundManager.Instance.StopVoice();
		MotionEnd();
	}

	//-----------------------------
	// プリンセスモーション再生
	//-----------------------------
	private void Pri000Motion_Standby(){
		// All three princess sets play the same Live2D motion indices, 1 to 7 with no loop, and
		// differ only in name; m_Princess must already be set by LoadData.
		m_Princess.PlayMotion( 1, false );
	}
		
	private void Pri000Motion_Fun(){
		m_Princess.PlayMotion( 2, false );
	}
		
	private void Pri000Motion_Angry(){
		m_Princess.PlayMotion( 3, false );
	}
	
	private void Pri000Motion_Sad(){
		m_Princess.PlayMotion( 4, false );
	}
		
	private void Pri000Motion_Surprise(){
		m_Princess.PlayMotion( 5, false );
	}
		
	private void Pri000Motion_Walk(){
		m_Princess.PlayMotion( 6, false );
	}
		
	private void Pri000Motion_NoblePoze(){
		m_Princess.PlayMotion( 7, false );
	}

	private void Pri001Motion_Standby(){
		m_Princess.PlayMotion( 1, false );
	}
		
	private void Pri001Motion_Fun(){
		m_Princess.PlayMotion( 2, false );
	}
		
	private void Pri001Motion_Angry(){
		m_Princess.PlayMotion( 3, false );
	}
	
	private void Pri001Motion_Sad(){
		m_Princess.PlayMotion( 4, false );
	}
		
	private void Pri001Motion_Surprise(){
		m_Princess.PlayMotion( 5, false );
	}
		
	private void Pri001Motion_Walk(){
		m_Princess.PlayMotion( 6, false );
	}
		
	private void Pri001Motion_NoblePoze(){
		m_Princess.PlayMotion( 7, false );
	}
	private void Pri002Motion_Standby(){
		m_Princess.PlayMotion( 1, false );
	}
		
	private void Pri002Motion_Fun(){
		m_Princess.PlayMotion( 2, false );
	}
		
	private void Pri002Motion_Angry(){
		m_Princess.PlayMotion( 3, false );
	}
	
	private void Pri002Motion_Sad(){
		m_Princess.PlayMotion( 4, false );
	}
		
	private void Pri002Motion_Surprise(){
		m_Princess.PlayMotion( 5, false );
	}
		
	private void Pri002Motion_Walk(){
		m_Princess.PlayMotion( 6, false );
	}
		
	private void Pri002Motion_NoblePoze(){
		m_Princess.PlayMotion( 7, false );
	}
		
	//-----------------------------
	// ルルモーション再生
	//-----------------------------
	private void RuruMotion_Standby()
	{
		// Ruru motions are indices 0 to 6 on the UICharacterMotion found in Start.
		m_Ruru.SubCharacterMotionPaly(0);
	}
	
	private void RuruMotion_Walk()
	{
		m_Ruru.SubCharacterMotionPaly(1);
	}
	
	private void RuruMotion_Down()
	{
		m_Ruru.SubCharacterMotionPaly(2);
	}
	
	private void RuruMotion_Sleep()
	{
		m_Ruru.SubCharacterMotionPaly(3);
	}
	
	private void RuruMotion_Fun()
	{
		m_Ruru.SubCharacterMotionPaly(4);
	}
	
	private void RuruMotion_Angry()
	{
		m_Ruru.SubCharacterMotionPaly(5);
	}
	
	private void RuruMotion_Sad()
	{
		m_Ruru.SubCharacterMotionPaly(6);
	}
		
	//-----------------------------
	// ジーモーション再生
	//-----------------------------
	private void JiiMotion_Standby()
	{
		// Jii motions are indices 0 to 9 on its UICharacterMotion.
		m_Jii.SubCharacterMotionPaly(0);
	}
	
	private void JiiMotion_Walk()
	{
		m_Jii.SubCharacterMotionPaly(1);
	}
	
	private void JiiMotion_Down()
	{
		m_Jii.SubCharacterMotionPaly(2);
	}
	
	private void JiiMotion_Sleep()
	{
		m_Jii.SubCharacterMotionPaly(3);
	}
	
	private void JiiMotion_Fun()
	{
		m_Jii.SubCharacterMotionPaly(4);
	}
	
	private void JiiMotion_Angry()
	{
		m_Jii.SubCharacterMotionPaly(5);
	}
	
	private void JiiMotion_Sad()
	{
		m_Jii.SubCharacterMotionPaly(6);
	}
	
	private void JiiMotion_Doya()
	{
		m_Jii.SubCharacterMotionPaly(7);
	}
	
	private void JiiMotion_Pull()
	{
		m_Jii.SubCharacterMotionPaly(8);
	}
	
	private void JiiMotion_Bow()
	{
		m_Jii.SubCharacterMotionPaly(9);
	}

	//-----------------------------
	// キャラクター１モーション再生
	//-----------------------------
	public void CharacterUnit1Motion_Standby()
	{
		// The null check reads m_CharacterUnit[0], but the motion plays on whatever UnitMotion
		// lies under slot 1. It matches that unit only after LOAD has parented it there.
		if ( null == m_CharacterUnit [ 0 ] )
		{
			return;
		}
			
		// The UnitMotion is looked up under the slot on every call, not cached.
		m_Character1.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.STAND_LOOP );
	}	
	
	public void CharacterUnit1Motion_Walk()
	{
		if ( null == m_CharacterUnit [ 0 ] )
		{
			return;
		}
			
		m_Character1.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.WALK_LOOP );
	}	
	
	public void CharacterUnit1Motion_Run()
	{
		if ( null == m_CharacterUnit [ 0 ] )
		{
			return;
		}
			
		m_Character1.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.RUN_LOOP );
	}	
	
	public void CharacterUnit1Motion_Style()
	{
		if ( null == m_CharacterUnit [ 0 ] )
		{
			return;
		}
			
		m_Character1.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.STYLE_POSE );
	}	
	
	public void CharacterUnit1Motion_Blown()
	{
		if ( null == m_CharacterUnit [ 0 ] )
		{
			return;
		}
			
		m_Character1.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.BLOWN ); 
	}	
	
	public void CharacterUnit1Motion_Attack()
	{
		if ( null == m_CharacterUnit [ 0 ] )
		{
			return;
		}
			
		m_Character1.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.ATTACK );
	}

	
	public void CharacterUnit1Motion_Gard()
	{
		if ( null == m_CharacterUnit [ 0 ] )
		{
			return;
		}
			
		m_Character1.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.GRAD );
	}	
	
	public void CharacterUnit1Motion_AttackStandby()
	{
		if ( null == m_CharacterUnit [ 0 ] )
		{
			return;
		}
			
		m_Character1.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.ATTACK_STANDBY );
	}	
	
	public void CharacterUnit1Motion_Victory()
	{
		if ( null == m_CharacterUnit [ 0 ] )
		{
			return;
		}
			
		m_Character1.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.VICTORY );
	}	
	
	public void CharacterUnit1Motion_Find()
	{
		if ( null == m_CharacterUnit [ 0 ] )
		{
			return;
		}
			
		m_Character1.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.FIND );
	}	
	
	public void CharacterUnit1Motion_Hit()
	{
		if ( null == m_CharacterUnit [ 0 ] )
		{
			return;
		}
			
		m_Character1.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.HIT );
	}	

	//-----------------------------
	// キャラクター２モーション再生
	//-----------------------------
	public void CharacterUnit2Motion_Standby()
	{
		// Same pattern for index 1 and slot 2.
		if ( null == m_CharacterUnit [ 1 ] )
		{
			return;
		}
			
		m_Character2.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.STAND_LOOP );
	}	
	
	public void CharacterUnit2Motion_Walk()
	{
		if ( null == m_CharacterUnit [ 1 ] )
		{
			return;
		}
			
		m_Character2.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.WALK_LOOP );
	}	
	
	public void CharacterUnit2Motion_Run()
	{
		if ( null == m_CharacterUnit [ 1 ] )
		{
			return;
		}
			
		m_Character2.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.RUN_LOOP );
	}	
	
	public void CharacterUnit2Motion_Style()
	{
		if ( null == m_CharacterUnit [ 1 ] )
		{
			return;
		}
			
		m_Character2.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.STYLE_POSE );
	}	
	
	public void CharacterUnit2Motion_Blown()
	{
		if ( null == m_CharacterUnit [ 1 ] )
		{
			return;
		}
			
		m_Character2.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.BLOWN ); 
	}	
	
	public void CharacterUnit2Motion_Attack()
	{
		if ( null == m_CharacterUnit [ 1 ] )
		{
			return;
		}
			
		m_Character2.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.ATTACK );
	}

	
	public void CharacterUnit2Motion_Gard()
	{
		if ( null == m_CharacterUnit [ 1 ] )
		{
			return;
		}
			
		m_Character2.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.GRAD );
	}	
	
	public void CharacterUnit2Motion_AttackStandby()
	{
		if ( null == m_CharacterUnit [ 1 ] )
		{
			return;
		}
			
		m_Character2.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.ATTACK_STANDBY );
	}	
	
	public void CharacterUnit2Motion_Victory()
	{
		if ( null == m_CharacterUnit [ 1 ] )
		{
			return;
		}
			
		m_Character2.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.VICTORY );
	}	
	
	public void CharacterUnit2Motion_Find()
	{
		if ( null == m_CharacterUnit [ 1 ] )
		{
			return;
		}
			
		m_Character2.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.FIND );
	}	

	public void CharacterUnit2Motion_Hit()
	{
		if ( null == m_CharacterUnit [ 1 ] )
		{
			return;
		}
			
		m_Character2.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.HIT );
	}

	//-----------------------------
	// キャラクター３モーション再生
	//-----------------------------
	public void CharacterUnit3Motion_Standby()
	{
		// Same pattern for index 2 and slot 3.
		if ( null == m_CharacterUnit [ 2 ] )
		{
			return;
		}
			
		m_Character3.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.STAND_LOOP );
	}	
	
	public void CharacterUnit3Motion_Walk()
	{
		if ( null == m_CharacterUnit [ 2 ] )
		{
			return;
		}
			
		m_Character3.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.WALK_LOOP );
	}	
	
	public void CharacterUnit3Motion_Run()
	{
		if ( null == m_CharacterUnit [ 2 ] )
		{
			return;
		}
			
		m_Character3.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.RUN_LOOP );
	}	
	
	public void CharacterUnit3Motion_Style()
	{
		if ( null == m_CharacterUnit [ 2 ] )
		{
			return;
		}
			
		m_Character3.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.STYLE_POSE );
	}	
	
	public void CharacterUnit3Motion_Blown()
	{
		if ( null == m_CharacterUnit [ 2 ] )
		{
			return;
		}
			
		m_Character3.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.BLOWN ); 
	}	
	
	public void CharacterUnit3Motion_Attack()
	{
		if ( null == m_CharacterUnit [ 2 ] )
		{
			return;
		}
			
		m_Character3.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.ATTACK );
	}

	
	public void CharacterUnit3Motion_Gard()
	{
		if ( null == m_CharacterUnit [ 2 ] )
		{
			return;
		}
			
		m_Character3.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.GRAD );
	}	
	
	public void CharacterUnit3Motion_AttackStandby()
	{
		if ( null == m_CharacterUnit [ 2 ] )
		{
			return;
		}
			
		m_Character3.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.ATTACK_STANDBY );
	}	
	
	public void CharacterUnit3Motion_Victory()
	{
		if ( null == m_CharacterUnit [ 2 ] )
		{
			return;
		}
			
		m_Character3.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.VICTORY );
	}	
	
	public void CharacterUnit3Motion_Find()
	{
		if ( null == m_CharacterUnit [ 2 ] )
		{
			return;
		}
			
		m_Character3.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.FIND );
	}	

	public void CharacterUnit3Motion_Hit()
	{
		if ( null == m_CharacterUnit [ 2 ] )
		{
			return;
		}
			
		m_Character3.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.HIT );
	}

	//-----------------------------
	// ヘルパーキャラクターモーション再生
	//-----------------------------
	public void CharacterUnit4Motion_Standby()
	{
		// Same pattern for the helper at index 3 and slot 4.
		if ( null == m_CharacterUnit [ 3 ] )
		{
			return;
		}
			
		m_Character4.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.STAND_LOOP );
	}	
	
	public void CharacterUnit4Motion_Walk()
	{
		if ( null == m_CharacterUnit [ 3 ] )
		{
			return;
		}
			
		m_Character4.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.WALK_LOOP );
	}	
	
	public void CharacterUnit4Motion_Run()
	{
		if ( null == m_CharacterUnit [ 3 ] )
		{
			return;
		}
			
		m_Character4.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.RUN_LOOP );
	}	
	
	public void CharacterUnit4Motion_Style()
	{
		if ( null == m_CharacterUnit [ 3 ] )
		{
			return;
		}
			
		m_Character4.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.STYLE_POSE );
	}	
	
	public void CharacterUnit4Motion_Blown()
	{
		if ( null == m_CharacterUnit [ 3 ] )
		{
			return;
		}
			
		m_Character4.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.BLOWN ); 
	}	
	
	public void CharacterUnit4Motion_Attack()
	{
		if ( null == m_CharacterUnit [ 3 ] )
		{
			return;
		}
			
		m_Character4.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.ATTACK );
	}

	
	public void CharacterUnit4Motion_Gard()
	{
		if ( null == m_CharacterUnit [ 3 ] )
		{
			return;
		}
			
		m_Character4.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.GRAD );
	}	
	
	public void CharacterUnit4Motion_AttackStandby()
	{
		if ( null == m_CharacterUnit [ 3 ] )
		{
			return;
		}
			
		m_Character4.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.ATTACK_STANDBY );
	}	
	
	public void CharacterUnit4Motion_Victory()
	{
		if ( null == m_CharacterUnit [ 3 ] )
		{
			return;
		}
			
		m_Character4.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.VICTORY );
	}	
	
	public void CharacterUnit4Motion_Find()
	{
		if ( null == m_CharacterUnit [ 3 ] )
		{
			return;
		}
			
		m_Character4.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.FIND );
	}	

	public void CharacterUnit4Motion_Hit()
	{
		if ( null == m_CharacterUnit [ 3 ] )
		{
			return;
		}
			
		m_Character4.GetComponentInChildren<UnitMotion>().SendMotionPlay( (int)UnitMotionManager.MotionName.HIT );
	}
}
