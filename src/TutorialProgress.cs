/*
 * Holds the persisted tutorial progress number and plays the conversation scenes used inside
 * tutorials. TutorialProgress keeps the current phase in an AppConfig that starts at 1 and
 * advances it one number at a time. Once it passes the controller's last phase number, it replaces
 * it with 999. Resume moves back out of battle phases and optionally clears battle data before
 * running its callback. TutorialStory plays its dialogue parts as a per-frame state machine. It
 * waits for Princess, places the left and right characters and an optional screenshot, starts
 * princess motions, hands each line to SerifFrame and advances when SerifFrame calls back, then
 * runs OnFinishFunc and destroys itself. TutorialStoryPanel only names the conversation prefab for
 * a story-type panel.
 */
using System;
using Belrador.Extensions;
using Belrador.System;
using UnityEngine;

/// <summary>
/// チュートリアル進行状況
/// </summary>
public class TutorialProgress
{
    /// <summary>
    /// Marks a finished tutorial; IsFinished is true only at exactly this value, and Finish writes
    /// it.
    /// </summary>
    private static readonly int MAX_PHASE_NO = 999;
    /// <summary>
    /// Persisted under this key; the default 1 is also what Reset restores.
    /// </summary>
    public static AppConfig<int> CurrentPhaseNo = new AppConfig<int>(
        "TutorialProgress.CurrentPhase", 1, "チュートリアルの進行状況");

    public enum PhaseNo
    {
        /// <summary>
        /// Gives another name to the value of No11_MemberPiceStrange.
        /// </summary>
        FireStrangeSelected = Tutorial.Phase.No11_MemberPiceStrange,
    }


    /// <summary>
    /// 現在進行中のチュートリアルを終了し次のチュートリアルフェーズに移行します
    /// </summary>
    public static void FinishCurrentPhase()
    {
        // Records the number being left before incrementing; IsResuming treats a nonzero value
        // here as a phase having been finished through this method.
        DataManager.Instance.PreviousTutorialPhase = (int)CurrentPhaseNo;
        CurrentPhaseNo.Value++;
        // Example: finishing No26_Home, the highest table entry, makes the value one larger than
        // TutorialLastPhaseNo, so Finish replaces it with 999 and sends the completion notice.
        // Finishing an earlier phase just moves to the next number, even one without a table
        // entry, such as a battle phase.
        if (CurrentPhaseNo.Value > TutorialPhaseController.TutorialLastPhaseNo)
        {
            Finish();
        }
    }

    /// <summary>
    /// チュートリアルの進行状況を最初に戻す
    /// </summary>
    public static void Reset()
    {
        // Leaves DataManager's PreviousTutorialPhase unchanged.
        CurrentPhaseNo.Value = 1;
    }

    /// <summary>
    /// チュートリアルの進行状況を終了状態にする
    /// </summary>
    public static void Finish()
    {
        CurrentPhaseNo.Value = MAX_PHASE_NO;
        // Runs on every Finish call, including direct ones that skip the remaining phases.
        Fox.SendTutorialFinished();
    }

    /// <summary>
    /// チュートリアルが終了しているかどうか
    /// </summary>
    public static bool IsFinished{
        get
        {
            // True only for the exact sentinel, so any other number, even one beyond the last
            // table phase, still counts as unfinished.
            return ( TutorialProgress.CurrentPhaseNo  == MAX_PHASE_NO);
        }
    }
    /// <summary>
    /// チュートリアルを中断していたかどうか
    /// </summary>
    public static bool IsResuming
    {
        get
        {
            // True while progress is unfinished and FinishCurrentPhase has not yet recorded a
            // phase in DataManager.
            return ( DataManager.Instance.PreviousTutorialPhase == 0 && !IsFinished);
        }
    }
    /// <summary>
    /// チュートリアルを途中から再開する
    /// </summary>
    public static void Resume(GameObject obj, bool isDeleteBattleData, Action callback)
    {
        Tutorial.Phase tutoPhase = (Tutorial.Phase)CurrentPhaseNo.Value;
        // The three battle phases are moved back by one, so progress points at the number just
        // before the battle, and CurrentPhase then matches that number against the table.
        if (tutoPhase == Tutorial.Phase.No03_Battle ||
            tutoPhase == Tutorial.Phase.No08_Battle ||
            tutoPhase == Tutorial.Phase.No17_Battle)
        {
            CurrentPhaseNo.Value = CurrentPhaseNo.Value-1;
        }
        // With isDeleteBattleData, callback becomes BattleLoad's OnFinished and runs when that End
        // check completes; otherwise it runs synchronously here.
        if (isDeleteBattleData)
        {
            BattleLoad correctBattleSetting = new BattleLoad { OnFinished = callback };
            correctBattleSetting.CheckReturn(obj, BattleLoad.ContinueType.End);
        }else{
            callback();
        }
    }
}

