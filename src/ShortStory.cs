/*
 * Plays a short scripted scene in which a Live2D princess, Ruru, Jii and up to four party
 * characters act out up to ten lines of dialogue after a fade. Start builds the dialogue frame,
 * Ruru, Jii and a background. A caller then passes the units and BGM to StartShortShory, which
 * rebuilds the character slots and starts the LoadData coroutine. When LoadData sets m_SetEnd,
 * Update runs a fade, starts the princess motion and switches to PLAY, where TextUpdate shows a
 * line each time m_NextText is raised. The text-motion methods share m_TextCount, m_NextText and
 * m_StopFlag with the dialogue-finished callback, so the motion pauses until the current line is
 * done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ショート ストーリー.
/// </summary>
public class ShortStory : Motion {
    /// <summary>
    /// シーケンス.
    /// </summary>
    private enum SEQUENCE {
        /// <summary>
        /// INIT waits for loading to finish. NONE is the idle state held while the fade runs. PLAY
        /// drives TextUpdate every frame. Update ignores END.
        /// </summary>
        NONE = 0,
        INIT,           //初期化
        PLAY,           //再生
        END,            //終了
    }

    /// <summary>
    /// Anchor for the princess; its child named "Emotion" becomes the parent of princess emotion
    /// effects.
    /// </summary>
    [SerializeField]
    private GameObject m_PrincessObj;
    /// <summary>
    /// Holds the L2DPrincessSDController that LoadData polls until its Live2DModel exists.
    /// </summary>
    [SerializeField]
    private GameObject m_PriSdObj;
    /// <summary>
    /// Ruru's SD prefab is instantiated under this object, and Ruru's emotion effects go under its
    /// "Emotion" child.
    /// </summary>
    [SerializeField]
    private GameObject m_RuruObj;
    /// <summary>
    /// Jii's SD prefab is instantiated under this object, and Jii's emotion effects go under its
    /// "Emotion" child.
    /// </summary>
    [SerializeField]
    private GameObject m_JiiObj;
    //プレイヤー3人とヘルパー
    [SerializeField]
    private ShortStorySDUnit m_Character1;
    /// <summary>
    /// Slots 1 to 3 take unit[0] to unit[2] in StartShortShory, and slot 4 takes the helper. A slot
    /// with no unit has its component destroyed, and the CharacterUnit*Motion methods then skip it.
    /// </summary>
    [SerializeField]
    private ShortStorySDUnit m_Character2;
    [SerializeField]
    private ShortStorySDUnit m_Character3;
    [SerializeField]
    private ShortStorySDUnit m_Character4;

    //プリティのテキストリスト
    [SerializeField]
    private ShortStoryText m_Pri000TextList;
    /// <summary>
    /// StartTextMotion picks one of the three lists by state number: 1, 2 or 3.
    /// </summary>
    [SerializeField]
    private ShortStoryText m_Pri001TextList;
    [SerializeField]
    private ShortStoryText m_Pri002TextList;
    //シリーフレーム
    [SerializeField]
    private GameObject m_Serifwindow;


    /// <summary>
    /// Set by LoadData once the SD controller has built its model; every PriXXXMotion method plays
    /// through it.
    /// </summary>
    private Live2DModel m_Princess;     //プリンセス
    private UICharacterMotion m_Ruru;   //ルル
    private UICharacterMotion m_Jii;    //ジー

    /// <summary>
    /// Created in Start from a Resources prefab. Lines are shown through PutSerif, and
    /// EndTextMotion is registered as its skip handler.
    /// </summary>
    private SerifFrame m_SerifFrame;    //セリフフレーム
    /// <summary>
    /// The list chosen in StartTextMotion; TextUpdate reads slot m_TextCount from it.
    /// </summary>
    private ShortStoryText m_TextList;

    /// <summary>
    /// The emotion effect currently shown for each speaker; each is destroyed before the next one
    /// is spawned.
    /// </summary>
    private GameObject m_PriEmotion;
    private GameObject m_JiiEmotion;
    private GameObject m_RuruEmotion;
    /// <summary>
    /// Indexed by EmotionType value and sized 14. StartTextMotion fills only the entries the chosen
    /// text list uses, so unused entries and index 0 stay null.
    /// </summary>
    private GameObject[] m_EmotionPrefab;

    //必要な情報
    private int m_TextCount;
    /// <summary>
    /// m_NextText asks TextUpdate to show the line at m_TextCount. m_StopFlag records that
    /// NextTextMotion paused the motion because the current line was still running, so SetNext must
    /// resume it.
    /// </summary>
    private bool m_NextText;
    private bool m_StopFlag;
    private bool m_SetEnd;

    /// <summary>
    /// Starts at its default NONE, so Update does nothing until Start sets INIT.
    /// </summary>
    private SEQUENCE m_Sequence; //シーケンス

    /// <summary>
    /// Read from the user data in LoadData; the fade callback passes one more than this to
    /// MotionPlay (for example, 2 becomes 3).
    /// </summary>
    private int m_Pri_No;

    // フラグ確認用.
    public bool SetEnd { get { return m_SetEnd; } set { m_SetEnd = value; } }

    /// <summary>
    /// 次のシーンへ移行
    /// </summary>
    private void NEXT_SCENE() {
        // Advances one enum step and stays at END once reached.
        if ( m_Sequence == SEQUENCE.END ) {
            return;
        }

        m_Sequence = m_Sequence + 1;
    }

    /// <summary>
    /// 起動時
    /// </summary>
    protected override void Awake() {
        // Replaces the base Awake and only creates the touch effect.
        TouchEffect.Create();
    }

    /// <summary>
    /// スタート
    /// </summary>
    void Start () {
        // Base motion setup runs before any child object is built.
        MotionSetUp();
        m_SetEnd = false;
        //キャラクターの生成
        {   //シリーフレーム
			Object obj = Resources.Load("UI/Common/SerifFrame/SerifFrame");
			GameObject obj_gameobject = GameObject.Instantiate(obj) as GameObject;
            // Placed under the dialogue window, 262 units below its centre. Its UIStretch is tied
            // to the window's own camera so it stretches against that view.
            obj_gameobject.transform.parent = m_Serifwindow.transform;
            obj_gameobject.transform.localPosition = new Vector3(0.0f, -262.0f, 0.0f);
			obj_gameobject.transform.localScale    = Vector3.one;
			m_SerifFrame = obj_gameobject.GetComponent<SerifFrame>();
			m_SerifFrame.GetComponentInChildren<UIStretch>().uiCamera = m_Serifwindow.GetComponentInChildren<Camera>();
        }
        {   //ルル
            Object obj = Resources.Load("UI/Common/SDUnit/Ruru");
			GameObject obj_gameobject = GameObject.Instantiate(obj) as GameObject;
            obj_gameobject.transform.parent = m_RuruObj.transform;
            obj_gameobject.transform.localPosition = Vector3.zero;
			obj_gameobject.transform.localScale    = Vector3.one;
            m_Ruru = obj_gameobject.GetComponentInChildren<UICharacterMotion>();
        }
        {   //ジー
            Object obj = Resources.Load("UI/Common/SDUnit/Jii");
			GameObject obj_gameobject = GameObject.Instantiate(obj) as GameObject;
            obj_gameobject.transform.parent = m_JiiObj.transform;
            obj_gameobject.transform.localPosition = Vector3.zero;
			obj_gameobject.transform.localScale    = Vector3.one;
            m_Jii = obj_gameobject.GetComponentInChildren<UICharacterMotion>();
        }
        {   //背景
            Object obj = Resources.Load("UI/Common/BG/BGparts");
			GameObject obj_gameobject = GameObject.Instantiate(obj) as GameObject;
            // The background is parented to this object rather than to a character anchor.
            obj_gameobject.transform.parent = gameObject.transform;
            obj_gameobject.transform.localPosition = Vector3.zero;
			obj_gameobject.transform.localScale    = Vector3.one;
        }



        // Setting INIT only arms Update; nothing plays until StartShortShory's loading raises
        // m_SetEnd.
        m_Sequence = SEQUENCE.INIT;
        
    }
	
	/// <summary>
	/// 更新.
	/// </summary>
	void Update () {
        // In INIT, a raised m_SetEnd starts the fade and switches at once to NONE, so the fade is
        // started only once. The fade's callback later sets PLAY.
        switch ( m_Sequence ) {
        case SEQUENCE.INIT:
            if (m_SetEnd) {
                // フェードアウト
                Fade.StartAlphaFade(Color.black, 1, 1.0f, 0.0f, () => {

                    // The princess number is offset by one before it goes to MotionPlay. The skip
                    // handler is registered before PLAY so a skip can end the motion from the
                    // first line on.
                    MotionPlay(m_Pri_No+1);
                    m_SerifFrame.SetSkipFunc(EndTextMotion);
                    m_Sequence = SEQUENCE.PLAY;
                });

                m_Sequence = SEQUENCE.NONE;
            }
        break;
        case SEQUENCE.PLAY:
            TextUpdate();
        break;
        }
	}


    /// <summary>
    /// ショート ストーリー開始.
    /// </summary>
    /// <param name='unit'>Unit.</param>
    /// <param name='helper'>Helper.</param>
    /// <param name='bgm'>Bgm.</param>
    public void StartShortShory(Unit[] unit,Unit helper,string bgm){
        //残っていたら邪魔なので削除
        {   //キャラ
            // Destroy is deferred to the end of the frame, so these old characters still exist
            // while the new ones are created below.
            UICharacterMain uc = m_Character1.GetComponentInChildren<UICharacterMain>();
            if ( null != uc ) {
                Destroy(uc.gameObject);
            }
            uc = m_Character2.GetComponentInChildren<UICharacterMain>();
            if ( null != uc ) {
                Destroy(uc.gameObject);
            }
            uc = m_Character3.GetComponentInChildren<UICharacterMain>();
            if ( null != uc ) {
                Destroy(uc.gameObject);
            }
            uc = m_Character4.GetComponentInChildren<UICharacterMain>();
            if ( null != uc ) {
                Destroy(uc.gameObject);
            }
        }
        
        {   //キャラ作成系
            // unit must have at least three entries. An empty entry destroys the slot's
            // ShortStorySDUnit component, and after that the component compares equal to null in
            // the CharacterUnit*Motion checks.
            if ( unit[0] != null ) {
                m_Character1.CreateInstance(unit[0]);
            } else {
                Destroy(m_Character1);
            }
            if ( unit[1] != null ) {
                m_Character2.CreateInstance(unit[1]);
            } else {
                Destroy(m_Character2);
            }
            if ( unit[2] != null ) {
                m_Character3.CreateInstance(unit[2]);
            } else {
                Destroy(m_Character3);
            }
            if ( helper != null ) {
                m_Character4.CreateInstance(helper);
            } else {
                Destroy(m_Character4);
            }
        }
        // Loading runs as a coroutine, so this method returns before m_SetEnd is raised.
        StartCoroutine(LoadData());

        // BGM再生
        SoundManager.Instance.PlayBGM(bgm, true);
    }

    /// <summary>
    /// Waits through three stages in order: the princess model, the user's princess data, and the
    /// connecting panel. Only then does it raise m_SetEnd, which Update in INIT is polling.
    /// </summary>
    private IEnumerator LoadData() {
        while ( m_PriSdObj.GetComponent<L2DPrincessSDController>().Live2DModel == null ) {
            yield return null;
        }

        m_Princess = m_PriSdObj.GetComponent<L2DPrincessSDController>().Live2DModel;

        // プリンセス取得完了まで待つ
        while ( DataManager.Instance.User.Princess == null ) {
            // m_Pri_No is read only once this data exists.
            yield return null;
        }

        m_Pri_No = DataManager.Instance.User.Princess.GetPrincessNumber();

        // 接続オブジェクトが削除されるまで待つ
        while ( ConnectingPanel.GetConnectObjectEnd() ) {
            // Loops for as long as GetConnectObjectEnd returns true.
            yield return null;
        }
        m_SetEnd = true;
    }

    //セットアップが終わっているかを監視
    public bool GetSetEnd() {
        // Reports true only after the fade callback has reached PLAY. SetEnd, in contrast, turns
        // true as soon as loading finishes.
        if (m_Sequence == SEQUENCE.PLAY ) {
            return true;
        } else {
            return false;
        }
    }

    //終了
    public void EndShoortStory() {
        // Stops the BGM and destroys this whole object, including the characters, frame and
        // background made in Start.
        SoundManager.Instance.StopBGM();
        Destroy(gameObject);
    }

    //----------------------------------------------------------------
    /* テキスト 関連処理  */


    //セリフ処理切り替え（実質ストップ用関数でもある）
    private void SetNext() {
        // Runs when a dialogue line finishes. It acts only if NextTextMotion paused the motion: it
        // resumes the motion and requests the next line, whose number NextTextMotion has already
        // advanced.
        if ( m_StopFlag ) {
            PauseRelese();
            m_StopFlag = false;
            m_NextText = true;
        }
    }
    
    //セリフ処理
    private void TextUpdate() {
        // Each call shows at most one line and clears the request.
        if (!m_NextText) {
            return;
        }
        // A count above 10 logs an error and returns without clearing m_NextText, so the error
        // repeats every frame while the count stays there.
        if ( ShortStoryText.WORD_TEXT_MAX < m_TextCount ) {
            Debug.LogError("テキスト登録オーバー");
            return;
        }
        // Cleared before PutSerif, so a later request can only come from SetNext or
        // StartTextMotion. A count of 0 clears the request without showing any line.
        m_NextText = false;
        if (1 == m_TextCount) {
            // An empty voice name skips playback. The three emotions are set before the text so
            // they appear with the line.
            if(string.Empty != m_TextList.m_Voice1) {
                SoundManager.Instance.PlayVoice(m_TextList.m_Voice1);
            }
            PriEmtoion((int)m_TextList.m_EmotionPri1);
            JiiEmtoion((int)m_TextList.m_EmotionJii1);
            RuruEmtoion((int)m_TextList.m_EmotionRuru1);
            m_SerifFrame.PutSerif(
                m_TextList.m_Name1,
                m_TextList.m_Word1,
                () => {
                SetNext();
            });
        } else if (2 == m_TextCount) {
            if(string.Empty != m_TextList.m_Voice2) {
                SoundManager.Instance.PlayVoice(m_TextList.m_Voice2);
            }
            PriEmtoion((int)m_TextList.m_EmotionPri2);
            JiiEmtoion((int)m_TextList.m_EmotionJii2);
            RuruEmtoion((int)m_TextList.m_EmotionRuru2);
            m_SerifFrame.PutSerif(
                m_TextList.m_Name2,
                m_TextList.m_Word2,
                () => {
                SetNext();
            });
        } else if (3 == m_TextCount) {
            if(string.Empty != m_TextList.m_Voice3) {
                SoundManager.Instance.PlayVoice(m_TextList.m_Voice3);
            }
            PriEmtoion((int)m_TextList.m_EmotionPri3);
            JiiEmtoion((int)m_TextList.m_EmotionJii3);
            RuruEmtoion((int)m_TextList.m_EmotionRuru3);
            m_SerifFrame.PutSerif(
                m_TextList.m_Name3,
                m_TextList.m_Word3,
                () => {
                SetNext();
            });
        } else if (4 == m_TextCount) {
            if(string.Empty != m_TextList.m_Voice4) {
                SoundManager.Instance.PlayVoice(m_TextList.m_Voice4);
            }
            PriEmtoion((int)m_TextList.m_EmotionPri4);
            JiiEmtoion((int)m_TextList.m_EmotionJii4);
            RuruEmtoion((int)m_TextList.m_EmotionRuru4);
            m_SerifFrame.PutSerif(
                m_TextList.m_Name4,
                m_TextList.m_Word4,
                () => {
                SetNext();
            });
        } else if (5 == m_TextCount) {
            if(string.Empty != m_TextList.m_Voice5) {
                SoundManager.Instance.PlayVoice(m_TextList.m_Voice5);
            }
            PriEmtoion((int)m_TextList.m_EmotionPri5);
            JiiEmtoion((int)m_TextList.m_EmotionJii5);
            RuruEmtoion((int)m_TextList.m_EmotionRuru5);
            m_SerifFrame.PutSerif(
                m_TextList.m_Name5,
                m_TextList.m_Word5,
                () => {
                SetNext();
            });
        } else if (6 == m_TextCount) {
            if(string.Empty != m_TextList.m_Voice6) {
                SoundManager.Instance.PlayVoice(m_TextList.m_Voice6);
            }
            PriEmtoion((int)m_TextList.m_EmotionPri6);
            JiiEmtoion((int)m_TextList.m_EmotionJii6);
            RuruEmtoion((int)m_TextList.m_EmotionRuru6);
            m_SerifFrame.PutSerif(
                m_TextList.m_Name6,
                m_TextList.m_Word6,
                () => {
                SetNext();
            });
        } else if (7 == m_TextCount) {
            if(string.Empty != m_TextList.m_Voice7) {
                SoundManager.Instance.PlayVoice(m_TextList.m_Voice7);
            }
            PriEmtoion((int)m_TextList.m_EmotionPri7);
            JiiEmtoion((int)m_TextList.m_EmotionJii7);
            RuruEmtoion((int)m_TextList.m_EmotionRuru7);
            m_SerifFrame.PutSerif(
                m_TextList.m_Name7,
                m_TextList.m_Word7,
                () => {
                SetNext();
            });
            
        } else if (8 == m_TextCount) {
            if(string.Empty != m_TextList.m_Voice8) {
                SoundManager.Instance.PlayVoice(m_TextList.m_Voice8);
            }
            PriEmtoion((int)m_TextList.m_EmotionPri8);
            JiiEmtoion((int)m_TextList.m_EmotionJii8);
            RuruEmtoion((int)m_TextList.m_EmotionRuru8);
            m_SerifFrame.PutSerif(
                m_TextList.m_Name8,
                m_TextList.m_Word8,
                () => {
                SetNext();
            });
            
        } else if (9 == m_TextCount) {
            if(string.Empty != m_TextList.m_Voice9) {
                SoundManager.Instance.PlayVoice(m_TextList.m_Voice9);
            }
            PriEmtoion((int)m_TextList.m_EmotionPri9);
            JiiEmtoion((int)m_TextList.m_EmotionJii9);
            RuruEmtoion((int)m_TextList.m_EmotionRuru9);
            m_SerifFrame.PutSerif(
                m_TextList.m_Name9,
                m_TextList.m_Word9,
                () => {
                SetNext();
            });
            
        } else if (10 == m_TextCount) {
            if(string.Empty != m_TextList.m_Voice10) {
                SoundManager.Instance.PlayVoice(m_TextList.m_Voice10);
            }
            PriEmtoion((int)m_TextList.m_EmotionPri10);
            JiiEmtoion((int)m_TextList.m_EmotionJii10);
            RuruEmtoion((int)m_TextList.m_EmotionRuru10);
            m_SerifFrame.PutSerif(
                m_TextList.m_Name10,
                m_TextList.m_Word10,
                () => {
                SetNext();
            });
            
        }
    }

    //プリティーのエモーション
    private void PriEmtoion(int no) {
        // Always removes the previous princess effect. A null prefab entry (for example, NONE,
        // which is 0) leaves the princess with no emotion.
        Destroy(m_PriEmotion);
        if ( null == m_EmotionPrefab[no] ) {
            return;
        }
        // The loaded prefab was deactivated in StartTextMotion, so the copy is switched on only
        // after it is parented under "Emotion".
        m_PriEmotion = Instantiate(m_EmotionPrefab[no]) as GameObject;
        m_PriEmotion.transform.parent = m_PrincessObj.transform.FindChild("Emotion");
        m_PriEmotion.SetActive(true);
        m_PriEmotion.transform.localPosition = Vector3.zero;
        m_PriEmotion.transform.localScale = Vector3.one;
    }
    //ジーのエモーション
    private void JiiEmtoion(int no) {
        // Same pattern as PriEmtoion, but under Jii's "Emotion" child.
        Destroy(m_JiiEmotion);
         if ( null == m_EmotionPrefab[no] ) {
            return;
        }
        m_JiiEmotion = Instantiate(m_EmotionPrefab[no]) as GameObject;
        m_JiiEmotion.transform.parent = m_JiiObj.transform.FindChild("Emotion");
        m_JiiEmotion.SetActive(true);
        m_JiiEmotion.transform.localPosition = Vector3.zero;
        m_JiiEmotion.transform.localScale = Vector3.one;
    }
    //ルールのエモーション
    private void RuruEmtoion(int no) {
        // Same pattern as PriEmtoion, but under Ruru's "Emotion" child.
        Destroy(m_RuruEmotion);
         if ( null == m_EmotionPrefab[no] ) {
            return;
        }
        m_RuruEmotion = Instantiate(m_EmotionPrefab[no]) as GameObject;
        m_RuruEmotion.transform.parent = m_RuruObj.transform.FindChild("Emotion");
        m_RuruEmotion.SetActive(true);
        m_RuruEmotion.transform.localPosition = Vector3.zero;
        m_RuruEmotion.transform.localScale = Vector3.one;
    }
    //----------------------------------------------------------------
    /* モーション系の一括管理  */

    //モーション初回の処理
    private void StartTextMotion() {
        //プリンセス以外のテキスト・エモーションリスト切り替え
        m_TextCount = 1;
        m_NextText = true;
        RuruMotion_Standby();
        JiiMotion_Standby();
        CharacterUnit1Motion_Standby();
        CharacterUnit2Motion_Standby();
        CharacterUnit3Motion_Standby();
        CharacterUnit4Motion_Standby();
        MotionStart();
        //プリンセスと処理とエモーションリソースの読み込み
        switch ( GetStateNumber() ) {
        // Only states 1 to 3 pick a text list. Any other value leaves m_TextList as it was, and
        // the emotion scan below reads that.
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

        //エモーションアイテムを保存する
        bool [] region = new bool[(int)ShortStoryText.EmotionType.MAX];
        // Marks every EmotionType used by any of the 30 emotion fields. For example, Fun (5) in
        // any slot sets region[5].
        region[(int)m_TextList.m_EmotionPri1] = true;
        region[(int)m_TextList.m_EmotionPri2] = true;
        region[(int)m_TextList.m_EmotionPri3] = true;
        region[(int)m_TextList.m_EmotionPri4] = true;
        region[(int)m_TextList.m_EmotionPri5] = true;
        region[(int)m_TextList.m_EmotionPri6] = true;
        region[(int)m_TextList.m_EmotionPri7] = true;
        region[(int)m_TextList.m_EmotionPri8] = true;
        region[(int)m_TextList.m_EmotionPri9] = true;
        region[(int)m_TextList.m_EmotionPri10] = true;
        region[(int)m_TextList.m_EmotionJii1] = true;
        region[(int)m_TextList.m_EmotionJii2] = true;
        region[(int)m_TextList.m_EmotionJii3] = true;
        region[(int)m_TextList.m_EmotionJii4] = true;
        region[(int)m_TextList.m_EmotionJii5] = true;
        region[(int)m_TextList.m_EmotionJii6] = true;
        region[(int)m_TextList.m_EmotionJii7] = true;
        region[(int)m_TextList.m_EmotionJii8] = true;
        region[(int)m_TextList.m_EmotionJii9] = true;
        region[(int)m_TextList.m_EmotionJii10] = true;
        region[(int)m_TextList.m_EmotionRuru1] = true;
        region[(int)m_TextList.m_EmotionRuru2] = true;
        region[(int)m_TextList.m_EmotionRuru3] = true;
        region[(int)m_TextList.m_EmotionRuru4] = true;
        region[(int)m_TextList.m_EmotionRuru5] = true;
        region[(int)m_TextList.m_EmotionRuru6] = true;
        region[(int)m_TextList.m_EmotionRuru7] = true;
        region[(int)m_TextList.m_EmotionRuru8] = true;
        region[(int)m_TextList.m_EmotionRuru9] = true;
        region[(int)m_TextList.m_EmotionRuru10] = true;
        //遊ぶ対象のエモーションだけ読み込み直す。
        m_EmotionPrefab = new GameObject[14];
        // Starts at 1, so NONE is never loaded. Each marked index is formatted to three digits: 5
        // loads ef_emotion_SD_005.
        for (int i = 1; i < region.Length; ++i) {
            if(region[i]){
                m_EmotionPrefab[i] = Resources.Load(string.Format("Common/Princess/emotion_sd/ef_emotion_SD_{0:D3}", i)) as GameObject;
                // The asset is kept inactive; the Emtoion methods activate each copy after placing
                // it.
                m_EmotionPrefab[i].SetActive(false);
            }
        }
    }

    //モーション変換処理
    private void NextTextMotion() {
        // If the current line has not yet asked for the next one, the motion pauses until SetNext
        // resumes it. The count advances either way, so the next request shows the following line.
        if ( !m_NextText ) {
            Pause();
            m_StopFlag = true;
        }
        ++m_TextCount;
    }

    //モーションエンド
    private void EndTextMotion() {
        // Registered as the dialogue frame's skip handler. It cuts any playing voice before ending
        // the motion.
        SoundManager.Instance.StopVoice();
        MotionEnd();
    }

    //プリンセス系各行動
    /* たちポーズ */
    private void Pri000Motion_Standby() {
        // Each princess set maps Standby to Noble pose onto model motions 1 to 7, played with
        // false as the second argument. The three sets are identical.
        m_Princess.PlayMotion(1,false);
    }
    /* 喜び */
    private void Pri000Motion_Fun() {
        m_Princess.PlayMotion(2,false);
    }
    /* 怒り */
    private void Pri000Motion_Angry() {
        m_Princess.PlayMotion(3,false);
    }
    /* 悲しみ */
    private void Pri000Motion_Sad() {
        m_Princess.PlayMotion(4,false);
    }
    /* 驚き */
    private void Pri000Motion_Surprise() {
        m_Princess.PlayMotion(5,false);
    }
    /* おさんぽ */
    private void Pri000Motion_Walk() {
        m_Princess.PlayMotion(6,false);
    }
    /* ポーズ */
    private void Pri000Motion_NoblePoze() {
        m_Princess.PlayMotion(7,false);
    }

    /// <summary>
    /// Same 1 to 7 motion numbers as the Pri000 set.
    /// </summary>
    private void Pri001Motion_Standby() {
        m_Princess.PlayMotion(1,false);
    }
    private void Pri001Motion_Fun() {
        m_Princess.PlayMotion(2,false);
    }
    private void Pri001Motion_Angry() {
        m_Princess.PlayMotion(3,false);
    }
    private void Pri001Motion_Sad() {
        m_Princess.PlayMotion(4,false);
    }
    private void Pri001Motion_Surprise() {
        m_Princess.PlayMotion(5,false);
    }
    private void Pri001Motion_Walk() {
        m_Princess.PlayMotion(6,false);
    }
    private void Pri001Motion_NoblePoze() {
        m_Princess.PlayMotion(7,false);
    }

    /// <summary>
    /// Same 1 to 7 motion numbers as the Pri000 set.
    /// </summary>
    private void Pri002Motion_Standby() {
        m_Princess.PlayMotion(1,false);
    }
    private void Pri002Motion_Fun() {
        m_Princess.PlayMotion(2,false);
    }
    private void Pri002Motion_Angry() {
        m_Princess.PlayMotion(3,false);
    }
    private void Pri002Motion_Sad() {
        m_Princess.PlayMotion(4,false);
    }
    private void Pri002Motion_Surprise() {
        m_Princess.PlayMotion(5,false);
    }
    private void Pri002Motion_Walk() {
        m_Princess.PlayMotion(6,false);
    }
    private void Pri002Motion_NoblePoze() {
        m_Princess.PlayMotion(7,false);
    }

    //ルル
    /* デフォルト */
    private void RuruMotion_Standby() {
        // Ruru's motions use indices 0 to 6, with 0 as standby.
        m_Ruru.SubCharacterMotionPaly(0);
    }
    /* あるく */
    private void RuruMotion_Walk() {
        m_Ruru.SubCharacterMotionPaly(1);
    }
    /* おじぎ */
    private void RuruMotion_Down() {
        m_Ruru.SubCharacterMotionPaly(2);
    }
    /* ねている */
    private void RuruMotion_Sleep() {
        m_Ruru.SubCharacterMotionPaly(3);
    }
    /* うれしい */
    private void RuruMotion_Fun() {
        m_Ruru.SubCharacterMotionPaly(4);
    }
    /* 怒る */
    private void RuruMotion_Angry() {
        m_Ruru.SubCharacterMotionPaly(5);
    }
    /* 悲しい */
    private void RuruMotion_Sad() {
        m_Ruru.SubCharacterMotionPaly(6);
    }
    
    //ジー
    /* デフォルト */
    private void JiiMotion_Standby() {
        // Jii's motions use indices 0 to 9. Jii has three more than Ruru: 7, 8 and 9.
        m_Jii.SubCharacterMotionPaly(0);
    }
    /* あるく */
    private void JiiMotion_Walk() {
        m_Jii.SubCharacterMotionPaly(1);
    }
    /* おじぎ */
    private void JiiMotion_Down() {
        m_Jii.SubCharacterMotionPaly(2);
    }
    /* ねている */
    private void JiiMotion_Sleep() {
        m_Jii.SubCharacterMotionPaly(3);
    }
    /* うれしい */
    private void JiiMotion_Fun() {
        m_Jii.SubCharacterMotionPaly(4);
    }
    /* おこる */
    private void JiiMotion_Angry() {
        m_Jii.SubCharacterMotionPaly(5);
    }
    /* かなしい */
    private void JiiMotion_Sad() {
        m_Jii.SubCharacterMotionPaly(6);
    }
    /* どや */
    private void JiiMotion_Doya() {
        m_Jii.SubCharacterMotionPaly(7);
    }
    /* うーぷい */
    private void JiiMotion_Pull() {
        m_Jii.SubCharacterMotionPaly(8);
    }
    /* おじぎ */
    private void JiiMotion_Bow() {
        m_Jii.SubCharacterMotionPaly(9);
    }

    //キャラクター
    /* スタンドバイ */
    private void CharacterUnit1Motion_Standby() {
        // A slot destroyed in StartShortShory compares equal to null here, so it is skipped. A
        // live slot must already hold a UICharacterMain child from CreateInstance.
        if ( null == m_Character1 ) {
            return;
        }
        m_Character1.GetComponentInChildren<UICharacterMain>().SetMotionStandby();
    }
    private void CharacterUnit1Motion_Kneel() {
        if ( null == m_Character1 ) {
            return;
        }
        m_Character1.GetComponentInChildren<UICharacterMain>().SetMotionKnee();

    }
    private void CharacterUnit1Motion_Victory() {
        if ( null == m_Character1 ) {
            return;
        }
        m_Character1.GetComponentInChildren<UICharacterMain>().SetMotionVictory();
    }

    /// <summary>
    /// Same guard and lookup as slot 1, for the second unit.
    /// </summary>
    private void CharacterUnit2Motion_Standby() {
        if ( null == m_Character2 ) {
            return;
        }
        m_Character2.GetComponentInChildren<UICharacterMain>().SetMotionStandby();
    }
    private void CharacterUnit2Motion_Kneel() {
        if ( null == m_Character2 ) {
            return;
        }
        m_Character2.GetComponentInChildren<UICharacterMain>().SetMotionKnee();

    }
    private void CharacterUnit2Motion_Victory() {
        if ( null == m_Character2 ) {
            return;
        }
        m_Character2.GetComponentInChildren<UICharacterMain>().SetMotionVictory();
    }
    
    /// <summary>
    /// Same guard and lookup as slot 1, for the third unit.
    /// </summary>
    private void CharacterUnit3Motion_Standby() {
        if ( null == m_Character3 ) {
            return;
        }
        m_Character3.GetComponentInChildren<UICharacterMain>().SetMotionStandby();
    }
    private void CharacterUnit3Motion_Kneel() {
        if ( null == m_Character3 ) {
            return;
        }
        m_Character3.GetComponentInChildren<UICharacterMain>().SetMotionKnee();

    }
    private void CharacterUnit3Motion_Victory() {
        if ( null == m_Character3 ) {
            return;
        }
        m_Character3.GetComponentInChildren<UICharacterMain>().SetMotionVictory();
    }
    
    /// <summary>
    /// Same guard and lookup as slot 1, for the helper slot.
    /// </summary>
    private void CharacterUnit4Motion_Standby() {
        if ( null == m_Character4 ) {
            return;
        }
        m_Character4.GetComponentInChildren<UICharacterMain>().SetMotionStandby();
    }
    private void CharacterUnit4Motion_Kneel() {
        if ( null == m_Character4 ) {
            return;
        }
        m_Character4.GetComponentInChildren<UICharacterMain>().SetMotionKnee();

    }
    private void CharacterUnit4Motion_Victory() {
        if ( null == m_Character4 ) {
            return;
        }
        m_Character4.GetComponentInChildren<UICharacterMain>().SetMotionVictory();
    }
   
}