/// <summary>
/// チュートリアルストーリー（掛け合い部分のパネル）のコントローラ
/// </summary>
public class TutorialStory : BelradorUI
{
    /// <summary>
    /// 掛け合いフレームを特定するのに使用
    /// </summary>
    [SerializeField]
    GameObject m_serifPanel;

    /// <summary>
    /// Called when the last part ends. State_InitSerif also registers it as SerifFrame's skip
    /// action, so it must be set before the first Update for skipping to finish the story.
    /// </summary>
    public Action OnFinishFunc
    {
        get;
        set;
    }

    /// <summary>
    /// user姫さん
    /// </summary>
    public Princess Princess
    {
        // State_WaitForPrincess holds the story until this is non-null. State_LoadCharacter copies
        // it into princess-type characters before building them.
        get;
        set;
    }

    /// <summary>
    /// user姫さんのセリフ登録に使用するコード
    /// </summary>
    [Serializable]
    public class Serif
    {

        /// <summary>
        /// SerifText picks the entry whose code equals the user's current princess code.
        /// </summary>
        [Tooltip("姫さま毎のセリフを登録する場合の姫さまのコード(PRI_000:ガーネット,PRI_001:ラピス,PRI_002:ルチル)を設定する")]
        public string PrincessCode;

        [Multiline(2)]
        [Tooltip("セリフ")]
        public string Text;
    }

    /// <summary>
    /// 掛合い登場キャラ
    /// </summary>
    [Serializable]
    public class StoryChar
    {
        /// <summary>
        /// Set by Part's field initializers and compared by IsSame.
        /// </summary>
        [HideInInspector]
        public CharSide Side;

        /// <summary>
        /// SameAbove makes Part reuse the previously read character for that side; Other and
        /// SameAbove produce no object in GetObject.
        /// </summary>
        [Tooltip("キャラのタイプ(Otherは画面に表示されないセリフのみのキャラの場合に使用)")]
        public CharType Type;

        [Tooltip("CharType が Unit の場合、表示するキャラのUnityファイル名を設定(例:KNI_0_0_0003)")]
        public string UnitCode;

        [Tooltip("CharType が Other の場合にセリフの名前表示欄に表示する名前を設定する")]
        public string CharName;

        [Tooltip("キャラ絵を左右反転する（ルル、ユニットの場合のみ）")]
        public bool FlipHorizontal;

        [Tooltip("Live2D姫さまのモーション")]
        public MstPrincess.Motions PrincessMotion;

        /// <summary>
        /// Filled by State_LoadCharacter for princess characters; GetObject reads its
        /// MstPrincessCode.
        /// </summary>
        [HideInInspector]
        public Princess princess;

        /// <summary>
        /// 掛け合い部分のキャラクターオブジェクトを取得する
        /// </summary>
        public GameObject GetObject()
        {
            // Each case builds a fresh, unparented GameObject that the caller parents and
            // positions. Ruru uses a 162×144 texture and a unit a 512×512 one. The princess object
            // carries no UITexture, so the caller sets no depth on it.
            switch (Type)
            {
                case CharType.Ruru:
                    var r = new GameObject("_Ruru");
                    var ruruTex = r.AddComponent<UITexture>();
                    ruruTex.mainTexture = PersistentAssetLoader.GetNPCImage("Ruru");
                    ruruTex.width = 162;
                    ruruTex.height = 144;
                    ruruTex.flip = FlipHorizontal ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing;
                    return r;

                case CharType.Unit:
                    var u = new GameObject("_Unit(" + UnitCode + ")");
                    var unitTex = u.AddComponent<UITexture>();
                    unitTex.mainTexture = PersistentAssetLoader.GetCharacterImage(UnitCode);
                    unitTex.width = 512;
                    unitTex.height = 512;
                    unitTex.flip = FlipHorizontal ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing;
                    return u;

                case CharType.Princess:
                    var p = new GameObject("_L2DPrincess(" + princess.MstPrincessCode + ")");
                    var l2dController = p.AddComponent<L2DPrincessController>();
                    l2dController.preventReloadUser = true;
                    l2dController.LayerName = "Tutorial";
                    return p;
                // SameAbove and Other yield null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// 指定したキャラが同じマスタ値を持ち、同じ座標で表示する場合に
        /// true を返す
        /// </summary>
        public bool IsSame(StoryChar other)
        {
            // Ignores PrincessMotion, CharName and princess, so a part that only changes the
            // motion keeps the existing object, and State_SetL2DMotion* just plays the new motion.
            return (this.Type == other.Type 
                && this.UnitCode == other.UnitCode
                && this.Side == other.Side
                && this.FlipHorizontal == other.FlipHorizontal
            );
        }


    }

    /// <summary>
    /// 台詞情報
    /// </summary>
    [Serializable]
    public class Part
    {
        // 前回表示したキャラ情報
        static StoryChar m_recentCharLeft;
        /// <summary>
        /// These statics are shared by every Part of every TutorialStory, and the side getters
        /// update them as a side effect. A SameAbove side therefore resolves to whichever
        /// non-SameAbove character on that side was read last.
        /// </summary>
        static StoryChar m_recentCharRight;
        static StoryChar m_recentCharHidden;

        [Tooltip("左側に表示されるキャラ")]
        [SerializeField]
        StoryChar m_charLeft = new StoryChar();
        /// <summary>
        /// Side comes from these initializers: left keeps the default Left, right is set to Right,
        /// and hidden to None with type Other.
        /// </summary>
        [Tooltip("右側に表示されるキャラ")]
        [SerializeField]
        StoryChar m_charRight = new StoryChar() { Side = CharSide.Right };
        [SerializeField]
        [Tooltip("画面に登場しないキャラ")]
        StoryChar m_charHidden = new StoryChar() { Side = CharSide.None, Type=CharType.Other};

        [Tooltip("この会話パートで発言しているキャラの位置（Left/Right/Hidden）")]
        public CharSide ActiveSide;

        [Tooltip("セリフの定義")]
        public Serif[] CharSerif;

        [Tooltip("この会話パートで表示するスクリーンショットの名前(例:SS_Tutorial12_01)")]
        public string ScreenShotCode;

        /// <summary>
        /// 左側に表示されるキャラ
        /// </summary>
        public StoryChar CharLeft
        {
            get
            {
                // Example: part 0's left is Ruru and part 1's left is SameAbove. Reading part 1's
                // CharLeft returns part 0's Ruru, so IsSame holds and the existing object stays in
                // place.
                if (m_charLeft.Type == CharType.SameAbove)
                    return m_recentCharLeft;

                m_recentCharLeft = m_charLeft;
                return m_charLeft;
            }
        }

        /// <summary>
        /// 右側に表示されるキャラ
        /// </summary>
        public StoryChar CharRight
        {
            get
            {
                if (m_charRight.Type == CharType.SameAbove)
                    return m_recentCharRight;

                m_recentCharRight = m_charRight;
                return m_charRight;
            }
        }

        /// <summary>
        /// 画面に登場しないキャラ
        /// </summary>
        public StoryChar CharHidden
        {
            get
            {
                if (m_charHidden.Type == CharType.SameAbove)
                    return m_recentCharHidden;

                m_recentCharHidden = m_charHidden;
                return m_charHidden;
            }
        }

        /// <summary>
        /// 発言者として指定されているキャラクター
        /// </summary>
        public StoryChar ActiveChar
        {
            get
            {
                // Goes through the getters, so reading the speaker also updates the
                // recent-character statics.
                switch (ActiveSide)
                {
                    case CharSide.Left:
                        return CharLeft;
                    case CharSide.Right:
                        return CharRight;
                    case CharSide.None:
                        return CharHidden;
                }
                return null;
            }
        }

        /// <summary>
        /// 台詞枠に表示する名前
        /// </summary>
        public string CharName
        {
            get
            {
                // An explicit CharName wins over any name derived from the type.
                if (!string.IsNullOrEmpty(ActiveChar.CharName))
                    return ActiveChar.CharName;

                switch (ActiveChar.Type)
                {
                    case CharType.Princess:
                        // Uses the user's princess from DataManager, not the Princess property.
                        string princessCode = DataManager.Instance.User.Princess.MstPrincessCode;
                        var prin = MstPrincess.FindByCode(princessCode);
                        return prin.Name;
                    case CharType.Unit:
                        // Takes the first master unit matching the bundle name; with no match the
                        // name box is left empty.
                        var unit = MstUnit.FindByBundleName(ActiveChar.UnitCode);
                        if (unit == null || unit.Length == 0)
                            return string.Empty;
                        return unit[0].FirstName;
                    case CharType.Ruru:
                        return "ルル";
                    default:
                        return "???";
                }
            }
        }

        /// <summary>
        /// プリンセスコードに合致するセリフを返す
        /// </summary>
        public string SerifText
        {
            get
            {
                if (ActiveChar.Type == CharType.Princess)
                {
                    string priCode = DataManager.Instance.User.Princess.MstPrincessCode;
                    // Returns null when no entry matches the user's princess code.
                    var serif = Array.Find(CharSerif, s => s.PrincessCode == priCode);
                    if (serif == null)
                        return null;
                    return serif.Text;
                }
                // Non-princess speakers always use the first entry, ignoring PrincessCode, so
                // CharSerif needs at least one element.
                return CharSerif[0].Text;
            }
        }
    }


    /// <summary>
    /// Created in Awake from m_serifPanel and reused for every part.
    /// </summary>
    private SerifFrame m_serifFrame;

    /// <summary>
    /// スクリーンショットポジション
    /// ** IsActiveで表示・非表示を制御するので、常に配置しておくこと
    /// </summary>
    [SerializeField]
    GameObject m_screenShotPos;

    /// <summary>
    /// スクリーンショット表示コンポーネント
    /// </summary>
    [SerializeField]
    UITexture m_screenShot;

    /// <summary>
    /// 左側のキャラクター配置先
    /// ** SetActiveで表示・非表示を制御するので、常に配置しておくこと
    /// </summary>
    [SerializeField]
    GameObject m_charLeftPos;

    /// <summary>
    /// 右側のキャラクター配置先
    /// ** SetActiveで表示・非表示を制御するので、常に配置しておくこと
    /// </summary>
    [SerializeField]
    GameObject m_charRightPos;

    /// <summary>
    /// 会話パートの定義情報
    /// </summary>
    [SerializeField, Space(10), Tooltip("会話パートの定義情報")]
    Part[] m_storyParts;

    /// <summary>
    /// 会話パートのインデックス
    /// </summary>
    int m_partIndex;
    
    /// <summary>
    /// Runs once per Update; null pauses the machine while waiting for SerifFrame.
    /// </summary>
    Action m_currentState;

    protected override void Awake()
    {
        base.Awake();

        // 台詞枠制御クラスを生成
        m_serifFrame = SerifFrame.CreateInstance(m_serifPanel);
        // Placed 245 units below the panel origin.
        m_serifFrame.transform.localPosition = new Vector3(0, -245, 0);

        // プレハブ階層に入ってるカメラを無効化する
        var cam = GetComponentInChildren<Camera>();
        // Only the first camera found under the prefab is switched off.
        if (null != cam)
        {
            cam.gameObject.SetActive(false);
            Debug.LogWarning("掛け合いプレハブのカメラを無効化しました");
        }
        
        m_currentState = State_InitSerif;
    }

    void Update()
    {
        if (m_currentState != null)
        {
            m_currentState();
        }
    }

    #region State

    /// <summary>
    /// Runs once per story, since it hands over to State_WaitForPrincess.
    /// </summary>
    void State_InitSerif()
    {
        m_currentState = null;

        m_partIndex = 0;

        if (OnFinishFunc != null)
            m_serifFrame.SetSkipFunc(OnFinishFunc);

        m_currentState = State_WaitForPrincess;
    }

    void State_WaitForPrincess()
    {
        if (Princess == null)
            return;

        m_currentState = State_LoadCharacter;
    }

    void State_LoadCharacter()
    {
        // With an empty part array, the story finishes right after Princess is set.
        if (m_partIndex >= m_storyParts.Length)
        {
            m_currentState = State_FinishStory;
            return;
        }

        var part = m_storyParts[m_partIndex];
        var prevPart = (0 < m_partIndex) ? m_storyParts[m_partIndex - 1] : null;
        // The previous part's sides are read before the current part's. This resets each
        // recent-character static to the previous part's resolved character, so a SameAbove in the
        // current part resolves to that one.
        var prevCharLeft = (prevPart != null) ? prevPart.CharLeft : null;
        var prevCharRight = (prevPart != null) ? prevPart.CharRight : null;
        GameObject charLeft = null;

        #region キャラクター読み込み(左)

        // Must happen before IsSame and GetObject, which need the princess for princess-type
        // characters.
        if (part.CharLeft.Type == CharType.Princess)
        {
            part.CharLeft.princess = this.Princess;
        }

        // Rebuilds only when the first part starts or this side's character changed.
        if (prevPart == null || !part.CharLeft.IsSame(prevCharLeft))
        {
            // Unity destroys objects at the end of the frame, so childCount stays constant through
            // this loop and the new object is appended after the old children until then.
            for (int i = 0; i < m_charLeftPos.transform.childCount; i++)
            {
                Transform t = m_charLeftPos.transform.GetChild(i);
                Destroy(t.gameObject);
            }

            GameObject storyChar = part.CharLeft.GetObject();
            storyChar.transform.parent = m_charLeftPos.transform;
            storyChar.transform.localPosition = Vector3.zero;
            storyChar.transform.localScale = Vector3.one;
            UITexture tex = storyChar.GetComponent<UITexture>();
            if (null != tex)
            {
                // Right uses depth 11 and the screenshot uses 1. Under NGUI ordering the right
                // character draws over the left, and both draw over the screenshot.
                tex.depth = 10;
            }

            charLeft = storyChar;
        }

        if (null == charLeft)
        {
            // An unchanged character keeps the object already placed under this position.
            charLeft = m_charLeftPos.transform.GetChild(0).gameObject;
        }

        #endregion キャラクター読み込み(左)

        GameObject charRight = null;

        #region キャラクター読み込み(右)

        if (part.CharRight.Type == CharType.Princess)
        {
            part.CharRight.princess = this.Princess;
        }

        if (prevPart == null || !part.CharRight.IsSame(prevCharRight))
        {
            for (int i = 0; i < m_charRightPos.transform.childCount; i++)
            {
                Transform t = m_charRightPos.transform.GetChild(i);
                Destroy(t.gameObject);
            }

            GameObject storyChar = part.CharRight.GetObject();
            storyChar.transform.parent = m_charRightPos.transform;
            storyChar.transform.localPosition = Vector3.zero;
            storyChar.transform.localScale = Vector3.one;
            UITexture tex = storyChar.GetComponent<UITexture>();
            if (null != tex)
            {
                tex.depth = 11;
            }

            charRight = storyChar;
        }

        if (null == charRight)
        {
            charRight = m_charRightPos.transform.GetChild(0).gameObject;
        }

        #endregion キャラクター読み込み(右)
        
        #region スクリーンショット表示・非表示

        // Visibility is set for every part, but the texture reloads only when the code differs
        // from the previous part's.
        m_screenShotPos.SetActive(!string.IsNullOrEmpty(part.ScreenShotCode));
        if (prevPart == null 
            || part.ScreenShotCode != prevPart.ScreenShotCode)
        {
            if (!string.IsNullOrEmpty(part.ScreenShotCode))
            {
                var tex = PersistentAssetLoader.GetTutorialScreenShot(part.ScreenShotCode);
                m_screenShot.mainTexture = tex;
                m_screenShot.depth = 1;
            }
        }

        #endregion
        // The motion states run from the next frame. By then destroyed children are gone, so
        // GetChild(0) is the current object.
        m_currentState = State_SetL2DMotionLeft;
    }

    void State_SetL2DMotionLeft()
    {
        TutorialStory.Part part = m_storyParts[m_partIndex];
        if (part.CharLeft.Type != CharType.Princess)
        {
            m_currentState = State_SetL2DMotionRight;
            return;
        }

        var charLeft = m_charLeftPos.transform.GetChild(0).gameObject;
        var l2dController = charLeft.GetComponent<L2DPrincessController>();
        if (null == l2dController)
        {
            return;
        }

        // Re-checked every frame until the Live2D model has initialized; only then is the motion
        // played and the state advanced.
        if (!l2dController.IsInitialized)
        {
            return;
        }
        l2dController.Live2DModel.PlayMotion((int)part.CharLeft.PrincessMotion, false);
        m_currentState = State_SetL2DMotionRight;
    }

    void State_SetL2DMotionRight()
    {
        var part = m_storyParts[m_partIndex];
        if (part.CharRight.Type != CharType.Princess)
        {
            m_currentState = State_PutSerif;
            return;
        }

        var charRight = m_charRightPos.transform.GetChild(0).gameObject;
        var l2dController = charRight.GetComponent<L2DPrincessController>();
        if (null == l2dController)
        {
            return;
        }

        if (!l2dController.IsInitialized)
        {
            return;
        }
        // Played once for this part; the state moves on immediately afterwards.
        l2dController.Live2DModel.PlayMotion((int)part.CharRight.PrincessMotion, false);
        m_currentState = State_PutSerif;
    }
    void State_PutSerif()
    {
        // Cleared first so the line is handed to SerifFrame once. The callback then increments the
        // index and restarts loading for the next part.
        m_currentState = null;
        var part = m_storyParts[m_partIndex];

        m_serifFrame.PutSerif(part.CharName, part.SerifText, () =>
        {
            m_partIndex++;
            m_currentState = State_LoadCharacter;
        });
    }

    void State_FinishStory()
    {
        m_currentState = null;
        // The finish callback runs before this object is destroyed.
        if (OnFinishFunc != null)
            OnFinishFunc();

        Destroy(this.gameObject);
    }

    #endregion

    /// <summary>
    /// 掛け合い部分のキャラクター表示位置
    /// </summary>
    public enum CharSide
    {
        /// <summary>
        /// Left is 0 and therefore the default for any StoryChar whose Side is not set.
        /// </summary>
        Left = 0,
        Right,
        None
    }

    /// <summary>
    /// 表示するキャラクターの種類
    /// </summary>
    public enum CharType
    {       
        /// <summary>
        /// SameAbove is 0, the default Type of a new StoryChar, so an unset left character reuses
        /// the previous one.
        /// </summary>
        SameAbove = 0,
        Ruru,
        Princess,
        Unit,
        Other
    }
}


/// <summary>
/// ストーリーチュートリアルパネル(話すだけ途中ステップ、はじめに)
/// </summary>
public class TutorialStoryPanel : TutorialPanel
{
    /// <summary>
    /// 台詞枠プレハブ名
    /// </summary>
    [Tooltip("掛け合いパートのプレハブ名")]
    public string PrefabName;

    /// <summary>
    /// パネルの種類
    /// </summary>
    public override PanelTypeEnum PanelType
    {
        // Fixed to Story; PrefabName names the conversation prefab for this panel.
        get { return PanelTypeEnum.Story; }
    }


}
