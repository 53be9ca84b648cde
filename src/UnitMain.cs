/*
 * Runs one battle unit, whether a player character, an enemy or a gimmick, as a per-frame state
 * machine. Update walks m_Sequence from one-time setup (NONE) to waiting for StartBattle (INIT)
 * and then into GAME. In GAME each frame AIUpdate may pick an action, HitUpdate resolves hits that
 * HitReceive queued in five slots, and ActionUpdate advances the current action's flow step; gauge
 * charge, status timers, camera clamping and blinking follow. Actions change only through
 * SetAction, which enforces the allowed transitions, or through ResetAction, which returns to
 * STADY and releases the AI and outside-command locks. Public Set* methods take outside commands;
 * CommonReturn filters them and marks the unit as instructed so the AI stands aside. HP, states
 * and timers live in m_Unit.NowStatus and are shared with BattleMath and BattleMain.
 */
using System;
using UnityEngine;

/// <summary>
/// ユニットメイン処理
/// </summary>
public class UnitMain : MonoBehaviour {
    /// <summary>
    /// Phases stepped by NEXT_SCENE in declaration order. NONE runs the one-time setup once
    /// m_AIPatten and m_Unit are assigned. INIT waits for StartBattle, GAME runs the full loop,
    /// GOAL runs only the current action, and END, RESET and VIEW do nothing per frame.
    /// </summary>
    private enum SEQUENCE
    {
        NONE,
        INIT,
        GAME,
        GOAL,
        END,
        RESET,
        VIEW
    }

    /// <summary>
    /// Lock level for the AI routines. Every routine except AISPSkill returns at once while the
    /// status is PLAY. PLAY_CUT, set after a movement or search choice, still lets the others act.
    /// ResetAction puts it back to NON, so a lock ends when the chosen action finishes.
    /// </summary>
    private enum AI_STATUS
    {
        NON,
        PLAY_CUT,
        PLAY,
    }

    /// <summary>
    /// Kinds of action. ActionUpdate dispatches each kind except MAX to its own flow method. The
    /// kind is also public so outside code can query it with GetActionEnd.
    /// </summary>
    public enum ACTION_KIND
    {
        STADY,
        STADY2,
        WALK,
        APOINT_WALK,
        TARGET_WALK,
        RUN,
        TARGET_RUN,
        VIEW_RUN,
        ATTACK,
        ATTACK2,
        COMBO_ATTACK,
        RUN_ATTACK,
        DOWN,
        SPECIALSKILL,
        REVIVAL,
        GARD,
        BEND_BACKWARD,//のけぞり
        VICTORY,//勝利
        RUN_WAIT,//移動
        RUN_COMPLE,//移動時間完遂
        APOINT_RUN_WAIT,//指定場所移動

        FIND,
        HEAL,
        HELP_RUN,
        BAD,

        MAX,
    }

    /// <summary>
    /// Read by CommonReturn, so outside commands are only accepted while this is GAME.
    /// </summary>
    private SEQUENCE        m_Sequence;           // ゲームシーケンス
    /// <summary>
    /// Set by StartBattle; INIT advances to GAME on the first frame this is true.
    /// </summary>
    private bool            m_StartBattle;

    //アクション行動用
    private int             m_ActionFlow;           //フロー
    /// <summary>
    /// Changed only by SetAction, by ResetAction (back to STADY) and by Restart, which forces DOWN
    /// directly. ActionUpdate switches on it every frame.
    /// </summary>
    private ACTION_KIND     m_ActionNowNo;          //現在のパターン
    /// <summary>
    /// Meaning depends on the action. It is a countdown in seconds for walk, run and guard, -1 for
    /// a guard held until release, and the remaining lunge fraction during a run attack. SetAction
    /// leaves it untouched, so callers set it after a successful SetAction.
    /// </summary>
    private float           m_ActionTime;           //時間

    //スペシャルの時のオプション
    private bool            m_ActionRunAttackChangeSpSkill; //次のアクションで変化

    //アクション中に次のアクションをする場合
    private bool            m_ActionInstruct;
    //ランアタック再使用
    private float           m_ActionRunAttackWait;
    //ダウン終了
    private bool            m_ActionDownEnd;

    //AI行動用
    private AIPatten        m_AIPatten;             					//ユーザー行動パターン
    /// <summary>
    /// Once an AI routine starts an action with PLAY, the other routines stay idle until that
    /// action ends through ResetAction.
    /// </summary>
    private AI_STATUS       m_AIStatus;             					//現在のステータス
    /// <summary>
    /// Number of the AI routine that acted last: 1 search, 2 attack, 3 help, 4 defence, 5 evasion,
    /// 6 heal, 7 special. Each routine skips itself while its own number is set, and ResetAction
    /// clears the value to 0.
    /// </summary>
    private int             m_AINowNo;              					//現在のパターン
    /// <summary>
    /// Cool-downs indexed by AIPatten.TYPE, counted down toward zero at the start of AIUpdate. A
    /// routine stays idle while its entry is above zero; for example, HELP is set to 5 seconds
    /// after a help run starts.
    /// </summary>
    private float[]         m_AIWaitTime = new float[8];       //各行動待ち時間
    /// <summary>
    /// Must be assigned from outside before setup can run; Update stays in NONE while it is null.
    /// </summary>
    public AIPatten         AIPatten { set { m_AIPatten = value; } }
    //スペシャルスキル
    private bool[]          m_AISpSkillOk = new bool[4];    //スペシャル条件追加
    /// <summary>
    /// Seconds accumulated for the timed special patterns 6 and 7. SetSpecialSkill sets it to 5
    /// after a manual special, so pattern 7 (15 s) fires 10 seconds later and pattern 6 (30 s) 25
    /// seconds later. The m_AISpSkillOk flags above mark HP thresholds already used, and nothing
    /// here clears them.
    /// </summary>
    private float           m_AISpSkillTime;    //スペシャル条件追加
    /// <summary>
    /// Lets other code read or preset the special timer.
    /// </summary>
    public float            AISpSkillTime
    {
        get { return m_AISpSkillTime; }
        set { m_AISpSkillTime = value; }
    }

    //ターゲット用
    private GameObject      m_AICounterObject;                                  //カウンター用

    /// <summary>
    /// Attack hit boxes set in the inspector. When the array holds a single empty slot, Start fills
    /// it from the AttackLine child. Every entry is sent messages during setup and whenever an
    /// attack begins, so after Start each slot must hold a component.
    /// </summary>
    [SerializeField]
    private UnitAttackCollsion[] m_AttackCollsion = new UnitAttackCollsion[1];  // アタック識別

    //AI用のオブジェクト
    //当たり判定用
    private Unit                       m_Unit;              // ユニット
    /// <summary>
    /// Found by object name in Start. BattleSpeed and DeltaTime fall back when it is missing, but
    /// most GAME-sequence code calls it without a check.
    /// </summary>
    private BattleMain                 m_BattleMain;        // バトルメイン
    /// <summary>
    /// First UnitMotion on this object or its children. The action flows treat a true IsPlaying
    /// result as the cue to finish the current step, and GetPos reads its transform while it is not
    /// playing.
    /// </summary>
    private UnitMotion                 m_Motion;            // モーション
    /// <summary>
    /// HP display, refreshed with BattleMath.GetNowHpPercent after each HP change.
    /// </summary>
    private HitPointGauge              m_HitPointGauge;     // ヒットポイント
    /// <summary>
    /// The general search area under MainData. The AI enables its collider before reading SeachObj
    /// and disables it once it commits to an action.
    /// </summary>
    private UnitSeachCollsion          m_SeachCollsion;     // サーチ
    /// <summary>
    /// Attack-range search. Combos and run attacks also use it to check whether a target is still
    /// or already in reach.
    /// </summary>
    private UnitAttackSeachCollsion    m_AttackSeachCollsion;// サーチ
    /// <summary>
    /// Gimmick search area, configured for the unit type at setup.
    /// </summary>
    private UnitGimmickSeachCollsion   m_GimmickSeachCollsion;// サーチ
    /// <summary>
    /// The Seach child's collider. Toggling enabled switches detection on and off without
    /// deactivating the object.
    /// </summary>
    private Collider                   m_SeachCollider;     // サーチ
    private Collider                   m_AttackSeachCollider;// サーチ
    /// <summary>
    /// Enabled only while the WING good state is active: HitUpdate and Restart turn it on and
    /// GoodStatusReset turns it off.
    /// </summary>
    private Collider                   m_GimmickSeachCollider;// サーチ
    /// <summary>
    /// Created in Start from this game object. Hit sounds are played through the attacker's
    /// instance, not the target's.
    /// </summary>
    private UnitSe                     m_UnitSe;            // サウンド

    /// <summary>
    /// Null until Start finds the BattleMain object.
    /// </summary>
    public BattleMain BattleMain { get { return m_BattleMain; } }
    /// <summary>
    /// Sound helper, exposed so units hitting this one can play through it.
    /// </summary>
    public UnitSe UnitSe { get { return m_UnitSe; } }
    /// <summary>
    /// Battle data for this unit. It must be assigned from outside before setup can run.
    /// </summary>
    public Unit Unit       // ユニット
    {
        get { return m_Unit; }
        set { m_Unit = value; }
    }

    //攻撃を受けた時の判定
    private bool            m_Pause;                //ポーズフラグ
    /// <summary>
    /// True between Pause and PauseRelese. GAME processing and outside commands stop while it is
    /// set.
    /// </summary>
    public bool PauseFlag { get { return m_Pause; } }
    /// <summary>
    /// Set by OnCollisionStay while touching m_ApointObject and cleared each LateUpdate, so Update
    /// sees it only on frames after a physics step reported that contact.
    /// </summary>
    private bool                m_ApointHit;        //指定場所距離
    /// <summary>
    /// Destination for APOINT_WALK and APOINT_RUN_WAIT, given by SetWalk and SetApointRun.
    /// </summary>
    private Vector3             m_ApointPos;        //指定場所座標
    /// <summary>
    /// Current target for target walks and runs, attacks, heals, help runs and gimmick-targeted
    /// specials. Touching it sets m_ApointHit.
    /// </summary>
    private GameObject          m_ApointObject;     //ターゲットオブジェクト
    public GameObject ApointObject { get { return m_ApointObject; } }
    /// <summary>
    /// The unit that applied ANGER. It is kept until that state ends in BadStatusReset, and Restart
    /// looks it up again by the saved ID.
    /// </summary>
    private GameObject          m_HateTegetObject;  //ターゲットオブジェクト
    public GameObject HateTegetObject { get { return m_HateTegetObject; } }
    /// <summary>
    /// While this is set, damaging or bad-status hits are forwarded to this object's UnitMain in
    /// HitReceive instead of being taken here.
    /// </summary>
    private GameObject          m_CoverObject;      //カバー対象
    public GameObject CoverObject
    {
        get { return m_CoverObject; }
        set { m_CoverObject = value; }
    }
    /// <summary>
    /// The MainData/Touch child, found in Start.
    /// </summary>
    private GameObject          m_TouchObject;      //タッチオブジェクト
    public GameObject TouchObject { get { return m_TouchObject; } }
    /// <summary>
    /// The lock-on effect instance. At most one exists, because attaching a new one destroys the
    /// old one.
    /// </summary>
    private GameObject          m_LockOnObj;       //敵視野入圏内

    /// <summary>
    /// HP restored when the REVIVAL action starts. SetRevial sets it to full HP; a revival support
    /// hit sets it to that heal amount.
    /// </summary>
    private int                 m_RevialHeal;       //蘇生によるHP回復
    //弱状態
    private HitInfo[]           m_HitInfo = new HitInfo[5];
    /// <summary>
    /// Returns one of the five hit slots; num outside 0 to 4 throws.
    /// </summary>
    public HitInfo GetHitInfo(int num)
    {
        return m_HitInfo[num];
    }
    /// <summary>
    /// Knockback impulse summed from attackers' push vectors. HitUpdate zeroes it before processing
    /// hits. A lethal hit adds its push and then multiplies the running total by 1.5.
    /// </summary>
    private Vector3             m_HitMove;          //被攻撃動き

    /// <summary>
    /// Per-frame summary of which categories hit this unit, rebuilt each HitUpdate. It is indexed
    /// by both AttackPattern.Category and SupportCategory values, so every such value must be below
    /// 9.
    /// </summary>
    private bool[]              m_HitFlag = new bool[9];           //被攻撃状態
    /// <summary>
    /// Same summary for hits that came through the attacker's weapon skill, filled by SetHitWeapon.
    /// </summary>
    private bool[]              m_WeaponHitFlag = new bool[9];     //被攻撃(武器)状態
    /// <summary>
    /// Good states newly applied this frame, indexed by GOODDTATUS and cleared at the start of each
    /// HitUpdate.
    /// </summary>
    private bool[]              m_GoodStatusFlag = new bool[14];       //良状態判定
    /// <summary>
    /// Bad states newly applied this frame, indexed by BADDTATUS. HitUpdate reads it to choose
    /// effects and speech.
    /// </summary>
    private bool[]              m_BadStatusFlag = new bool[12];        //悪状態判定
    /// <summary>
    /// Count of active stat raises per stat kind, rebuilt from scratch each StatusUpdate to drive
    /// the balloon's up icons. m_StatusDown below does the same for lowerings.
    /// </summary>
    private int[]               m_StatusUp = new int[44];           //能力上昇数
    private int[]               m_StatusDown = new int[44];         //能力低下数
    /// <summary>
    /// True only on a frame in which an unguarded attack landed; HitUpdate clears the flag when the
    /// unit was guarding.
    /// </summary>
    public bool GetAttackHitFlag()
    {
        return m_HitFlag[(int)AttackPattern.Category.ATTACK_PATTERN];
    }

    /// <summary>
    /// Created during NONE setup. Many methods use it without a check, so they need setup to have
    /// run.
    /// </summary>
    private BalloonMotion       m_BallonMotion;     //ステータスバルーン
    /// <summary>
    /// Found by name in Start. It supplies effect prefabs, the damage-number prefab, status icons
    /// and item drops.
    /// </summary>
    private BattleCommon        m_BattleCommon;

    /// <summary>
    /// Seconds left in the lock-on blink; UnitShineStart sets it to 2.
    /// </summary>
    private float               m_ShineTime;        //点滅色変更時間
    /// <summary>
    /// Colour added to every sprite each frame; its sign flips at the 1.0 and 3.0 bounds.
    /// </summary>
    private float               m_ShineAdd;         //点滅色変更外道
    /// <summary>
    /// Drag at start. FRICT_LOW doubles it, and that state's reset restores this value.
    /// </summary>
    private float               m_RigidDrag;        //重力
    /// <summary>
    /// Set while touching colliders named coli_near or coli_far and cleared in LateUpdate. While
    /// either is set, CollisonHitMove pushes the unit along z.
    /// </summary>
    private bool                m_CollsionNearHit;  //接触
    private bool                m_CollsionFarHit;   //接触
    /// <summary>
    /// True after touching terrain. Gimmicks are forced true at setup and OnCollisionExit never
    /// clears it for them. BendBackWard waits for it before ending.
    /// </summary>
    private bool                m_CollsionGroundHit;//接触


    /// <summary>
    /// Set when an outside command starts a move. GetCameraViewMove reports off-screen only while
    /// it is set, and SetAction and ResetAction clear it.
    /// </summary>
    private bool                m_OperationMove;    //移動操作
    /// <summary>
    /// Set when SetRun(false) starts a RUN_COMPLE run to the right; m_OperationBuckRun is the
    /// left-hand counterpart. Both are cleared on any action change.
    /// </summary>
    private bool                m_OperationFrontRun;//前方ダッシュ移動操作
    private bool                m_OperationBuckRun; //後方ダッシュ移動操作
    public bool OperationFrontRun { get { return m_OperationFrontRun; } }
    public bool OperationBuckRun { get { return m_OperationBuckRun; } }

    /// <summary>
    /// Set when the unit's viewport x drops below -0.1 and cleared only above 0.1. AILeftView runs
    /// the unit back on screen while it is set.
    /// </summary>
    private bool                m_ViewLeftUnit;     //カメラ範囲外にユニット
    /// <summary>
    /// Seconds of movement accumulated under HAPPINESS. Each time it passes one second a heal fires
    /// and it restarts from zero.
    /// </summary>
    private float               m_MoveAddTime;      //移動間隔
    /// <summary>
    /// Velocity for the timed moves (WALK, RUN, RUN_WAIT, RUN_COMPLE, VIEW_RUN) and the stored
    /// lunge step of a run attack.
    /// </summary>
    private Vector3             m_VecterMove;       //移動ベクター

    /// <summary>
    /// Set by gimmick attack pattern 10. While set, GetFallCheck puts the unit down at the end of
    /// an attack instead of just resetting the action.
    /// </summary>
    private bool                m_FallFalg;         //落下フラグ
    /// <summary>
    /// Seconds during which HitReceive drops every hit. Revival sets it to 3, and HitUpdate counts
    /// it down.
    /// </summary>
    private float               m_Invincible;       //無敵時間

    /// <summary>
    /// Cut-in texture read from FaceIcon/CutIn during character setup.
    /// </summary>
    private Texture             m_CutinTex;         //カットイン
    public Texture CutInTextrue { get { return m_CutinTex; } }

    /// <summary>
    /// Falls back to 1 when BattleMain is missing.
    /// </summary>
    public float BattleSpeed
    {
        get
        {
            if (null == m_BattleMain)
            {
                return 1.0f;
            }
            return m_BattleMain.GetBattleSpeed;
        }
    }

    /// <summary>
    /// Uses BattleMain's time step when present and Unity's frame time otherwise. Most timers here
    /// call m_BattleMain.DeltaTime directly instead.
    /// </summary>
    public float DeltaTime()
    {
        if (null == m_BattleMain)
        {
            return Time.deltaTime;
        }
        return m_BattleMain.DeltaTime();
    }

    /// <summary>
    /// 次への遷移
    /// </summary>
    private void NEXT_SCENE()
    {
        // Steps to the next enum value. END is the ceiling, so RESET and VIEW are never reached
        // this way; SetReset assigns RESET directly.
        if (m_Sequence == SEQUENCE.END) return;
        m_Sequence = m_Sequence + 1;
    }
    /// <summary>
    /// 最初に戻る
    /// </summary>
    private void RESET_SCENE()
    {
        // Sends the sequence back to INIT, so the unit waits for StartBattle again.
        m_Sequence = SEQUENCE.INIT;
    }
    // Use this for initialization
    void Start () {
        // Collects components and resets per-unit state. The type-dependent setup waits for
        // Update's NONE step because it needs m_Unit and m_AIPatten, which Start does not set.
        m_Sequence = SEQUENCE.NONE;
        // BattleMain is found by object name and told about this unit by SendMessage. Without that
        // object, m_BattleMain stays null.
        GameObject mainObj = GameObject.Find("BattleMain");
        if (mainObj)
        {
            m_BattleMain = mainObj.GetComponentInParent<BattleMain>();
            // GetComponentInChildren checks this object first, so this normally yields this
            // component itself.
            UnitMain um = this.GetComponentInChildren<UnitMain>();
            m_BattleMain.gameObject.SendMessage("SetUnit", um);
        }
        m_Motion = this.GetComponentInChildren<UnitMotion>();
        m_Pause = false;
        m_StartBattle = false;
        // MainData and its HPGauge, Seach, AttackSeach and GimmickSeach children must exist; a
        // missing child makes these lookups throw.
        GameObject mainData = transform.FindChild("MainData").gameObject;
        // GetComponentInParent searches the named child first and then its parents.
        m_HitPointGauge = mainData.transform.FindChild("HPGauge").GetComponentInParent<HitPointGauge>();
        m_SeachCollsion = mainData.transform.FindChild("Seach").GetComponentInParent<UnitSeachCollsion>();
        m_AttackSeachCollsion = mainData.transform.FindChild("AttackSeach").GetComponentInParent<UnitAttackSeachCollsion>();
        m_GimmickSeachCollsion = mainData.transform.FindChild("GimmickSeach").GetComponentInParent<UnitGimmickSeachCollsion>();
        m_SeachCollider = mainData.transform.FindChild("Seach").GetComponentInParent<Collider>();
        m_AttackSeachCollider = mainData.transform.FindChild("AttackSeach").GetComponentInParent<Collider>();
        m_GimmickSeachCollider = mainData.transform.FindChild("GimmickSeach").GetComponentInParent<Collider>();

        // The hit box is filled automatically only for a one-slot array whose slot is empty;
        // longer arrays must be fully set in the inspector.
        if (m_AttackCollsion.Length == 1)
        {
            if (null == m_AttackCollsion[0])
            {
                m_AttackCollsion[0] = mainData.transform.FindChild("AttackLine").GetComponentInParent<UnitAttackCollsion>();
            }
        }


        // Stored so FRICT_LOW can double the drag and its reset can restore it.
        m_RigidDrag = this.rigidbody.drag;

        
        // Each of the five hit slots gets a new, reset HitInfo before any hit can arrive.
        for(int i=0;i< m_HitInfo.Length;i++)
        {
            m_HitInfo[i] = new HitInfo();
            m_HitInfo[i].Reset();
        }

        // The AI starts unlocked with every cool-down at zero.
        m_AINowNo = 0;
        m_AIStatus = AI_STATUS.NON;
        for (int i = 0; i < m_AIWaitTime.Length; i++)
		{
            m_AIWaitTime[i] = 0.0f;
		}

        // No counter target is held until this unit is hit.
        m_AICounterObject = null;

        mainObj = GameObject.Find("BattleCommon");
        if(mainObj)
        {
            // BattleCommon is needed for effects, damage numbers and the status balloon; setup
            // uses it unchecked.
            m_BattleCommon = mainObj.GetComponent<BattleCommon>();
        }
        m_UnitSe = new UnitSe(gameObject);
        // The Touch child under MainData must exist.
        m_TouchObject = transform.FindChild("MainData/Touch").gameObject;
        // The unit is not invincible at start.
        m_Invincible = 0.0f;
    }

    // Update is called once per frame
    void Update () {
        // One frame of the unit's life, chosen by sequence phase.
        switch (m_Sequence)
        {
            case SEQUENCE.NONE:
                // NONE waits until both the AI pattern and the unit data are assigned, then runs
                // the one-time setup below and advances to INIT.
                if (null == m_AIPatten) break;
                if (null == m_Unit) break;
                //属性判定
                if (m_Unit.NowStatus.Type == Status.TYPE.GIMMICK)
                {
                    // Gimmicks and enemies share the Enemy tag on both the root and MainData.
                    tag = "Enemy";
                    transform.Find("MainData").tag = "Enemy";
                }
                else if (m_Unit.NowStatus.Type == Status.TYPE.ENEMY)
                {
                    tag = "Enemy";
                    transform.Find("MainData").tag = "Enemy";
                }
                else if (m_Unit.NowStatus.Type == Status.TYPE.CHARACTER)
                {
                    // For characters, the name of entry skill 5 is split on '_' and its last part
                    // selects which MainData/SP/SP_<part> child to show; a name ending in "_003"
                    // activates SP_003. The same suffix later picks the special motion in
                    // SpecialSkill.
                    string[] skillName = m_Unit.EntrySkill.GetEntrySkill(5).Split('_');
                    string skillNo = skillName[skillName.Length - 1];
                    string spObjName = string.Format("MainData/SP/SP_{0}", skillNo);
                    Transform spObj = transform.Find(spObjName);
                    if (null != spObj)
                    {
                        spObj.gameObject.SetActive(true);
                    }
                    // The cut-in texture is read from FaceIcon/CutIn, which must exist for
                    // characters.
                    m_CutinTex = transform.Find("FaceIcon/CutIn").GetComponent<UITexture>().mainTexture;
                }

                //サーチ範囲設定
                m_SeachCollsion.SetType(m_Unit.NowStatus.Type);
                // Each search area is configured for the unit type. All three colliders then start
                // disabled; the AI switches them on only while searching.
                m_AttackSeachCollsion.SetType(m_Unit.NowStatus.Type);
                m_GimmickSeachCollsion.SetType(m_Unit.NowStatus.Type);
                //攻撃サーチを切っておく
                m_SeachCollider.enabled = false;
                // Starting with attack and gimmick search off keeps their results empty until the
                // AI or a WING state needs them.
                m_AttackSeachCollider.enabled = false;
                m_GimmickSeachCollider.enabled = false;

                //アタック情報
                foreach (UnitAttackCollsion attack in m_AttackCollsion)
                {
                    // Every attack hit box learns its owner and the owner's type before any attack
                    // is made.
                    attack.SendMessage("SetDamageInfo", GetComponent<UnitMain>());
                    attack.SendMessage("SetType", m_Unit.NowStatus.Type);
                }

                //HP表示色セット
                if (Status.TYPE.CHARACTER == m_Unit.NowStatus.Type)
                {
                    // Gauge style: characters get CHARACTER, normal enemies ENEMY01, and both boss
                    // attributes ENEMY02. Gimmicks get no gauge bar and are instead marked as
                    // grounded.
                    SetHitPointGauge((int)HitPointGauge.HPTYPE.CHARACTER);
                }
                else if (Status.TYPE.ENEMY == m_Unit.NowStatus.Type)
                {
                    if(m_Unit.Attribute.Type == Unit.ATTRIBUTE.ENEMY)
                    {
                        SetHitPointGauge((int)HitPointGauge.HPTYPE.ENEMY01);
                    }
                    else if (m_Unit.Attribute.Type == Unit.ATTRIBUTE.BOSS)
                    {
                        SetHitPointGauge((int)HitPointGauge.HPTYPE.ENEMY02);
                    }
                    else if (m_Unit.Attribute.Type == Unit.ATTRIBUTE.BOSS2)
                    {
                        SetHitPointGauge((int)HitPointGauge.HPTYPE.ENEMY02);
                    }
                }
                else if (Status.TYPE.GIMMICK == m_Unit.NowStatus.Type)
                {
                    // Gimmicks count as grounded from the start, so BendBackWard can finish for
                    // them without terrain contact.
                    m_CollsionGroundHit = true;
                }

                // Starts the idle motion before the battle begins.
                m_Motion.SendMotionPlay((int)MOTION_PATTERN.STADY);

                // Applies self-targeted weapon skill effects before the battle starts.
                StartSetWeaponSkill();
                //ステータスバルーンを生成
                m_BallonMotion = m_BattleCommon.StatusIcon.CreateStatusIcon(gameObject);
                // The status balloon is created for and bound to this object.
                m_BallonMotion.SetData(gameObject);

                // Size and capsule dimensions are recorded. UnitSize is the base scale reused by
                // INVERSION and by scale-change resets.
                m_Unit.NowStatus.UnitSize = transform.localScale.x;
                m_Unit.NowStatus.ColliderRadius = m_Motion.GetComponent<CapsuleCollider>().radius;
                m_Unit.NowStatus.ColliderHeight = m_Motion.GetComponent<CapsuleCollider>().height;

                //リスタート処理
                if (BattleData.Restart)
                {
                    // On a restart, states already held in NowStatus are reapplied to motion,
                    // colliders and icons.
                    Restart();
                }
                // Setup runs once, because NONE is left here.
                NEXT_SCENE();
                break;
            case SEQUENCE.INIT:
                // Battle logic is held until StartBattle is called.
                if(m_StartBattle)
                {
                    NEXT_SCENE();
                }
                break;
            case SEQUENCE.GAME:
                //ポーズ中
                if (m_Pause)
                {
                    // A pause freezes all per-frame work, including every timer.
                    break;
                }
                // The order matters: the AI picks an action, HitUpdate may then override it with a
                // flinch, revival or status action, and ActionUpdate runs whichever action is
                // current this frame.
                AIUpdate();
                HitUpdate();
                ActionUpdate();
                GaugeUpdate();
                StatusUpdate();

                // Camera clamping and the blink run after the action has moved the unit.
                CameraViewInMove();
                UnitShineUpdate();
                break;
            case SEQUENCE.GOAL:
                // After the goal only the current action keeps running, so a victory or idle
                // motion can play out while hits and AI stop.
                ActionUpdate();
                break;
            // END, RESET and VIEW have no per-frame work.
            case SEQUENCE.END:
                break;
            case SEQUENCE.RESET:
                break;
            case SEQUENCE.VIEW:
                break;
        }
    }

    /// <summary>
    /// 更新処理後に走る
    /// </summary>
    void LateUpdate()
    {
        // Contact flags are cleared after every Update, so each frame sees only contacts the
        // latest physics step reported.
        m_CollsionNearHit = false;
        m_CollsionFarHit = false;
        m_ApointHit = false;
        // Runs after the actions so the bounds correction applies to this frame's final position.
        PostionOffset();

    }

    void OnCollisionStay(Collision other)
    {
        // Colliders are matched by name, and several flags can be set from the same contact list.
        if (other.collider.name.Equals("coli_near"))
        {
            m_CollsionNearHit = true;
        }
        if (other.collider.name.Equals("coli_far"))
        {
            m_CollsionFarHit = true;
        }
        if (other.collider.name.Equals("coli_goal"))
        {
            // Touching the goal collider tells BattleMain the goal was reached; this needs
            // m_BattleMain to exist.
            m_BattleMain.ClearGoal = true;
        }
        if (null != m_ApointObject)
        {
            // Instance IDs compare the touched collider's object with the target object itself.
            if (other.collider.gameObject.GetInstanceID() == m_ApointObject.GetInstanceID())
            {
                m_ApointHit = true;
            }
        }

    }
    /// <summary>
    /// 衝突時処理
    /// </summary>
    /// <param name="other"></param>
    void OnCollisionEnter(Collision other)
    {
        // Any object carrying a TerrainCollider counts as ground.
        if (null != other.gameObject.GetComponent<TerrainCollider>())
        {
            m_CollsionGroundHit = true;
        }
    }
    /// <summary>
    /// 切り離し処理
    /// </summary>
    void OnCollisionExit(Collision other)
    {
        if (null == m_Unit) return;
        // Gimmicks keep their ground contact permanently.
        if (m_Unit.NowStatus.Type == Status.TYPE.GIMMICK) return;
        if (null != other.gameObject.GetComponent<TerrainCollider>())
        {
            m_CollsionGroundHit = false;
        }
    }

    /// <summary>
    /// 衝突動作
    /// </summary>
    /// <param name="v"></param>
   private void CollisonHitMove(Vector3 v)
	{
	    // While touching a near or far boundary, an impulse of +500 or -500 along z pushes the
	    // unit back. The x and y of the intended move are kept in the impulse.
	    if (m_CollsionNearHit)
        {
            v.z = 500.0f;
            rigidbody.AddForce(v, ForceMode.Impulse);
        }

        if (m_CollsionFarHit)
        {
            v.z = -500.0f;
            rigidbody.AddForce(v, ForceMode.Impulse);
        }
	}

   /// <summary>
   /// Recovers units that left the playfield. Below y -5 the unit is put back at y 1; otherwise,
   /// outside the stage's near-to-far z band, z is reset to 0. For example, (3, -6, 2) becomes (3,
   /// 1, 2).
   /// </summary>
   private void PostionOffset()
   {
       if (null == m_BattleMain) return;
       // GetPos reads the motion's position while its motion is not playing, so the check follows
       // whichever transform GetPos reports.
       if (-5.0f > GetPos().y)
       {
           SetPos(new Vector3(GetPos().x, 1.0f, GetPos().z));
       }
       else if (m_BattleMain.GetStage.NearPosZ > GetPos().z || 
                m_BattleMain.GetStage.FarPosZ < GetPos().z)
       {
           SetPos(new Vector3(GetPos().x, GetPos().y, 0.0f));
       }

   }

   /// <summary>
   /// ターゲットの位置へ移動
   /// </summary>
   public void UnitTargetWarp()
   {
       // Does nothing without a target. Otherwise it snaps to the target's world position.
       if (null == m_ApointObject) return;
       SetPos(m_ApointObject.transform.position);
   }
   /// <summary>
   /// カメラの画面内に移動
   /// </summary>
   private void CameraViewInMove()
   {
       // Keeps living non-gimmick units on screen horizontally.
       if (m_Unit.NowStatus.Type == Status.TYPE.GIMMICK) return;
       if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN)) return;
       if (null == Camera.main) return;
       Vector3 vec = Camera.main.WorldToViewportPoint(transform.position);
       // Left clamp in viewport units: -0.1 for characters and -0.3 for enemies, so enemies may
       // sit further beyond the left edge.
       float zoom = -0.1f;
       if(m_Unit.NowStatus.Type == Status.TYPE.ENEMY)
       {
           zoom *= 3;
       }
       // The left-view flag turns on below -0.1 and off only above 0.1, so a unit near the edge
       // does not flicker between states.
       if (vec.x < -0.1f)
       {
           m_ViewLeftUnit = true;
       }
       else if (vec.x > 0.1f)
       {
           m_ViewLeftUnit = false;
       }
       // Only x is clamped, by converting the clamped viewport point back to world space; y and z
       // keep the current position.
       if (vec.x < zoom)
       {
           vec.x = zoom;
           Vector3 tergetPos = Camera.main.ViewportToWorldPoint(vec);
           transform.localPosition = new Vector3(tergetPos.x, transform.position.y, transform.position.z);
       }
       //もし味方なら
       if (m_Unit.NowStatus.Type == Status.TYPE.CHARACTER)
       {
           // Characters are also held inside 0.9 on the right.
           float maxzoom = 0.9f;

           if (vec.x > maxzoom)
           {
               vec.x = maxzoom;
               Vector3 tergetPos = Camera.main.ViewportToWorldPoint(vec);
               transform.localPosition = new Vector3(tergetPos.x, transform.position.y, transform.position.z);
           }
       }
   }

   /// <summary>
   /// True when an outside-commanded move has carried the unit past the left screen edge (viewport
   /// x below 0). The move flows stop when it returns true.
   /// </summary>
   private bool GetCameraViewMove()
   {
       //味方の移動中じゃないと反応しない
       if (false == m_OperationMove) return false;
       if (null == Camera.main) return false;
       Vector3 vec = Camera.main.WorldToViewportPoint(transform.position);

       if (0.0f > vec.x)
       {
           return true;
       }
       return false;
   }

   /// <summary>
   /// Returns true when obj is null or its viewport x lies strictly between 0.1 and 1.0, that is,
   /// on screen. The AI acts only while this holds for its own object.
   /// </summary>
   private bool ViewOutside(GameObject obj)
   {
       if (null == obj) return true;
       Vector3 pos = Camera.main.WorldToViewportPoint(obj.transform.position);
       if (0.1f < pos.x && 1.0f > pos.x)
       {
           return true;
       }
       return false;
   }

   /// <summary>
   /// True when obj is null or its viewport x lies outside -0.3 to 1.3. Targets slightly off screen
   /// still count as in view.
   /// </summary>
   private bool SeachViewOutside(GameObject obj)
   {
       if (null == obj) return true;       
       Vector3 pos = Camera.main.WorldToViewportPoint(obj.transform.position);

       if (-0.3f < pos.x && 1.3f > pos.x)
       {
           return false;
       }
       return true;
   }

    /// <summary>
    /// Releases INIT; the unit enters GAME on its next Update.
    /// </summary>
    public void StartBattle()
    {
        m_StartBattle = true;
    }

    /// <summary>
    /// Replaces the default weapon model under MainData/Weapon with the given object. It then
    /// copies the new weapon's box collider centre and size onto the AttackLine hit box.
    /// </summary>
    public void ChangeWeapon(GameObject weapon)
    {
        if (null == weapon) return;
        GameObject mainObj = transform.FindChild("MainData").FindChild("Weapon").gameObject;
        if (mainObj == null) return;

        // The WeaponDefault child must exist; Unity removes it at the end of this frame.
        DestroyObject(mainObj.transform.FindChild("WeaponDefault").gameObject);

        weapon.transform.parent = mainObj.transform;
        weapon.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        weapon.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

        GameObject attackObj = transform.FindChild("MainData").FindChild("AttackLine").gameObject;
        // GetComponentInChildren skips inactive objects by default, so an inactive AttackLine is
        // switched on briefly to reach its collider and then switched off again.
        if (attackObj.activeSelf)
        {
            attackObj.GetComponentInChildren<BoxCollider>().center = weapon.GetComponentInChildren<BoxCollider>().center;
            attackObj.GetComponentInChildren<BoxCollider>().size = weapon.GetComponentInChildren<BoxCollider>().size;
        }
        else
        {
            attackObj.SetActive(true);
            attackObj.GetComponentInChildren<BoxCollider>().center = weapon.GetComponentInChildren<BoxCollider>().center;
            attackObj.GetComponentInChildren<BoxCollider>().size = weapon.GetComponentInChildren<BoxCollider>().size;
            attackObj.SetActive(false);
        }
    }

    /// <summary>
    /// ロックオンエフェクトを付属させる
    /// </summary>
    public void LockOnAttachObject(GameObject obj)
    {
        // Only one lock-on effect is kept: any previous instance is destroyed before the new copy
        // is made.
        if(null != m_LockOnObj)
        {
            Destroy(m_LockOnObj);
        }
        m_LockOnObj = (GameObject)Instantiate(obj);
        GameObject mainObj = transform.FindChild("MainData").gameObject;
        m_LockOnObj.transform.parent = mainObj.transform;
        // The effect sits 0.1 above MainData's origin.
        m_LockOnObj.transform.localPosition = new Vector3(0.0f, 0.1f, 0.0f);
        m_LockOnObj.SetActive(true);
        // Attaching a lock-on also starts the 2-second blink.
        UnitShineStart();
    }
    /// <summary>
    /// 敵用ロックオンエフェクトを付属させる
    /// </summary>
    /// <param name="obj"></param>
    public void LockOnEnemyAttachObject(GameObject obj)
    {
        if (null != m_LockOnObj)
        {
            Destroy(m_LockOnObj);
        }
        m_LockOnObj = (GameObject)Instantiate(obj);
        GameObject mainObj = transform.FindChild("MainData").gameObject;
        m_LockOnObj.transform.parent = mainObj.transform;
        m_LockOnObj.transform.localPosition = new Vector3(0.0f, 0.1f, 0.0f);
        m_LockOnObj.SetActive(true);
        // The Arrow child is pushed back along z by the height of the first child box collider
        // plus one; a height of 2 puts it at z -3.
        BoxCollider bc = GetComponentInChildren<BoxCollider>();
        float localPosZ = bc.size.y + 1.0f;
        m_LockOnObj.transform.FindChild("Arrow").localPosition = new Vector3(0.0f, 0.0f, -localPosZ);
        UnitShineStart();
    }
    /// <summary>
    /// ロックオンエフェクトを外す
    /// </summary>
    public void LockOnDetachObject()
    {
        // Removes the effect and ends the blink, which sets every sprite colour back to white.
        Destroy(m_LockOnObj);
        UnitShineend();
    }

    /// <summary>
    /// ヒット時間計測
    /// </summary>
    private void HitUpdate()
    {
        // Turns all hits queued in the five slots into HP changes, effects, knockback and actions.
        // It runs each GAME frame after AIUpdate.
        int damage = 0;
        int hiteffecntNo = 0;
        //無敵状態
        if (0.0f < m_Invincible)
        {
            m_Invincible -= m_BattleMain.DeltaTime();
            if (0.0f > m_Invincible) m_Invincible = 0.0f;
        }

        //一度リセット
        for (int j = 0; j < m_HitFlag.Length; j++)
        {
            m_HitFlag[j] = false;
            m_WeaponHitFlag[j] = false;
        }
        for (int j = 0; j < m_GoodStatusFlag.Length; j++)
        {
            m_GoodStatusFlag[j] = false;
        }
        for (int j = 0; j < m_BadStatusFlag.Length; j++)
        {
            m_BadStatusFlag[j] = false;
        }

        //ダウン時無敵
        if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
        {
            //蘇生専用判定
            for (int i = 0; i < m_HitInfo.Length; i++)
            {
                if (m_HitInfo[i].GetHitFlag((int)AttackPattern.SupportCategory.ADD_STATUS_PATTERN))
                {
                    if (m_HitInfo[i].DamageInfo.SkillData.SupportPattern == 111)
                    {
                        m_RevialHeal = BattleMath.Healing(m_HitInfo[i].DamageInfo.Unit, m_Unit, m_HitInfo[i].DamageInfo.SkillData);
                        RevialEffect();
                        m_HitInfo[i].ResetHitFlag();
                        SetAction(ACTION_KIND.REVIVAL);
                        break;
                    }
                }
            }
            //もう処理しない
            return;
        }
        // Knockback restarts from zero each frame and is summed by SetHitUnit.
        m_HitMove = Vector3.zero;
        //ヒットパターンを処理
        for (int i = 0; i < m_HitInfo.Length; i++)
        {
            //状態正常化時間に加算
            if (0.0f < m_HitInfo[i].BindTime)
            {
                m_HitInfo[i].BindTime -= m_BattleMain.DeltaTime();
                if (0.0f > m_HitInfo[i].BindTime)
                {
                    m_HitInfo[i].BindTime = 0.0f;
                }
            }
            // If an earlier slot in this loop put the unit down, later slots are dropped.
            if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
            {
                //判定を受け取らない
                m_HitInfo[i].ResetHitFlag();
                continue;
            }
            //ユニットから受ける
            damage += SetHitUnit(m_HitInfo[i], ref m_HitFlag, ref m_GoodStatusFlag, ref m_BadStatusFlag, ref hiteffecntNo);
            //武器から受ける
            SetHitWeapon(m_HitInfo[i], ref m_WeaponHitFlag, ref m_GoodStatusFlag, ref m_BadStatusFlag);
        }
        //ダメージ
        if (m_HitFlag[(int)AttackPattern.Category.ATTACK_PATTERN])
        {
            //ガードの時はエフェクト
            if (m_Unit.NowStatus.Gard)
            {
                // A guarded hit shows the guard effect and clears the attack flag, so
                // GetAttackHitFlag reports false. The HP change from SetHitUnit still stands.
                GardEffect();
                m_HitFlag[(int)AttackPattern.Category.ATTACK_PATTERN] = false;
            }
            else
            {
                HitEffect(hiteffecntNo);
            }
            
            //当たり判定の
            m_HitPointGauge.SetHp(BattleMath.GetNowHpPercent(m_Unit));
            // Fraction of max HP lost this frame; above 5% the unit flinches. With 1000 max HP, 60
            // damage is 0.06 and flinches, while 40 is 0.04 and flinches only if HP reached zero.
            float hitpointper = (float)damage / (float)m_Unit.NowStatus.MaxHitPoint;
            if (hitpointper > 0.05f)
            {
                //脅威パーセントでのけぞり
                //停止状態は無効
                if (false == m_Unit.NowStatus.GetBadState(Status.BADDTATUS.STOP) && m_Unit.NowStatus.Type != Status.TYPE.GIMMICK)
                {
                    // SetAction can refuse, for example during a special or a guard, and then no
                    // knockback impulse is applied.
                    if (SetAction(ACTION_KIND.BEND_BACKWARD))
                    {
                        rigidbody.AddForce(m_HitMove, ForceMode.Impulse);
                    }
                }
                else
                {
                    // Stopped units and gimmicks never flinch from damage alone. They still enter
                    // BEND_BACKWARD at zero HP, which leads on to DOWN.
                    if (0 >= m_Unit.NowStatus.HitPoint)
                    {
                        SetAction(ACTION_KIND.BEND_BACKWARD);
                    }
                }
            }
            else
            {
                if (0 >= m_Unit.NowStatus.HitPoint)
                {
                    if (SetAction(ACTION_KIND.BEND_BACKWARD))
                    {
                        rigidbody.AddForce(m_HitMove, ForceMode.Impulse);
                    }
                }
            }

            // A BOSS2 unit reaching zero HP turns off BattleMain's scroll stop.
            if (Unit.ATTRIBUTE.BOSS2 == m_Unit.Attribute.Type &&
                0 >= m_Unit.NowStatus.HitPoint)
            {
                m_BattleMain.ScrollStopOff();
            }

            //睡眠解除
            if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.SLEEP))
            {
                // A hit wakes a sleeping unit with a 10% chance by cutting its sleep timer to 0.1
                // s. A roll of 7 wakes it; a roll of 10 or more does not.
                int r = UnityEngine.Random.Range(0, 100);
                if (10 > r)
                {
                    m_Unit.NowStatus.SetBadStateTime(Status.BADDTATUS.SLEEP, 0.1f);
                }
            }

        }
        //HP回復
        if (m_HitFlag[(int)AttackPattern.Category.HEALING_PATTERN])
        {
            // Heal effect and gauge refresh, whether the heal came from a direct heal or from a
            // good state such as REGEN or ABSORPTION.
            HealEffect();
            m_HitPointGauge.SetHp(BattleMath.GetNowHpPercent(m_Unit));
        }
        //サポート回復
        if (m_HitFlag[(int)AttackPattern.SupportCategory.CURE_PATTERN])
        {
            // A cure plays its own effect and refreshes the gauge.
            MedicalEffect();
            m_HitPointGauge.SetHp(BattleMath.GetNowHpPercent(m_Unit));
        }
        //悪状態
        if (m_HitFlag[(int)AttackPattern.SupportCategory.BAD_STATUS_PATTERN])
        {
            // For each bad state newly applied this frame, its effect plays and a speech window
            // opens: SLEEP has its own line and every other state shares BAD_STATE.
            for (int state = 0; state < m_BadStatusFlag.Length; state++)
            {
                if (m_BadStatusFlag[state])
                {
                    switch (state)
                    {
                        case (int)Status.BADDTATUS.POIZON:
                            PoizonEffect();
                            break;
                        case (int)Status.BADDTATUS.ANGER:
                            break;
                        case (int)Status.BADDTATUS.STUN:
                            StunEffect();
                            break;
                        case (int)Status.BADDTATUS.SLOW:
                            break;
                        case (int)Status.BADDTATUS.PARALYSIS:
                            break;
                        case (int)Status.BADDTATUS.SLEEP:
                            SleepEffect();
                            break;
                        case (int)Status.BADDTATUS.FREEZ:
                            FreezEffect();
                            break;
                        case (int)Status.BADDTATUS.STOP:
                            StopEffect();
                            break;
                        case (int)Status.BADDTATUS.INVERSION:
                            CarnivalEffect();
                            break;
                    }

                    if ((int)Status.BADDTATUS.SLEEP == state)
                    {
                        m_BattleMain.SetWindowData(m_Unit, BattleSpeech.TYPE.SLEEP);
                    }
                    else
                    {
                        m_BattleMain.SetWindowData(m_Unit, BattleSpeech.TYPE.BAD_STATE);
                    }
                }
            }
        }
        //良状態
        if (m_HitFlag[(int)AttackPattern.SupportCategory.ADD_STATUS_PATTERN])
        {
            // Any newly applied good state shows the GOOD_STATE speech.
            m_BattleMain.SetWindowData(m_Unit, BattleSpeech.TYPE.GOOD_STATE);
            // WING enables the gimmick search collider until GoodStatusReset turns it off.
            if (m_GoodStatusFlag[(int)Status.GOODDTATUS.WING])
            {
                m_GimmickSeachCollider.enabled = true;
            }
        }

        //ステータス低下
        if (m_HitFlag[(int)AttackPattern.SupportCategory.DEL_STATUS_PATTERN])
        {
            // Stat-down and stat-up effects play once per frame, however many slots caused them.
            StatusDownEffect();
        }
        if (m_HitFlag[(int)AttackPattern.SupportCategory.UP_STATUS_PATTERN])
        {
            StatusUpEffect();
        }

    }
    /// <summary>
    /// 武器から受けるステータス変化
    /// </summary>
    /// <param name="info"></param>
    private void SetHitWeapon(HitInfo info, ref bool[] hit, ref bool[] good, ref bool[] bad)
    {
        // Moves weapon-skill hit flags from the slot into this frame's weapon summary and applies
        // the attacker's weapon skill to this unit for stat changes and bad states. The good and
        // bad arrays are not written here.
        if (null == info.DamageInfo) return;
        // Requires the attacker to have a weapon and a weapon skill; otherwise nothing from this
        // slot's weapon flags is handled.
        if (null == info.DamageInfo.Unit.Weapon) return;
        Skill skill = info.DamageInfo.Unit.NowStatus.WeaponSkill;
        if (null == skill) return;
        //通常攻撃
        if (info.GetWeaponHitFlag((int)AttackPattern.Category.ATTACK_PATTERN))
        {
            // Each handled weapon flag is cleared in the slot so it is not processed again next
            // frame.
            info.SetWeaponHitFlag((int)AttackPattern.Category.ATTACK_PATTERN, false);
            hit[(int)AttackPattern.Category.ATTACK_PATTERN] = true;
        }
        //回復
        if (info.GetWeaponHitFlag((int)AttackPattern.Category.HEALING_PATTERN))
        {
            info.SetWeaponHitFlag((int)AttackPattern.Category.HEALING_PATTERN, false);
            hit[(int)AttackPattern.Category.HEALING_PATTERN] = true;
        }

        //回復
        if (info.GetWeaponHitFlag((int)AttackPattern.SupportCategory.CURE_PATTERN))
        {
            info.SetWeaponHitFlag((int)AttackPattern.SupportCategory.CURE_PATTERN, false);
            hit[(int)AttackPattern.SupportCategory.CURE_PATTERN] = true;
        }

        //UP状態
        if (info.GetWeaponHitFlag((int)AttackPattern.SupportCategory.UP_STATUS_PATTERN))
        {
            // Stat up and stat down both go through BattleMath.StatusChange with the attacker's
            // weapon skill.
            BattleMath.StatusChange(skill, m_Unit, false);
            info.SetWeaponHitFlag((int)AttackPattern.SupportCategory.UP_STATUS_PATTERN, false);
            hit[(int)AttackPattern.SupportCategory.UP_STATUS_PATTERN] = true;
        }
        //DOWN状態
        if (info.GetWeaponHitFlag((int)AttackPattern.SupportCategory.DEL_STATUS_PATTERN))
        {
            BattleMath.StatusChange(skill, m_Unit, false);
            info.SetWeaponHitFlag((int)AttackPattern.SupportCategory.DEL_STATUS_PATTERN, false);
            hit[(int)AttackPattern.SupportCategory.DEL_STATUS_PATTERN] = true;
        }

        //良状態
        if (info.GetWeaponHitFlag((int)AttackPattern.SupportCategory.ADD_STATUS_PATTERN))
        {
            info.SetHitFlag((int)AttackPattern.SupportCategory.ADD_STATUS_PATTERN, false);
            hit[(int)AttackPattern.SupportCategory.ADD_STATUS_PATTERN] = true;
        }
        //悪状態
        if (info.GetWeaponHitFlag((int)AttackPattern.SupportCategory.BAD_STATUS_PATTERN))
        {
            // The bad-status category is recorded whether or not BattleMath.BadStatus reports
            // success.
            if (BattleMath.BadStatus(skill, m_Unit))
            {
            }
            info.SetWeaponHitFlag((int)AttackPattern.SupportCategory.BAD_STATUS_PATTERN, false);
            hit[(int)AttackPattern.SupportCategory.BAD_STATUS_PATTERN] = true;
        }
    }

    /// <summary>
    /// Applies one slot's unit-sourced hit and returns the damage dealt, 0 when there was no
    /// attack. Each handled flag is cleared in info, and hit, good and bad record the categories
    /// for HitUpdate to react to.
    /// </summary>
    private int SetHitUnit(HitInfo info, ref bool[] hit, ref bool[] good, ref bool[] bad, ref int hiteffectno)
    {
        int retDamage = 0;
        //通常攻撃
        if (info.GetHitFlag((int)AttackPattern.Category.ATTACK_PATTERN))
        {
            //復讐の刃攻撃力UP
            if (false == m_Unit.NowStatus.GetGoodState(Status.GOODDTATUS.REVENGEBLADE) &&
                0 < m_Unit.NowStatus.RevengeTatalHp)
            {
                // Shows the revenge effect when revenge damage is stored but the REVENGEBLADE
                // state itself is not active.
                RevengeEffect();
            }

            //ダメージ
            retDamage = BattleMath.Damage(info.DamageInfo.Unit, m_Unit, info.DamageInfo.SkillData);
            //ダメージ
            BattleMath.SetHitPoint(m_Unit, -retDamage);

            // The attacker's special gauge is charged by its own charge rate unless its current
            // skill has type 5. SpecialSkill assigns type 5 to every special, so specials do not
            // refill the gauge.
            if (info.DamageInfo.Unit.NowStatus.NowSkill.SkillType != 5)
            {
                BattleMath.SpecialSkillGaugeAdd(info.DamageInfo.Unit, info.DamageInfo.Unit.NowStatus.SpGaugecharge);
            }
            //ダメージ表示
            DamageDisp(retDamage);

            //オブジェクト保持
            m_AICounterObject = info.DamageInfo.Object;

            // Clearing the flag stops the same slot from dealing damage again next frame.
            info.SetHitFlag((int)AttackPattern.Category.ATTACK_PATTERN, false);
            //0になる時
            if (TutorialProgress.CurrentPhaseNo.Value == 3)
            {
                // In tutorial phase 3, a BOSS enemy is held at 1 HP by normal hits but set to 0 HP
                // by any hit from a type-5 skill. Other enemies are not protected, and non-enemy
                // units are held at 1 HP.
                if (Status.TYPE.ENEMY == m_Unit.NowStatus.Type)
                {
                    //ボスの時
                    if (Unit.ATTRIBUTE.BOSS == m_Unit.Attribute.Type)
                    {
                        //スペシャルからは受けない
                        if (info.DamageInfo.Unit.NowStatus.NowSkill.SkillType != 5)
                        {
                            if (0 >= m_Unit.NowStatus.HitPoint)
                            {
                                m_Unit.NowStatus.HitPoint = 1;
                            }
                        }
                        else if (info.DamageInfo.Unit.NowStatus.NowSkill.SkillType == 5)
                        {
                            m_Unit.NowStatus.HitPoint = 0;
                        }
                    }
                }
                else if (0 >= m_Unit.NowStatus.HitPoint)
                {
                    m_Unit.NowStatus.HitPoint = 1;
                }
            }
            else if (TutorialProgress.CurrentPhaseNo.Value == 8)
            {
                // Tutorial phase 8 keeps characters alive at 1 HP.
                if (Status.TYPE.CHARACTER == m_Unit.NowStatus.Type)
                {
                    if (0 >= m_Unit.NowStatus.HitPoint)
                    {
                        m_Unit.NowStatus.HitPoint = 1;
                    }
                }
            }
            else if (TutorialProgress.CurrentPhaseNo.Value == 17)
            {
                // Tutorial phase 17 keeps enemies at 1 HP unless the attacker's current skill type
                // is 7.
                if (Status.TYPE.ENEMY == m_Unit.NowStatus.Type)
                {
                    //エネミーの通常攻撃じゃない場合
                    if(7 != info.DamageInfo.Unit.NowStatus.NowSkill.SkillType)
                    {
                        if (0 >= m_Unit.NowStatus.HitPoint)
                        {
                            m_Unit.NowStatus.HitPoint = 1;
                        }
                    }                   
                }
            }
            //倒れる時
            if (0 >= m_Unit.NowStatus.HitPoint)
            {
                // On a lethal hit the push vector is added, the whole accumulated knockback is
                // scaled by 1.5 and DOWN is set. The action switch itself happens back in
                // HitUpdate.
                m_HitMove += info.DamageInfo.PushVector;
                m_HitMove *= 1.5f;
                m_Unit.NowStatus.SetBadState(Status.BADDTATUS.DOWN, true);
                
                //当たり判定の設定
                if (Status.TYPE.GIMMICK == m_Unit.NowStatus.Type)
                {
                    // Defeat counters rise at the moment of the lethal hit; the object is
                    // destroyed later, in Down.
                    BattleData.GetBattleInfo().ClearGimmickCount++;
                }
                else if(Status.TYPE.ENEMY == m_Unit.NowStatus.Type)
                {
                    if(Unit.ATTRIBUTE.ENEMY == m_Unit.Attribute.Type)
                    {
                        // For enemy defeats the speech window belongs to the attacker.
                        m_BattleMain.SetWindowData(info.DamageInfo.Unit, BattleSpeech.TYPE.ENEMY_DOWN);
                    }
                    else if (Unit.ATTRIBUTE.BOSS == m_Unit.Attribute.Type)
                    {
                        m_BattleMain.SetWindowData(info.DamageInfo.Unit, BattleSpeech.TYPE.BOSS_DOWN);
                    }
                    else if (Unit.ATTRIBUTE.BOSS2 == m_Unit.Attribute.Type)
                    {
                        m_BattleMain.SetWindowData(info.DamageInfo.Unit, BattleSpeech.TYPE.BOSS_DOWN);
                    }

                    // When a character finishes an enemy, BonusSkillFinish records whether the
                    // finishing skill's type was 5 or 7. Defeats by non-characters leave it
                    // unchanged.
                    if (Status.TYPE.CHARACTER == info.DamageInfo.Unit.NowStatus.Type)
                    {
                        if (5 == info.DamageInfo.Unit.NowStatus.NowSkill.SkillType ||
                            7 == info.DamageInfo.Unit.NowStatus.NowSkill.SkillType)
                        {
                            BattleData.GetBattleInfo().BonusSkillFinish = true;
                        }
                        else
                        {
                            BattleData.GetBattleInfo().BonusSkillFinish = false;
                        }
                    }

                    BattleData.GetBattleInfo().ClearEnemyCount++;
                    // Tells BattleMain which enemy was cleared last.
                    m_BattleMain.ClearEnemy = this;
                }                
            }
            else
            {
                // A non-lethal hit adds the push vector unscaled.
                m_HitMove += info.DamageInfo.PushVector;
                // Enemy or gimmick attackers make the target speak: a guard line while guarding,
                // otherwise a damage line chosen by the attacker's attribute. Character attackers
                // speak their own hit line.
                if (Status.TYPE.ENEMY == info.DamageInfo.Unit.NowStatus.Type || 
                        Status.TYPE.GIMMICK == info.DamageInfo.Unit.NowStatus.Type)
                {
                    if (m_Unit.NowStatus.Gard)
                    {
                        m_BattleMain.SetWindowData(m_Unit, BattleSpeech.TYPE.GARD_HIT);
                    }
                    else if (Unit.ATTRIBUTE.ENEMY == info.DamageInfo.Unit.Attribute.Type)
                    {
                        m_BattleMain.SetWindowData(m_Unit, BattleSpeech.TYPE.DAMAGE);
                    }
                    else if (Unit.ATTRIBUTE.BOSS == info.DamageInfo.Unit.Attribute.Type)
                    {
                        m_BattleMain.SetWindowData(m_Unit, BattleSpeech.TYPE.BOSS_DAMAGE);
                    }
                    else if (Unit.ATTRIBUTE.BOSS2 == info.DamageInfo.Unit.Attribute.Type)
                    {
                        m_BattleMain.SetWindowData(m_Unit, BattleSpeech.TYPE.BOSS_DAMAGE);
                    }
                }
                else if (Status.TYPE.CHARACTER == info.DamageInfo.Unit.NowStatus.Type)
                {
                    m_BattleMain.SetWindowData(info.DamageInfo.Unit, BattleSpeech.TYPE.ATTACK_HIT);
                }
            }
            //サウンド
            if (m_Unit.NowStatus.Gard)
            {
                // Guarding plays a fixed sound. Otherwise the attacker's sound set plays a
                // critical or normal hit, using BattleMath.Critical as left by the Damage call
                // above.
                SoundManager.Instance.PlaySE("SE_039", false);
            }
            else if (BattleMath.Critical)
            {
                info.DamageInfo.UnitSe.SePlay(UnitSe.SE_TYPE.CRITICAL);
            }
            else
            {
                info.DamageInfo.UnitSe.SePlay(UnitSe.SE_TYPE.HIT);
            }

            //着弾エフェクトNO一致のエフェクトを代入
            hiteffectno = info.DamageInfo.SkillData.HitEffectNo;

            // Marks that an attack landed, for HitUpdate's effect, gauge and flinch handling.
            hit[(int)AttackPattern.Category.ATTACK_PATTERN] = true;

            //リーエフェクト発生
            if (info.DamageInfo.Unit.NowStatus.GetGoodState(Status.GOODDTATUS.RIES))
            {
                // RIES heals the attacker by its RiesHp share of the damage, truncated; 200 damage
                // at 0.1 heals 20. The heal and its effect are sent by message to the attacker's
                // UnitMain, with the effect starting at this unit's mid-height.
                int heal = (int)((float)retDamage * info.DamageInfo.Unit.NowStatus.RiesHp);
                info.DamageInfo.Object.GetComponentInParent<UnitMain>().SendMessage("RiesProcess", heal);
                Vector3 pos = transform.position;
                pos += new Vector3(0.0f, GetComponentInChildren<BoxCollider>().size.y * 0.5f, 0.0f);
                info.DamageInfo.Object.GetComponentInParent<UnitMain>().SendMessage("RiesEffect", pos);
            }
            // SP_GAIN sends the attacker its GainSp amount of special gauge, plus an effect
            // travelling from this unit.
            if (info.DamageInfo.Unit.NowStatus.GetGoodState(Status.GOODDTATUS.SP_GAIN))
            {
                float result = info.DamageInfo.Unit.NowStatus.GainSp;
                info.DamageInfo.Object.GetComponentInParent<UnitMain>().SendMessage("GainProcess", result);
                Vector3 pos = transform.position;
                pos += new Vector3(0.0f, GetComponentInChildren<BoxCollider>().size.y * 0.5f, 0.0f);
                info.DamageInfo.Object.GetComponentInParent<UnitMain>().SendMessage("GainEffect", pos);
            }
            // HOLY sends the attacker a fixed HolyHp heal, independent of the damage dealt.
            if (info.DamageInfo.Unit.NowStatus.GetGoodState(Status.GOODDTATUS.SP_HOLY))
            {
                info.DamageInfo.Object.GetComponentInParent<UnitMain>().SendMessage("HolyProcess", info.DamageInfo.Unit.NowStatus.HolyHp);
            }

            
            //復讐の刃攻撃力UP
            if (m_Unit.NowStatus.GetGoodState(Status.GOODDTATUS.REVENGEBLADE))
            {
                // REVENGEBLADE stores a share of the damage taken, capped at twice max HP; with
                // 500 max HP the store never exceeds 1000.
                m_Unit.NowStatus.RevengeTatalHp += (int)((float)retDamage * m_Unit.NowStatus.RevengeDamage);
                int overHp = m_Unit.NowStatus.MaxHitPoint * 2;
                if (overHp < m_Unit.NowStatus.RevengeTatalHp) m_Unit.NowStatus.RevengeTatalHp = overHp;
            }
        }
        //回復
        if (info.GetHitFlag((int)AttackPattern.Category.HEALING_PATTERN))
        {
            // STRONGBODY blocks direct healing: the flag is cleared without healing and without
            // marking the category.
            if (m_Unit.NowStatus.GetGoodState(Status.GOODDTATUS.STRONGBODY))
            {
                info.SetHitFlag((int)AttackPattern.Category.HEALING_PATTERN, false);
            }
            else
            {
                // The heal amount comes from the caster, this unit and the skill, and is shown as
                // a floating number.
                int heal = BattleMath.Healing(info.DamageInfo.Unit, m_Unit, info.DamageInfo.SkillData);
                //ダメージ
                BattleMath.SetHitPoint(m_Unit, heal);
                //ヒールダメージ表示
                HealDamageDisp(heal);
                info.SetHitFlag((int)AttackPattern.Category.HEALING_PATTERN, false);
                hit[(int)AttackPattern.Category.HEALING_PATTERN] = true;
            }
        }
        //治療
        if (info.GetHitFlag((int)AttackPattern.SupportCategory.CURE_PATTERN))
        {
            // A cure heals only without STRONGBODY but always clears every bad state.
            if (false == m_Unit.NowStatus.GetGoodState(Status.GOODDTATUS.STRONGBODY))
            {
                int heal = BattleMath.Healing(info.DamageInfo.Unit, m_Unit, info.DamageInfo.SkillData);
                //ダメージ
                BattleMath.SetHitPoint(m_Unit, heal);
                //ヒールダメージ表示
                HealDamageDisp(heal);
            }

            info.SetHitFlag((int)AttackPattern.SupportCategory.CURE_PATTERN, false);
            AllBadStatusReset();
            hit[(int)AttackPattern.SupportCategory.CURE_PATTERN] = true;
        }
        //UP状態
        if (info.GetHitFlag((int)AttackPattern.SupportCategory.UP_STATUS_PATTERN))
        {
            // Stat up and stat down both go through BattleMath.StatusChange with the skill that
            // hit.
            BattleMath.StatusChange(info.DamageInfo.SkillData, m_Unit, false);
            info.SetHitFlag((int)AttackPattern.SupportCategory.UP_STATUS_PATTERN, false);
            hit[(int)AttackPattern.SupportCategory.UP_STATUS_PATTERN] = true;
        }
        //DOWN状態
        if (info.GetHitFlag((int)AttackPattern.SupportCategory.DEL_STATUS_PATTERN))
        {
            BattleMath.StatusChange(info.DamageInfo.SkillData, m_Unit, false);
            info.SetHitFlag((int)AttackPattern.SupportCategory.DEL_STATUS_PATTERN, false);
            hit[(int)AttackPattern.SupportCategory.DEL_STATUS_PATTERN] = true;
        }
        //良状態
        if (info.GetHitFlag((int)AttackPattern.SupportCategory.ADD_STATUS_PATTERN))
        {
            // STRONGBODY is noted before the roll, so a first application can heal once while
            // reapplying it does not.
            bool hadStrongBody = false;
            if (m_Unit.NowStatus.GetGoodState(Status.GOODDTATUS.STRONGBODY))
            {
                hadStrongBody = true;
            }
            // The state applies only when BattleMath.GoodStatus succeeds. Support patterns of 100
            // and above map to good states by subtracting 100.
            if (BattleMath.GoodStatus(info.DamageInfo.SkillData, m_Unit))
            {
                switch (info.DamageInfo.SkillData.SupportPattern - 100)
                {
                    // STRONGBODY retimes the motion to battle speed plus ActionSpeed minus one;
                    // 1.0 + 1.2 - 1 gives 1.2. It heals only when it was not already active.
                    case (int)Status.GOODDTATUS.STRONGBODY:
                        //移動スピードアップ立ち上げ
                        m_Motion.SpeedChange(m_BattleMain.GetBattleSpeed + m_Unit.NowStatus.ActionSpeed - 1.0f);
                        if (false == hadStrongBody)
                        {
                            int heal = BattleMath.Healing(info.DamageInfo.Unit, m_Unit, info.DamageInfo.SkillData);
                            //ダメージ
                            BattleMath.SetHitPoint(m_Unit, heal);
                            //ヒールダメージ表示
                            HealDamageDisp(heal);
                            //再生成
                            hit[(int)AttackPattern.Category.HEALING_PATTERN] = true;
                        }
                        break;
                    // REGEN heals over time in StatusUpdate; here it only triggers the heal
                    // effect.
                    case (int)Status.GOODDTATUS.REGEN:
                        hit[(int)AttackPattern.Category.HEALING_PATTERN] = true;
                        break;
                    // ABSORPTION heals at once and triggers the heal effect.
                    case (int)Status.GOODDTATUS.ABSORPTION:
                        {
                            int heal = BattleMath.Healing(info.DamageInfo.Unit, m_Unit, info.DamageInfo.SkillData);
                            //ダメージ
                            BattleMath.SetHitPoint(m_Unit, heal);
                            //ヒールダメージ表示
                            HealDamageDisp(heal);
                            //再生成
                            hit[(int)AttackPattern.Category.HEALING_PATTERN] = true;
                        }
                        break;
                }
                // good is indexed by pattern minus 100, so good support patterns must stay below
                // 114.
                good[info.DamageInfo.SkillData.SupportPattern - 100] = true;
                hit[(int)AttackPattern.SupportCategory.ADD_STATUS_PATTERN] = true;
                //ステータスバルーン起動
                m_BallonMotion.SetGoodIcon(info.DamageInfo.SkillData.SupportPattern - 100);
            }
            info.SetHitFlag((int)AttackPattern.SupportCategory.ADD_STATUS_PATTERN, false);
        }
        //悪状態
        if (info.GetHitFlag((int)AttackPattern.SupportCategory.BAD_STATUS_PATTERN))
        {
            if (BattleMath.BadStatus(info.DamageInfo.SkillData, m_Unit))
            {
                // Bad support patterns below 100 are used directly as BADDTATUS indices.
                switch (info.DamageInfo.SkillData.SupportPattern)
                {
                    case (int)Status.BADDTATUS.ANGER:
                        // ANGER retargets only when the source changes. It stores the attacker and
                        // its ID, drops the AI back to NON and plays FIND.
                        if (info.DamageInfo.Object != m_HateTegetObject)
                        {
                            m_HateTegetObject = info.DamageInfo.Object;                            
                            m_Unit.NowStatus.HateTegetObjectID = info.DamageInfo.Unit.ID;
                            m_AIStatus = AI_STATUS.NON;
                            m_AINowNo = 0;
                            SetAction(ACTION_KIND.FIND);
                        }
                        break;
                    // SLOW retimes the motion from the current action speed.
                    case (int)Status.BADDTATUS.SLOW:
                        m_Motion.SpeedChange(m_BattleMain.GetBattleSpeed + m_Unit.NowStatus.ActionSpeed - 1.0f);
                        break;
                    // STOP pauses the motion until BadStatusReset releases it; PauseRelese also
                    // keeps it paused while STOP holds.
                    case (int)Status.BADDTATUS.STOP:
                        //疑似一時停止
                        m_Motion.Pause();
                        break;
                    case (int)Status.BADDTATUS.INVERSION:
                        // INVERSION rebuilds the scale from UnitSize, keeping the current facing
                        // sign and setting z to 1.
                        if (0.0f > transform.localScale.x)
                        {
                            transform.localScale = new Vector3(-m_Unit.NowStatus.UnitSize, m_Unit.NowStatus.UnitSize, 1);
                        }
                        else
                        {
                            transform.localScale = new Vector3(m_Unit.NowStatus.UnitSize, m_Unit.NowStatus.UnitSize, 1);
                        }
                        break;
                    // STUN and SLEEP cancel the current action and enter BAD.
                    case (int)Status.BADDTATUS.STUN:
                    case (int)Status.BADDTATUS.SLEEP:
                        ResetAction();
                        SetAction(ACTION_KIND.BAD);
                        break;
                    // FREEZ only cancels the current action.
                    case (int)Status.BADDTATUS.FREEZ:
                        ResetAction();
                        break;
                    // FRICT_LOW doubles the drag stored at start.
                    case (int)Status.BADDTATUS.FRICT_LOW:
                        rigidbody.drag = m_RigidDrag * 2.0f;
                        break;
                }
                // bad is indexed by the pattern, so bad patterns must stay below 12.
                bad[info.DamageInfo.SkillData.SupportPattern] = true;
                hit[(int)AttackPattern.SupportCategory.BAD_STATUS_PATTERN] = true;
                //ステータスバルーン起動
                m_BallonMotion.SetBadIcon(info.DamageInfo.SkillData.SupportPattern);
            }
            info.SetHitFlag((int)AttackPattern.SupportCategory.BAD_STATUS_PATTERN, false);
        }
        return retDamage;
    }

    /// <summary>
    /// リー効果
    /// </summary>
    /// <param name="heal"></param>
    private void RiesProcess(int heal)
    {
        // Reached by SendMessage from the unit this one hit. STRONGBODY blocks it; otherwise HP,
        // floating number and gauge are updated together.
        if (m_Unit.NowStatus.GetGoodState(Status.GOODDTATUS.STRONGBODY))
        {
            return;
        }
        //ダメージ
        BattleMath.SetHitPoint(m_Unit, heal);
        //ヒールダメージ表示
        HealDamageDisp(heal);
        m_HitPointGauge.SetHp(BattleMath.GetNowHpPercent(m_Unit));
    }
    /// <summary>
    /// ホーリー効果
    /// </summary>
    /// <param name="heal"></param>
    private void HolyProcess(int heal)
    {
        // Reached by SendMessage after a HOLY hit; STRONGBODY blocks it.
        if (m_Unit.NowStatus.GetGoodState(Status.GOODDTATUS.STRONGBODY))
        {
            return;
        }
        //ダメージ
        BattleMath.SetHitPoint(m_Unit, heal);
        //ヒールダメージ表示
        HealDamageDisp(heal);
        m_HitPointGauge.SetHp(BattleMath.GetNowHpPercent(m_Unit));
    }
    /// <summary>
    /// ハッピネス効果
    /// </summary>
    /// <param name="heal"></param>
    private void HappinessProcess(int heal)
    {
        // Called from Move after each second of HAPPINESS movement; STRONGBODY blocks it.
        if (m_Unit.NowStatus.GetGoodState(Status.GOODDTATUS.STRONGBODY))
        {
            return;
        }
        //ダメージ
        BattleMath.SetHitPoint(m_Unit, heal);
        //ヒールダメージ表示
        HealDamageDisp(heal);
        m_HitPointGauge.SetHp(BattleMath.GetNowHpPercent(m_Unit));
    }
    /// <summary>
    /// 特殊スキルゲージを加算
    /// </summary>
    /// <param name="gauge"></param>
    private void GainProcess(float gauge)
    {
        // Reached by SendMessage after an SP_GAIN hit; it has no STRONGBODY check.
        BattleMath.SpecialSkillGaugeAdd(m_Unit, gauge);
    }

    /// <summary>
    /// ゲージの時間計測
    /// </summary>
    private void GaugeUpdate()
    {
        // While the unit is not down, the special gauge fills at the battle's auto-charge rate
        // scaled by elapsed time over BattleData.FrameSecond.
        if (false == m_Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
        {
            // If a frame lasts exactly FrameSecond, et is 1 and one full auto-charge step is
            // added.
            float et = m_BattleMain.DeltaTime() / BattleData.FrameSecond;
            BattleMath.SpecialSkillGaugeAdd(m_Unit, BattleData.GetBattleInfo().BattleSkill.SpGaugeAutoCharge * et);
        }        
    }
    /// <summary>
    /// 状態変化の計測
    /// </summary>
    private void StatusUpdate()
    {
        //ダウン
        if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
        {
            // A down unit keeps all status timers frozen.
            return;
        }

        //悪状態
        for (int i = 0; i < m_BadStatusFlag.Length; i++)
        {
            // Active bad states are walked by index; m_BadStatusFlag's length sets how many
            // indices are checked.
            if (m_Unit.NowStatus.GetBadState((Status.BADDTATUS)i))
            {
                // TimeFixed gates the tick effects (poison, paralysis) to frames that BattleMain
                // marks; the timers below run every frame.
                if (m_BattleMain.TimeFixed)
                {
                    switch (i)
                    {
                        case (int)Status.BADDTATUS.POIZON:
                            // Poison shows and deals its fixed PosionHp. Reaching zero puts the
                            // unit down at once, raises the defeat counters, starts the flinch and
                            // returns before any other timer updates this frame.
                            SlipDamageDisp(m_Unit.NowStatus.PosionHp);
                            //ダメージ
                            BattleMath.SetHitPoint(m_Unit, -m_Unit.NowStatus.PosionHp);
                            m_HitPointGauge.SetHp(BattleMath.GetNowHpPercent(m_Unit));
                            //毒殺
                            if (0 >= m_Unit.NowStatus.HitPoint)
                            {
                                m_Unit.NowStatus.SetBadState(Status.BADDTATUS.DOWN, true);
                                //ブレ防止
                                if (Status.TYPE.GIMMICK == m_Unit.NowStatus.Type)
                                {
                                    BattleData.GetBattleInfo().ClearGimmickCount++;
                                }
                                else if (Status.TYPE.ENEMY == m_Unit.NowStatus.Type)
                                {
                                    BattleData.GetBattleInfo().ClearEnemyCount++;
                                    m_BattleMain.ClearEnemy = this;
                                }
                                SetAction(ACTION_KIND.BEND_BACKWARD);
                                return;
                            }

                            break;
                        // Each paralysis tick cancels the action into a flinch with its effect.
                        case (int)Status.BADDTATUS.PARALYSIS:
                            ResetAction();
                            SetAction(ACTION_KIND.BEND_BACKWARD);
                            ParalysisEffect();
                            break;
                        default:
                            break;
                    }
                }

                // STUN and SLEEP force BAD again if something else replaced it.
                switch (i)
                {
                    case (int)Status.BADDTATUS.STUN:
                    case (int)Status.BADDTATUS.SLEEP:
                        {
                            //立ち状態に移動
                            if (ACTION_KIND.BAD != m_ActionNowNo)
                            {
                                ResetAction();
                                SetAction(ACTION_KIND.BAD);
                            }
                        }
                        break;
                }

                //悪状態更新タイマー
                float et = m_Unit.NowStatus.GetBadStateTime((Status.BADDTATUS)i);
                // Positive timers count down; crossing zero clears the state, undoes its side
                // effects and removes its icon. A timer at zero or below is left alone, so that
                // state lasts until cleared elsewhere.
                if (0.0f < et)
                {
                    et -= m_BattleMain.DeltaTime();
                    if (0.0f > et)
                    {
                        //リセット
                        m_Unit.NowStatus.SetBadState((Status.BADDTATUS)i, false);
                        // The stored timer is written only after this call, so BadStatusReset's
                        // negative-timer guard still sees the old positive value and runs.
                        BadStatusReset(i);
                        et = 0.0f;
                    }
                    m_Unit.NowStatus.SetBadStateTime((Status.BADDTATUS)i, et);
                }
            }
        }

        //良状態
        for (int i = 0; i < m_GoodStatusFlag.Length; i++)
        {
            //良状態更新タイマー
            if (m_Unit.NowStatus.GetGoodState((Status.GOODDTATUS)i))
            {
                // REGEN heals its fixed RegenHp on TimeFixed frames unless STRONGBODY is active.
                if (m_BattleMain.TimeFixed)
                {
                    switch (i)
                    {
                        case (int)Status.GOODDTATUS.REGEN:
                            if (false == m_Unit.NowStatus.GetGoodState(Status.GOODDTATUS.STRONGBODY))
                            {
                                //チェリッシュダメージ表示
                                RegenDamageDisp(m_Unit.NowStatus.RegenHp);
                                //ダメージ
                                BattleMath.SetHitPoint(m_Unit, m_Unit.NowStatus.RegenHp);
                                m_HitPointGauge.SetHp(BattleMath.GetNowHpPercent(m_Unit));
                            }
                            break;
                        case (int)Status.GOODDTATUS.RIES:
                            break;
                    }
                }
                float et = m_Unit.NowStatus.GetGoodStateTime((Status.GOODDTATUS)i);
                // Same countdown as for bad states: reaching zero ends the good state and undoes
                // its side effects.
                if (0.0f < et)
                {
                    et -= m_BattleMain.DeltaTime();
                    if (0.0f > et)
                    {
                        //リセット
                        m_Unit.NowStatus.SetGoodState((Status.GOODDTATUS)i, false);
                        et = 0.0f;
                        GoodStatusReset(i);
                    }
                    m_Unit.NowStatus.SetGoodStateTime((Status.GOODDTATUS)i, et);
                }
            }
        }

        //能力値変化
        for (int i = 0; i < m_StatusUp.Length; i++)
        {
            // Stat change counters are rebuilt from scratch each frame.
            m_StatusUp[i] = 0;
            m_StatusDown[i] = 0;
        }

        // Thirty status change slots, each with a kind (GetStatusChange), a value and a timer.
        for (int i = 0; i < 30; i++ )
        {
            //能力値変化更新タイマー
            float et = m_Unit.NowStatus.GetStatusChangeTime(i);
            // A slot's timer counts down; at expiry its effect is undone before ResetStatusChange
            // clears the slot.
            if (0.0f < et)
            {
                et -= m_BattleMain.DeltaTime();
                if (0.0f > et)
                {
                    // StatusChangeReset must run first because it reads the slot's kind and value.
                    StatusChangeReset(i);
                    m_Unit.NowStatus.ResetStatusChange(i);
                    et = 0.0f;
                }
                m_Unit.NowStatus.SetStatusChangeTime(i, et);
            }
            //値に数字が入ってる場合
            int getStatus = m_Unit.NowStatus.GetStatusChange(i);
            // A slot with a non-zero kind counts as a raise when its value is positive and as a
            // lowering otherwise. A slot of kind 3 with value 10 adds one to m_StatusUp[3].
            if (0 != getStatus)
            {
                if (0.0f <= et)
                {
                    if (0 < m_Unit.NowStatus.GetStatusChangeValue(i))
                    {
                        m_StatusUp[getStatus]++;
                    }
                    else
                    {
                        m_StatusDown[getStatus]++;
                    }
                }
            }
        }
        // Up and down icons for stat kinds 0 to 29 are shown or removed to match the counts.
        for (int i = 0; i < 30; i++ )
        {
            if (0 < m_StatusUp[i])
            {
                m_BallonMotion.SetStatusUpIcon(i);
            }
            else
            {
                m_BallonMotion.DelectStatusUpIcon(i);
            }

            if (0 < m_StatusDown[i])
            {
                m_BallonMotion.SetStatusDownIcon(i);
            }
            else
            {
                m_BallonMotion.DelectStatusDownIcon(i);
            }
            
        }

    }

    /// <summary>
    /// 悪状態タイマー設定
    /// </summary>
    /// <param name="no"></param>
    private void BadStatusReset(int no)
    {
        // Undoes the side effects of one bad state and removes its icon. It is skipped when the
        // stored timer is negative.
        if (0.0f > m_Unit.NowStatus.GetBadStateTime((Status.BADDTATUS)no)) return;
        switch ((Status.BADDTATUS)no)
        {
            // Ending ANGER forgets the hate target and its ID.
            case Status.BADDTATUS.ANGER:
                m_HateTegetObject = null;
                m_Unit.NowStatus.HateTegetObjectID = 0;
                break;
            // Ending STOP releases the paused motion.
            case Status.BADDTATUS.STOP:
                m_Motion.PauseRelese();
                break;
            // Waking from STUN or SLEEP hands control back: AI to NON, action to STADY, and the
            // outside-instruction flag cleared.
            case Status.BADDTATUS.STUN:
            case Status.BADDTATUS.SLEEP:
                {
                    //AIとかを起こす
                    m_AINowNo = 0;
                    m_AIStatus = AI_STATUS.NON;
                    SetAction(ACTION_KIND.STADY);
                    m_ActionInstruct = false;
                }
                break;
            // Ending FRICT_LOW restores the drag stored at start.
            case Status.BADDTATUS.FRICT_LOW:
                rigidbody.drag = m_RigidDrag;
                break;
        }
        m_BallonMotion.DelectBadIcon(no);
    }

    /// <summary>
    /// 良状態タイマー設定
    /// </summary>
    /// <param name="no"></param>
    private void GoodStatusReset(int no)
    {
        // Undoes a good state's side effect, disabling gimmick search for WING, and removes its
        // icon; skipped when the stored timer is negative.
        if (0.0f > m_Unit.NowStatus.GetGoodStateTime((Status.GOODDTATUS)no)) return;
        switch ((Status.GOODDTATUS)no)
        {
            case Status.GOODDTATUS.WING:
                m_GimmickSeachCollider.enabled = false;
                break;
        }
        m_BallonMotion.DelectGoodIcon(no);

    }
    /// <summary>
    /// 状態変化リセット
    /// </summary>
    /// <param name="no"></param>
    private void StatusChangeReset(int no)
    {
        //サイズ変化
        if (m_Unit.NowStatus.GetStatusChange(no) == 25)
        {
            // Change kind 25 rescales the unit to UnitSize minus the slot's value, then mirrors x
            // when facing RIGHT; size 1.0 with value 0.2 gives 0.8, or -0.8 facing right.
            transform.localScale = new Vector3(m_Unit.NowStatus.UnitSize - m_Unit.NowStatus.GetStatusChangeValue(no), m_Unit.NowStatus.UnitSize - m_Unit.NowStatus.GetStatusChangeValue(no), 1.0f);
            if (m_Unit.NowStatus.Look == Status.LOOK.RIGHT)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }
        }
        // Motion speed is recomputed on every reset so speed changes wear off.
        m_Motion.SpeedChange(m_BattleMain.GetBattleSpeed + m_Unit.NowStatus.ActionSpeed - 1.0f);
    }

    /// <summary>
    /// 悪状態全リセット
    /// </summary>
    private void AllBadStatusReset()
    {
        //悪状態
        for (int i = 0; i < m_BadStatusFlag.Length; i++)
        {
            // Undoes every bad state's side effects and every status change slot's visible
            // effects, then clears the bad states held in NowStatus.
            BadStatusReset(i);
        }

        //状態変動
        for (int i = 0; i < 30; i++)
        {
            StatusChangeReset(i);
        }
        m_Unit.NowStatus.ResetBadStatus();
    }

    /// <summary>
    /// 全ステータスリセット
    /// </summary>
    private void AllStatusReset(){
        //悪状態
        for (int i = 0; i < m_BadStatusFlag.Length; i++)
        {
            // Like AllBadStatusReset but also undoes every good state before NowStatus.ResetStatus
            // clears them; Down calls it on entry.
            BadStatusReset(i);
        }
        //良状態
        for (int i = 0; i < m_GoodStatusFlag.Length; i++)
        {
           GoodStatusReset(i);
        }
        //状態変動
        for (int i = 0; i < 30; i++)
        {
           StatusChangeReset(i);
        }
        m_Unit.NowStatus.ResetStatus();
    }

    /// <summary>
    /// ヒットポイント表示ゲージ設定
    /// </summary>
    private void SetHitPointGauge(int type)
    {
        // Clones BattleCommon's HPBar1, HPBar2 or HPBar3 template according to type and hands the
        // copy to the gauge. Any other type creates nothing.
        GameObject obj = GameObject.Find("BattleCommon");
        GameObject gauge;
        if ((int)HitPointGauge.HPTYPE.CHARACTER == type)
        {
            gauge = obj.transform.FindChild("HPBar1").gameObject;
        }
        else if ((int)HitPointGauge.HPTYPE.ENEMY01 == type)
        {
            gauge = obj.transform.FindChild("HPBar2").gameObject;            
        }
        else if ((int)HitPointGauge.HPTYPE.ENEMY02 == type)
        {
           gauge = obj.transform.FindChild("HPBar3").gameObject;            
        }
        else
        {
            gauge = null;
        }

        if (null != gauge)
        {
            // The clone starts at the origin with no rotation and active; SetHpBarType is expected
            // to place it.
            GameObject gaugeObj = (GameObject)Instantiate(gauge);
            gaugeObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            gaugeObj.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
            gaugeObj.SetActive(true);
            m_HitPointGauge.SetHpBarType(type, gaugeObj);
        }

    }

    /// <summary>
    /// ヒットオブジェクト情報を受け取り
    /// </summary>
    /// <param name="info"></param>
    public void HitReceive(DamageInfo info)
    {
        //無敵の場合
        if (0.0f < m_Invincible) return;
        //対象箇所の配列参照
        for (int i = 0; i < m_HitInfo.Length; i++)
        {
            //拘束中の場合
            if (0.0f < m_HitInfo[i].BindTime)
            {
                //現在と同じオブジェクトだった場合
                if (m_HitInfo[i].DamageInfo.ObjectID == info.ObjectID && m_HitInfo[i].DamageInfo.CollsionID == info.CollsionID)
                {
                    // Slots are scanned in order. A bound slot holding the same object and
                    // collider rejects this hit, and the first unbound slot takes it. Only bound
                    // slots before that free slot are compared, and with all five bound the hit is
                    // dropped.
                    return;
                }
            }
            else
            {
                //判定をリセット
                m_HitInfo[i].ResetHitFlag();

                //判定開始
                //ダメージ判定
                m_HitInfo[i].SetHitFlag(info.SkillData.ActionPattern, true);

                //サポ−ト判定
                if (0 < info.SkillData.SupportPattern)
                {
                    // Support pattern 1 to 99 flags a bad status, 100 and up a good status; 0 or
                    // below adds neither.
                    if (100 > info.SkillData.SupportPattern)
                    {
                        m_HitInfo[i].SetHitFlag((int)AttackPattern.SupportCategory.BAD_STATUS_PATTERN, true);
                    }
                    else
                    {
                        m_HitInfo[i].SetHitFlag((int)AttackPattern.SupportCategory.ADD_STATUS_PATTERN, true);
                    }
                }

                // The attacker's weapon skill adds a weapon bad-status flag only when it targets
                // enemies or enemy or gimmick areas, the attacker's type differs from this unit's,
                // and its pattern is 1 to 99.
                Skill weaponSkill = null;
                if (null != info.Unit.Weapon)
                {
                    weaponSkill = info.Unit.NowStatus.WeaponSkill;
                }
                //スキル状態から判定をとる
                if (null != weaponSkill)
                {
                    //デバッフが入っている場合
                    if ((int)AttackPattern.Target.ENEMY == weaponSkill.Target ||
                        (int)AttackPattern.Target.AREA_TRG_ENEMY== weaponSkill.Target ||
                        (int)AttackPattern.Target.AREA_TRG_GIMMICK == weaponSkill.Target)
                    {
                        //デバフである判定
                        if (info.Unit.NowStatus.Type != m_Unit.NowStatus.Type &&
                            0 < weaponSkill.SupportPattern &&
                            100 > weaponSkill.SupportPattern)
                        {
                            m_HitInfo[i].SetWeaponHitFlag((int)AttackPattern.SupportCategory.BAD_STATUS_PATTERN, true);
                        }
                    }

                }

                //カバーオブジェクトがいる場合
                if (m_CoverObject)
                {
                    //ダメージを受ける設定の場合
                    if (m_HitInfo[i].GetHitFlag((int)AttackPattern.Category.ATTACK_PATTERN) ||
                        m_HitInfo[i].GetHitFlag((int)AttackPattern.SupportCategory.BAD_STATUS_PATTERN))
                    {
                        // With a cover object, damaging or bad-status hits are passed whole to the
                        // cover unit's HitReceive and this slot is cleared, so this unit takes
                        // nothing.
                        m_CoverObject.GetComponentInParent<UnitMain>().HitReceive(info);
                        //情報リセット
                        m_HitInfo[i].ResetHitFlag();
                        break;
                    }
                }
                //拘束時間付与
                m_HitInfo[i].BindTime = 0.5f;
                //ダメージ情報
                m_HitInfo[i].DamageInfo = info;
                // The slot now holds the hit with a 0.5 s bind time and the DamageInfo that
                // SetHitUnit reads; only one slot is filled per call.
                break;
            }
        }
    }

    /// <summary>
    /// 座標を渡す
    /// </summary>
    /// <param name="vec"></param>
    public void SetPos(Vector3 vec)
    {
        // Sets the world position of the root transform.
        transform.position = vec;
    }
    /// <summary>
    /// 回転を渡す
    /// </summary>
    /// <param name="y"></param>
    public void SetRotateY(float y)
    {
        // Replaces the whole rotation with one about y only.
        transform.eulerAngles = new Vector3(0.0f, y, 0.0f);
    }

    /// <summary>
    /// 座標を渡す
    /// </summary>
    public Vector3 GetPos()
    {
        // While the motion is not playing, the motion object's position is reported instead of
        // this transform's.
        if (false == m_Motion.IsPlaying())
        {
            return m_Motion.transform.position;
        }
        return transform.position;
    }

    /// <summary>
    /// 座標を渡す
    /// </summary>
    public void AddMotionPos(Vector3 v)
    {
        // Offsets the local position of the root transform by v.
        transform.localPosition += v;
    }

    /// <summary>
    /// バトルスピードを設定
    /// </summary>
    /// <param name="sp"></param>
    public void SetBattleSpeed(float sp)
    {
        // Motion speed is the given speed plus ActionSpeed minus one; sp 2 with ActionSpeed 1.5
        // gives 2.5. Particles and the lock-on motion follow BattleMain's speed instead.
        sp += m_Unit.NowStatus.ActionSpeed - 1.0f;
        m_Motion.SpeedChange(sp);
        //パーティクル
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            particle.playbackSpeed = m_BattleMain.GetBattleSpeed;
        }
        //ロックオンオブジェクト
        if (null != m_LockOnObj)
        {
            m_LockOnObj.GetComponentInChildren<Motion>().SpeedChange(m_BattleMain.GetBattleSpeed);
        }
    }
    /// <summary>
    /// ポーズ処理
    /// </summary>
    public void Pause()
    {
        // Freezes logic, motion, physics, particles and the lock-on motion.
        m_Pause = true;
        m_Motion.Pause();
        rigidbody.Sleep();
        //パーティクル
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            particle.Pause();
        }
        //ロックオンオブジェクト
        if (null != m_LockOnObj)
        {
            m_LockOnObj.GetComponentInChildren<Motion>().Pause();
        }
    }

    /// <summary>
    /// ポーズ解除
    /// </summary>
    public void PauseRelese()
    {
        m_Pause = false;
        // The motion stays paused while the STOP bad state holds.
        if (false == m_Unit.NowStatus.GetBadState(Status.BADDTATUS.STOP))
        {
            m_Motion.PauseRelese();
        }
        rigidbody.WakeUp();
        //パーティクル
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            // Every child particle system is started again, not only those that were playing
            // before the pause.
            particle.Play();
        }

        //ロックオンオブジェクト
        if (null != m_LockOnObj)
        {
            m_LockOnObj.GetComponentInChildren<Motion>().PauseRelese();
        }
    }

    /// <summary>
    /// ユニットを指定方向に移動
    /// </summary>
    /// <param name="v">最大速度</param>
    private void Move(Vector3 v)
    {
        // v is this frame's displacement in local space. Boundary push comes first, then facing,
        // then scaling by battle speed and the translate.
        CollisonHitMove(v);
        ChangeLook(v);
		// Battle speed scales distance, so the same step covers twice the ground at speed 2.
		v *= m_BattleMain.GetBattleSpeed;
		transform.Translate(v);
        //強き心付与
        if (m_Unit.NowStatus.GetGoodState(Status.GOODDTATUS.HAPPINESS) && 0.0f < v.magnitude)
        {
            //移動時間加算
            m_MoveAddTime += m_BattleMain.DeltaTime();
            //一秒たてば
            if (1.0f < m_MoveAddTime)
            {
                // HAPPINESS heals HappinessHp after each full second of actual movement.
                HappinessProcess(m_Unit.NowStatus.HappinessHp);
                m_MoveAddTime = 0.0f;
            }
        }
    }

    /// <summary>
    /// 視線方向移動
    /// </summary>
    /// <param name="v"></param>
    private void ChangeLook(Vector3 v)
    {
        // Facing is kept both in NowStatus.Look and as the sign of the x scale, with negative x
        // scale pairing with RIGHT. OBJECT units never turn.
        if (m_Unit.Attribute.Kind == (int)Unit.KIND.OBJECT) return;
        Vector3 vec = transform.localScale;
        //現在左向き（入力が右）
        if (Status.LOOK.LEFT == m_Unit.NowStatus.Look)
        {
            //値が正数
            if (0 < v.x)
            {
                //値が正数
                if (0 < vec.x)
                {
                    vec.x *= -1;
                    transform.localScale = vec;
                }
                m_Unit.NowStatus.Look = Status.LOOK.RIGHT;
            }
        }
        //現在右向き（入力が左）
        else if (Status.LOOK.RIGHT == m_Unit.NowStatus.Look)
        {
            //値が負数
            if (0 > v.x)
            {
                //値が負数
                if (0 > vec.x)
                {
                    vec.x *= -1;
                    transform.localScale = vec;
                }
                m_Unit.NowStatus.Look = Status.LOOK.LEFT;
            }
        }
    }

    /// <summary>
    /// 視線方向移動
    /// </summary>
    /// <param name="v"></param>
    private void ChangeLook(Vector3 v, Vector3 v2)
    {
        // Turns toward v2 as seen from v, comparing x only.
        if (m_Unit.Attribute.Kind == (int)Unit.KIND.OBJECT) return;
        Vector3 vec = transform.localScale;
        //現在左向き（入力が右）
        if (Status.LOOK.LEFT == m_Unit.NowStatus.Look)
        {
            //値が正数
            if (v2.x > v.x)
            {
                //値が正数
                if (0 < vec.x)
                {
                    vec.x *= -1;
                    transform.localScale = vec;
                }
                m_Unit.NowStatus.Look = Status.LOOK.RIGHT;
            }
        }
        //現在右向き（入力が左）
        else if (Status.LOOK.RIGHT == m_Unit.NowStatus.Look)
        {
            //値が負数
            if (v2.x < v.x)
            {
                //値が負数
                if (0 > vec.x)
                {
                    vec.x *= -1;
                    transform.localScale = vec;
                }
                m_Unit.NowStatus.Look = Status.LOOK.LEFT;
            }
        }
    }
    /// <summary>
    /// Turns to a named direction. Look changes only when the scale sign actually flips, so a
    /// mismatched scale leaves Look as it was.
    /// </summary>
    public void ChangeLook(Status.LOOK look)
    {
        if (m_Unit.Attribute.Kind == (int)Unit.KIND.OBJECT) return;
        float localScale;
        //現在左向き（入力が右）
        if (Status.LOOK.LEFT == m_Unit.NowStatus.Look)
        {
            if (Status.LOOK.RIGHT == look)
            {
                if (0 < transform.localScale.x)
                {
                    localScale = transform.localScale.x * -1;
                    transform.localScale = new Vector3(localScale, transform.localScale.y, transform.localScale.z);
                    m_Unit.NowStatus.Look = Status.LOOK.RIGHT;
                }
            }
        }
        //現在右向き（入力が左）
        else if (Status.LOOK.RIGHT == m_Unit.NowStatus.Look)
        {
            if (Status.LOOK.LEFT == look)
            {
                if (0 > transform.localScale.x)
                {
                    localScale = transform.localScale.x * -1;
                    transform.localScale = new Vector3(localScale, transform.localScale.y, transform.localScale.z);
                    m_Unit.NowStatus.Look = Status.LOOK.LEFT;
                }
            }
        }
    }

    /// <summary>
    /// 不用のオブジェクトへの処理を消滅
    /// </summary>
    private void ActiveOff()
    {
        // Stops collisions, gravity, the three search areas, the HP gauge and the attack hit boxes
        // for a downed unit; ActiveOn reverses this on revival.
        rigidbody.detectCollisions = false;
        rigidbody.useGravity = false;
        m_SeachCollsion.gameObject.SetActive(false);
        m_AttackSeachCollsion.gameObject.SetActive(false);
        m_GimmickSeachCollsion.gameObject.SetActive(false);
        m_HitPointGauge.gameObject.SetActive(false);
        foreach(UnitAttackCollsion attackcoli in m_AttackCollsion)
        {
            attackcoli.gameObject.SetActive(false);
        }
    }
    private void ActiveOn()
    {
        rigidbody.detectCollisions = true;
        rigidbody.useGravity = true;
        m_SeachCollsion.gameObject.SetActive(true);
        m_AttackSeachCollsion.gameObject.SetActive(true);
        m_GimmickSeachCollsion.gameObject.SetActive(true);
        m_HitPointGauge.gameObject.SetActive(true);
        foreach (UnitAttackCollsion attackcoli in m_AttackCollsion)
        {
            attackcoli.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// ダメージ
    /// </summary>
    private void DamageDisp(int num)
    {
        // Spawns a floating damage number.
        GameObject damageObj = (GameObject)Instantiate(m_BattleCommon.DamageObj);
     
        Color col;
        // The colour comes from BattleMath's last critical and attribute results: the attribute
        // colour wins, otherwise yellow for a critical and pale for a normal hit.
        if (BattleMath.Critical)
        {
            //赤
            if (BattleMath.Attr)
            {
                col = new Color(0.8f, 0.23f, 0.42f);
            }
            //黄
            else
            {
                col = new Color(0.85f, 0.81f, 0.18f);
            }
            damageObj.GetComponentInChildren<DamageFont>().CriticalStart(GetComponentInChildren<UnitMain>(), m_HitPointGauge.transform, num, col);
        }
        else
        {
            //赤
            if (BattleMath.Attr)
            {
                col = new Color(0.8f, 0.23f, 0.42f);
            }
            //白
            else
            {
                col = new Color(0.84f, 1.0f, 1.0f);
            }
            damageObj.GetComponentInChildren<DamageFont>().Start(GetComponentInChildren<UnitMain>(), m_HitPointGauge.transform, num, col);
        }        
    }

    /// <summary>
    /// ヒールダメージ
    /// </summary>
    private void HealDamageDisp(int num)
    {
        // Heal numbers are green and follow the HP gauge's transform.
        GameObject damageObj = (GameObject)Instantiate(m_BattleCommon.DamageObj);
        //緑
        Color col = new Color(0.09f, 0.52f, 0.30f);

        damageObj.GetComponentInChildren<DamageFont>().HealStart(GetComponentInChildren<UnitMain>(), m_HitPointGauge.transform, num, col);
    }
    /// <summary>
    /// チェリッシュダメージ
    /// </summary>
    private void RegenDamageDisp(int num)
    {
        // Regen ticks use the same green as heals, with their own start routine.
        GameObject damageObj = (GameObject)Instantiate(m_BattleCommon.DamageObj);
        //緑
        Color col = new Color(0.09f, 0.52f, 0.30f);

        damageObj.GetComponentInChildren<DamageFont>().RegenStart(GetComponentInChildren<UnitMain>(), m_HitPointGauge.transform, num, col);
    }
    /// <summary>
    /// ダメージ
    /// </summary>
    private void SlipDamageDisp(int num)
    {
        // Poison ticks show in purple.
        GameObject damageObj = (GameObject)Instantiate(m_BattleCommon.DamageObj);
        //紫
        Color col = new Color(0.258f, 0.113f, 0.529f);

        damageObj.GetComponentInChildren<DamageFont>().SlipStart(GetComponentInChildren<UnitMain>(), m_HitPointGauge.transform, num, col);
    }

    /// <summary>
    /// ヒットエフェクトの生成
    /// </summary>
    private void HitEffect(int no)
    {
        // Spawns hit effect number no at this unit's mid-height, jittered in y by -0.3 to +0.2.
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.HitEffect(no));
        obj.SetActive(true);
        Vector3 vec = transform.position;
        Vector3 size = GetComponentInChildren<BoxCollider>().size;
        vec.y += UnityEngine.Random.Range(-0.3f,0.2f) + (size.y * 0.5f);
        obj.GetComponentInChildren<BattleParticle>().Play(GetComponentInChildren<UnitMain>(), vec);
    }

    /// <summary>
    /// ガードエフェクトの生成
    /// </summary>
    private void GardEffect()
    {
        // The guard effect sits at mid-height on the facing side.
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.GardEffect);
        obj.SetActive(true);
        Vector3 vec = transform.position;
        Vector3 size = GetComponentInChildren<BoxCollider>().size;
        vec.y += size.y * 0.5f;
        // Facing RIGHT also rotates the effect -90 degrees about y.
        if (Status.LOOK.RIGHT == m_Unit.NowStatus.Look)
        {
            vec.x += size.x * 0.5f;
            obj.transform.eulerAngles = new Vector3(0.0f, -90.0f, 0.0f);
        }
        else if (Status.LOOK.LEFT == m_Unit.NowStatus.Look)
        {
            vec.x -= size.x * 0.5f;
        }
        obj.GetComponentInChildren<BattleParticle>().Play(GetComponentInChildren<UnitMain>(), vec);
    }

    /// <summary>
    /// 回復エフェクトの生成
    /// </summary>
    private void HealEffect()
    {
        // Heal, cure, stat-up and stat-down effects follow the motion transform with no offset.
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.HealEffect);
        obj.SetActive(true);
        obj.GetComponentInChildren<BattleParticle>().PlayFollow(GetComponentInChildren<UnitMain>(), m_Motion.transform, new Vector3(0.0f, 0.0f, 0.0f));
    }

    /// <summary>
    /// 回復エフェクトの生成
    /// </summary>
    private void MedicalEffect()
    {
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.MedicalEffect);
        obj.SetActive(true);
        obj.GetComponentInChildren<BattleParticle>().PlayFollow(GetComponentInChildren<UnitMain>(), m_Motion.transform, new Vector3(0.0f, 0.0f, 0.0f));
    }

    /// <summary>
    /// 能力UPエフェクトの生成
    /// </summary>
    private void StatusUpEffect()
    {
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.StatusUpEffect);
        obj.SetActive(true);
        obj.GetComponentInChildren<BattleParticle>().PlayFollow(GetComponentInChildren<UnitMain>(), m_Motion.transform, new Vector3(0.0f, 0.0f, 0.0f));
    }

    /// <summary>
    /// 能力DOWNエフェクトの生成
    /// </summary>
    private void StatusDownEffect()
    {
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.StatusDownEffect);
        obj.SetActive(true);
        obj.GetComponentInChildren<BattleParticle>().PlayFollow(GetComponentInChildren<UnitMain>(), m_Motion.transform, new Vector3(0.0f, 0.0f, 0.0f));
    }

    /// <summary>
    /// 毒エフェクトの生成
    /// </summary>
    private void PoizonEffect()
    {
        // Status effects follow the motion, raised by the full height of the first child box
        // collider.
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.PoizonEffect);
        Vector3 size = new Vector3(0.0f,GetComponentInChildren<BoxCollider>().size.y,0.0f);
        obj.SetActive(true);
        obj.GetComponentInChildren<BattleParticle>().PlayFollow(GetComponentInChildren<UnitMain>(), m_Motion.transform, size);
    }

    /// <summary>
    /// スタンエフェクトの生成
    /// </summary>
    private void StunEffect()
    {
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.StunEffect);
        Vector3 size = new Vector3(0.0f,GetComponentInChildren<BoxCollider>().size.y,0.0f);
        obj.SetActive(true);
        obj.GetComponentInChildren<BattleParticle>().PlayFollow(GetComponentInChildren<UnitMain>(), m_Motion.transform, size);
    }

    /// <summary>
    /// 睡眠エフェクトの生成
    /// </summary>
    private void SleepEffect()
    {
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.SleepEffect);
        Vector3 size = new Vector3(0.0f,GetComponentInChildren<BoxCollider>().size.y,0.0f);
        obj.SetActive(true);
        obj.GetComponentInChildren<BattleParticle>().PlayFollow(GetComponentInChildren<UnitMain>(), m_Motion.transform, size);
    }

    /// <summary>
    /// 停止エフェクトの生成
    /// </summary>
    private void StopEffect()
    {
        // STOP uses the motion-driven particle variant with an extra argument of 1.
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.StopEffect);
        Vector3 size = new Vector3(0.0f, GetComponentInChildren<BoxCollider>().size.y, 0.0f);
        obj.SetActive(true);
        obj.GetComponentInChildren<BattleParticleMotion>().PlayFollow(GetComponentInChildren<UnitMain>(), m_Motion.transform, size, 1);
    }

    /// <summary>
    /// 凍結エフェクトの生成
    /// </summary>
    private void FreezEffect()
    {
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.FreezEffect);
        Vector3 size = new Vector3(0.0f, GetComponentInChildren<BoxCollider>().size.y, 0.0f);
        obj.SetActive(true);
        obj.GetComponentInChildren<BattleParticle>().PlayFollow(GetComponentInChildren<UnitMain>(), m_Motion.transform, size);
    }

    /// <summary>
    /// カーニバルエフェクトの生成
    /// </summary>
    private void CarnivalEffect()
    {
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.CarnivalEffect);
        Vector3 size = new Vector3(0.0f, GetComponentInChildren<BoxCollider>().size.y, 0.0f);
        obj.SetActive(true);
        obj.GetComponentInChildren<BattleParticle>().PlayFollow(GetComponentInChildren<UnitMain>(), m_Motion.transform, size);
    }

    /// <summary>
    /// 麻痺エフェクトの生成
    /// </summary>
    private void ParalysisEffect()
    {
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.ParalysisEffect);
        // Paralysis sits at half height instead of the top.
        Vector3 size = new Vector3(0.0f, GetComponentInChildren<BoxCollider>().size.y * 0.5f, 0.0f);
        obj.SetActive(true);
        obj.GetComponentInChildren<BattleParticle>().PlayFollow(GetComponentInChildren<UnitMain>(), m_Motion.transform, size);
    }


    /// <summary>
    /// リー効果エフェクト
    /// </summary>
    private void RiesEffect(Vector3 v2)
    {
        // Runs on the attacker through SendMessage; STRONGBODY suppresses it.
        if (m_Unit.NowStatus.GetGoodState(Status.GOODDTATUS.STRONGBODY))
        {
            return;
        }

        GameObject obj = (GameObject)Instantiate(m_BattleCommon.RiesEffect);
        Vector3 vec = transform.position;
        vec += new Vector3(0.0f, GetComponentInChildren<BoxCollider>().size.y * 0.5f, 0.0f);

        obj.SetActive(true);
        // Particles travel from the hit unit's position v2 to this unit's mid-height over 0.5.
        obj.GetComponentInChildren<BattleParticle>().PlayMove(GetComponentInChildren<UnitMain>(), v2, vec, 0.5f);
    }
    /// <summary>
    /// ゲイン効果エフェクト
    /// </summary>
    private void GainEffect(Vector3 v2)
    {
        // Like the RIES effect, but shown even under STRONGBODY.
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.GainEffect);
        Vector3 vec = transform.position;
        vec += new Vector3(0.0f, GetComponentInChildren<BoxCollider>().size.y * 0.5f, 0.0f);

        obj.SetActive(true);
        obj.GetComponentInChildren<BattleParticle>().PlayMove(GetComponentInChildren<UnitMain>(), v2, vec, 0.5f);
    }
    /// <summary>
    /// リバイエフェクト
    /// </summary>
    private void RevialEffect()
    {
        // Revival effect at the top of the collider, using the motion-driven particle variant.
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.RevialEffect);
        Vector3 vec = new Vector3(0.0f, GetComponentInChildren<BoxCollider>().size.y, 0.0f);
        obj.SetActive(true);
        obj.GetComponentInChildren<BattleParticleMotion>().PlayFollow(GetComponentInChildren<UnitMain>(), m_Motion.transform, vec, 1);
    }

    /// <summary>
    /// 復讐の刃
    /// </summary>
    private void RevengeEffect()
    {
        // Revenge effect at the top of the collider, following the motion.
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.RevengeEffect);
        Vector3 vec = new Vector3(0.0f, GetComponentInChildren<BoxCollider>().size.y, 0.0f);
        obj.SetActive(true);
        obj.GetComponentInChildren<BattleParticle>().PlayFollow(GetComponentInChildren<UnitMain>(), m_Motion.transform, vec);
    }

    /// <summary>
    /// 集中エフェクトの生成
    /// </summary>
    private void ConcentrateEffect()
    {
        // Effect at half height; the extra true argument is passed on to PlayFollow.
        GameObject obj = (GameObject)Instantiate(m_BattleCommon.ConcentrateEffect);
        Vector3 size = new Vector3(0.0f, GetComponentInChildren<BoxCollider>().size.y * 0.5f, 0.0f);
        obj.SetActive(true);
        obj.GetComponentInChildren<BattleParticle>().PlayFollow(GetComponentInChildren<UnitMain>(), m_Motion.transform, size, true);
    }

    ///////////////////////
    ///外部使用メソッド
    ///////////////////////

    /// <summary>
    /// ゴールへ移行
    /// </summary>
    public void SetGoal()
    {
        // Switches straight to GOAL, so only the current action keeps running; characters also
        // show the clear speech.
        m_Sequence = SEQUENCE.GOAL;
        if(Status.TYPE.CHARACTER == m_Unit.NowStatus.Type)
        {
            m_BattleMain.SetWindowData(m_Unit, BattleSpeech.TYPE.CLAER);
        }
    }
    /// <summary>
    /// クリアモーション
    /// </summary>
    public void SetClearMotion()
    {
        // Characters play VICTORY; enemies and gimmicks that are not down return to idle.
        if (Status.TYPE.CHARACTER == m_Unit.NowStatus.Type)
        {
            SetAction(ACTION_KIND.VICTORY);
        }
        else if (Status.TYPE.ENEMY == m_Unit.NowStatus.Type)
        {
            if (false == m_Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
            {
                SetAction(ACTION_KIND.STADY);
            }
        }
        else if (Status.TYPE.GIMMICK == m_Unit.NowStatus.Type)
        {
            if (false == m_Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
            {
                SetAction(ACTION_KIND.STADY);
            }
        }
    }

    /// <summary>
    /// 最初に戻る
    /// </summary>
    public void SetReset()
    {
        // RESET does nothing per frame, so the unit halts.
        m_Sequence = SEQUENCE.RESET;
    }


    /// <summary>
    /// 点滅開始
    /// </summary>
    private void UnitShineStart()
    {
        //点滅時間計測
        m_ShineTime = 2.0f;
        // The blink lasts 2 seconds, starting by brightening 0.05 per frame.
        m_ShineAdd = 0.05f;
    }

    /// <summary>
    /// 点滅終了
    /// </summary>
    private void UnitShineend()
    {
        //色リセット
        SpriteRenderer[] r = GetComponentsInChildren<SpriteRenderer>();
        // Every sprite is set back to white and the blink timers are zeroed.
        foreach (SpriteRenderer render in r)
        {
            render.material.color = new Color(1.0f, 1.0f, 1.0f);
        }
        m_ShineTime = 0.0f;
        m_ShineAdd = 0.0f;
    }

    /// <summary>
    /// 点滅処理
    /// </summary>
    private void UnitShineUpdate()
    {
        // Adds m_ShineAdd to every sprite's colour each frame, bouncing between 1 and 3. From 1.0
        // at 0.05 per frame it takes about 40 frames to pass 3.0 and turn back.
        if (0.0f < m_ShineTime)
        {
            m_ShineTime -= m_BattleMain.DeltaTime();
            if (0.0f > m_ShineTime)
            {
                m_ShineTime = 0.0f;
            }

            //点滅処理
            SpriteRenderer[] r = GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer render in r)
            {
                // After the clamp the timer is exactly 0 on its last frame, which restores white.
                if (0.0f == m_ShineTime)
                {
                    render.material.color = new Color(1.0f, 1.0f, 1.0f);
                }
                else
                {
                    render.material.color = new Color(render.material.color.r + m_ShineAdd, render.material.color.g + m_ShineAdd, render.material.color.b + m_ShineAdd);
                    if (3.0f < render.material.color.r)
                    {
                        render.material.color = new Color(3.0f, 3.0f, 3.0f);
                        m_ShineAdd *= -1.0f;
                    }
                    if (1.0f > render.material.color.r)
                    {
                        render.material.color = new Color(1.0f, 1.0f, 1.0f);
                        m_ShineAdd *= -1.0f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// AI用処理
    /// </summary>
    private void AIUpdate()
    {
        // Cool-downs tick first, even on frames when the AI then stands down.
        float et = m_BattleMain.DeltaTime();
        for (int i = 0; i < m_AIWaitTime.Length; i++)
        {
            if (0.0f < m_AIWaitTime[i])
            {
                m_AIWaitTime[i] -= et;
                if (0.0f > m_AIWaitTime[i])
                {
                    m_AIWaitTime[i] = 0.0f;
                }
            }
        }

        //発見中
        if (ACTION_KIND.FIND == m_ActionNowNo)
        {
            // The AI stays idle during FIND, and when down, asleep, stunned, stopped or frozen.
            return;
        }
        //倒れた
        if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
        {
            return;
        }
        //睡眠
        if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.SLEEP))
        {
            return;
        }
        //スタン
        if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.STUN))
        {
            return;
        }
        //停止
        if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.STOP))
        {
            return;
        }
        //凍結
        if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.FREEZ))
        {
            return;
        }
        //指示があった場合はAI行動をしない
        if (m_ActionInstruct)
        {
            // The routines below run in fixed priority order. Most return while the status is
            // PLAY, so once one starts an action the rest usually skip this frame.
            return;
        }
        //視界に入っていない時
        AILeftView();
        //スペシャルスキル発動
        AISPSkill();
        //回復
        AIHeal();		
        //助ける行動
        AIHelp();
        //回避行動
        AIEvasion();
        //防御行動
        AIDefense();
        //攻撃処理
        AIAttack();
        //サーチ処理
        AISeach();
        //通常処理
        AINormal();
    }

    /// <summary>
    /// 左方向の視界外に入っている場合
    /// </summary>
    private void AILeftView()
    {
        //判定を満たしてない
        if (!m_ViewLeftUnit) return;
        //包囲中は行わない
        if (AI_STATUS.PLAY == m_AIStatus)
        {
            // A unit left behind off the left edge runs right at twice its move speed until back
            // in view, unless an AI action already holds PLAY.
            return;
        }
        if (SetAction(ACTION_KIND.VIEW_RUN))
        {
            //視線外に行った時確実に戻る
            m_VecterMove.Set(m_Unit.NowStatus.MoveSpeed * 2.0f, 0.0f, 0.0f);
            // PLAY keeps the other routines from interrupting the run back.
            m_AIStatus = AI_STATUS.PLAY;
        }
    }
    /// <summary>
    /// 通常のAI行動
    /// </summary>
    private void AINormal()
    {
        //包囲中は行わない
        if (AI_STATUS.PLAY == m_AIStatus)
        {
            // Normal movement runs only when no lock is held, its cool-down is zero and the unit
            // is idle in STADY.
            return;
        }

        //ウエイト時間にある場合
        if (0.0f < m_AIWaitTime[(int)AIPatten.TYPE.NORMAL])
        {
            return;
        }
        //別動作中は
        if (ACTION_KIND.STADY != m_ActionNowNo)
        {
            return;
        }
        // The normal pattern sets a drift velocity. Pattern 1 goes straight (characters right,
        // others left); pattern 2 picks a random angle of 30 to 149 degrees for characters or 210
        // to 329 for others; pattern 3 picks any angle; pattern 0 does nothing.
        switch (m_AIPatten.Normal)
        {
            case 0:
                return;
            case 1:
                //目標値のブレをなくして一直線に１キャラの方向に進む
                if (Status.TYPE.CHARACTER == m_Unit.NowStatus.Type)
                {
                    m_VecterMove.Set(m_Unit.NowStatus.MoveSpeed, 0.0f, 0.0f);
                }
                else
                {
                    m_VecterMove.Set(-m_Unit.NowStatus.MoveSpeed, 0.0f, 0.0f);
                }
                break;
            case 2:
                //角度の設定数値ランダム
                float r;
                if (Status.TYPE.CHARACTER == m_Unit.NowStatus.Type)
                {
                    r = UnityEngine.Random.Range(30, 150);
                }
                else
                {
                    r = UnityEngine.Random.Range(210, 330);
                }
                // Angles are measured from +z toward +x with x = sin and z = cos, so 90 degrees
                // gives (MoveSpeed, 0, 0).
                r *= Mathf.Deg2Rad;
                float n = (float)Math.Sin(r) * m_Unit.NowStatus.MoveSpeed;
                float n1 = (float)Math.Cos(r) * m_Unit.NowStatus.MoveSpeed;
                m_VecterMove.Set(n, 0.0f, n1);
                break;
            case 3:
                {
                    r = UnityEngine.Random.Range(0, 360);
                    r *= Mathf.Deg2Rad;
                    n = (float)Math.Sin(r) * m_Unit.NowStatus.MoveSpeed;
                    n1 = (float)Math.Cos(r) * m_Unit.NowStatus.MoveSpeed;
                    m_VecterMove.Set(n, 0.0f, n1);
                }
                break;
        }

        //範囲外にエネミーがいる場合画面外に移動
        if (Status.TYPE.CHARACTER == m_Unit.NowStatus.Type)
        {
            //左側にいる場合
            if (m_BattleMain.GetEnemyLeft(transform.localPosition.x))
            {
                // A character with an enemy to its left runs left at double speed for one second.
                if (SetAction(ACTION_KIND.RUN))
                {
                    //私的行動
                    m_ActionTime = 1.0f;
                    m_VecterMove.Set(-m_Unit.NowStatus.MoveSpeed * 2.0f, 0.0f, 0.0f);
                }
            }
            //左側にはいない
            else
            {
                // Otherwise the character walks the drift for one second, or runs it at double
                // speed while an enemy is off screen.
                m_ActionTime = 1.0f;
                if (false == m_BattleMain.EnemyViewOutside())
                {
                    //移動
                    SetAction(ACTION_KIND.WALK);
                }
                else
                {
                    m_VecterMove *= 2.0f;
                    //走る
                    SetAction(ACTION_KIND.RUN);
                }
            }
        }
        //エネミーの場合
        else
        {
            //目標がプレイヤーの画面右側にいるとき
            if (m_BattleMain.GetCharacterUnitRight(transform.localPosition.x))
            {
                //ランダム移動領域に移動を行う
                if (SetAction(ACTION_KIND.RUN))
                {
                    //私的行動
                    m_ActionTime = 1.0f;
                    // An enemy to the right of the characters runs right at double speed;
                    // otherwise it walks the drift for two seconds.
                    m_VecterMove.Set(m_Unit.NowStatus.MoveSpeed * 2.0f, 0.0f, 0.0f);
                }
            }
            else
            {
                m_ActionTime = 2.0f;
                SetAction(ACTION_KIND.WALK);
            }
        }
        // PLAY_CUT still lets the higher-priority routines override this movement on later frames.
        m_AINowNo = 0;
        m_AIStatus = AI_STATUS.PLAY_CUT;
    }

    /// <summary>
    /// サーチ行動
    /// </summary>
    private void AISeach()
    {
        //包囲中は行わない
        if (AI_STATUS.PLAY == m_AIStatus)
        {
            // Searching stops while locked, while a search chase is already under way (m_AINowNo
            // 1) and during its cool-down.
            return;
        }
        //指定場所に行っている場合
        if (1 == m_AINowNo) return;
        //ターゲットを探す準備中である場合
        if (0.0f < m_AIWaitTime[(int)AIPatten.TYPE.SEACH])
        {
            return;
        }
        //サーチ範囲にいれる
        m_SeachCollider.enabled = true;
        // The collider is switched on first, and SeachObj stays null until the search component
        // has recorded something.
        if (null == m_SeachCollsion.SeachObj) return;
        //範囲内にターゲットがいるので、確認する
        if (SeachViewOutside(m_SeachCollsion.SeachObj))
        {
            return;
        }
        //実態の視界に入っている場合のみ処理を行う
        if (ViewOutside(gameObject) == false) return;

        // Search pattern 2 runs at the found target, 1 walks to it, 4 attacks it, 5 uses ATTACK2
        // and 6 a run attack; 3 only logs an error.
        switch (m_AIPatten.Seach)
        {
            case 2:     //距離近い敵に走行する
                if (SetAction(ACTION_KIND.TARGET_RUN))
                {
                    //対象を指定
                    m_ApointObject = m_SeachCollsion.SeachObj;
                    // m_AINowNo 1 stops AISeach from re-running while the chase lasts; the target
                    // is also handed to the attack search.
                    m_AINowNo = 1;
                    m_AIStatus = AI_STATUS.PLAY_CUT;
                    //Pointオブジェクトをあらかじめ入れて使い回す
                    m_AttackSeachCollsion.SetSeachObject(m_SeachCollsion.SeachObj);
                    m_SeachCollider.enabled = false;
                }
                break;
            case 1:     //距離近い敵に歩行する
                //指定座標にとっているアクションを行わない
                if (SetAction(ACTION_KIND.TARGET_WALK))
                {
                    //対象を指定
                    m_ApointObject = m_SeachCollsion.SeachObj;
                    m_AINowNo = 1;
                    m_AIStatus = AI_STATUS.PLAY_CUT;
                    //Pointオブジェクトをあらかじめ入れて使い回す
                    m_AttackSeachCollsion.SetSeachObject(m_SeachCollsion.SeachObj);
                    m_SeachCollider.enabled = false;
                }
                break;
            case 3:     //複数体追ってくる
                // Pattern 3 only logs an error.
                Debug.LogError("未対応のAIです");
                break;
            case 4:     //通常攻撃まで行う
                //指定座標にとっているアクションを行わない
                if (SetAction(ACTION_KIND.ATTACK))
                {
                    //対象を指定
                    m_ApointObject = m_SeachCollsion.SeachObj;
                    m_AINowNo = 1;
                    m_AIStatus = AI_STATUS.PLAY;
                    m_SeachCollider.enabled = false;
                    m_AttackSeachCollider.enabled = false;
                }
                break;

            case 5:     //コンボ攻撃まで行う
                //指定座標にとっているアクションを行わない
                if (SetAction(ACTION_KIND.ATTACK2))
                {
                    //対象を指定
                    m_ApointObject = m_SeachCollsion.SeachObj;
                    m_AINowNo = 1;
                    m_AIStatus = AI_STATUS.PLAY;
                    m_SeachCollider.enabled = false;
                    m_AttackSeachCollider.enabled = false;
                }
                break;
            case 6:     //ランアタック攻撃まで行う
                //指定座標にとっているアクションを行わない
                if (SetAction(ACTION_KIND.RUN_ATTACK))
                {
                    //対象を指定
                    m_ApointObject = m_SeachCollsion.SeachObj;
                    m_AINowNo = 1;
                    m_AIStatus = AI_STATUS.PLAY;
                    m_SeachCollider.enabled = false;
                    m_AttackSeachCollider.enabled = false;
                }
                break;
        }
    }
    /// <summary>
    /// 攻撃実行行動
    /// </summary>
    private void AIAttack()
    {
        //包囲中は行わない
        if (AI_STATUS.PLAY == m_AIStatus)
        {
            return;
        }
        //攻撃中の場合
        if (2 == m_AINowNo) return;
        //ターゲットを探す準備中である場合
        if (0.0f < m_AIWaitTime[(int)AIPatten.TYPE.ATTACK])
        {
            return;
        }
        //サーチ範囲にいれる
        m_AttackSeachCollider.enabled = true;
        if (null == m_AttackSeachCollsion.SeachObj) return;

        //範囲内にターゲットがいるので、確認する
        if (SeachViewOutside(m_AttackSeachCollsion.SeachObj))
        {
            return;
        }
        //実態の視界に入っている場合のみ処理を行う
        if (ViewOutside(gameObject) == false) return;

        // Attack pattern 1 attacks, 3 guards for a while, 7 combos, 8 uses ATTACK2, 9 run-attacks
        // and 10 attacks with the fall flag; 2 only logs an error.
        switch (m_AIPatten.Attack)
        {
            case 1:     //通常攻撃
                if (SetAction(ACTION_KIND.ATTACK))
                {
                    //対象を指定
                    m_ApointObject = m_AttackSeachCollsion.SeachObj;
                    m_AINowNo = 2;
                    m_AIStatus = AI_STATUS.PLAY;
                    m_SeachCollider.enabled = false;
                    m_AttackSeachCollider.enabled = false;
                }
                break;
            case 3:     //ガードで間をとる
                if (SetAction(ACTION_KIND.GARD))
                {
                    m_ActionTime = 2.0f;
                    m_AINowNo = 2;
                    m_AIStatus = AI_STATUS.PLAY;
                    // The guard holds 2 s and blocks the attack routine for 5 s.
                    m_AIWaitTime[(int)AIPatten.TYPE.ATTACK] = 5.0f;
                    m_SeachCollider.enabled = false;
                    m_AttackSeachCollider.enabled = false;
                }
                break;
            case 2:
                Debug.LogError("未対応のAIです");
                break;
            case 7:     //コンボ攻撃
                //指定座標にとっているアクションを行わない
                if (SetAction(ACTION_KIND.COMBO_ATTACK))
                {
                    //対象を指定
                    m_ApointObject = m_AttackSeachCollsion.SeachObj;
                    m_AINowNo = 2;
                    m_AIStatus = AI_STATUS.PLAY;
                    m_SeachCollider.enabled = false;
                    m_AttackSeachCollider.enabled = false;
                }
                break;
            case 4:     //通常攻撃もある
                {
                    // Patterns 4, 5 and 6 choose COMBO_ATTACK with 25%, 50% and 75% chance and
                    // ATTACK otherwise. Under pattern 5 a roll of 49 combos and a roll of 50
                    // attacks.
                    int r = UnityEngine.Random.Range(0, 100);
                    //25％でコンボ攻撃
                    if (25 > r)
                    {
                        //指定座標にとっているアクションを行わない
                        if (SetAction(ACTION_KIND.COMBO_ATTACK))
                        {
                            //対象を指定
                            m_ApointObject = m_AttackSeachCollsion.SeachObj;
                            m_AINowNo = 2;
                            m_AIStatus = AI_STATUS.PLAY;
                            m_SeachCollider.enabled = false;
                            m_AttackSeachCollider.enabled = false;
                        }

                    }
                    else
                    {
                        if (SetAction(ACTION_KIND.ATTACK))
                        {
                            //対象を指定
                            m_ApointObject = m_AttackSeachCollsion.SeachObj;
                            m_AINowNo = 2;
                            m_AIStatus = AI_STATUS.PLAY;
                            m_SeachCollider.enabled = false;
                            m_AttackSeachCollider.enabled = false;
                        }
                    }
                }
                break;
            case 5:     //通常攻撃もある
                {
                    int r = UnityEngine.Random.Range(0, 100);
                    //50％でコンボ攻撃
                    if (50 > r)
                    {
                        //指定座標にとっているアクションを行わない
                        if (SetAction(ACTION_KIND.COMBO_ATTACK))
                        {
                            //対象を指定
                            m_ApointObject = m_AttackSeachCollsion.SeachObj;
                            m_AINowNo = 2;
                            m_AIStatus = AI_STATUS.PLAY;
                            m_SeachCollider.enabled = false;
                            m_AttackSeachCollider.enabled = false;
                        }

                    }
                    else
                    {
                        if (SetAction(ACTION_KIND.ATTACK))
                        {
                            //対象を指定
                            m_ApointObject = m_AttackSeachCollsion.SeachObj;
                            m_AINowNo = 2;
                            m_AIStatus = AI_STATUS.PLAY;
                            m_SeachCollider.enabled = false;
                            m_AttackSeachCollider.enabled = false;
                        }
                    }
                }
                break;
            case 6:     //通常攻撃もある
                {
                    int r = UnityEngine.Random.Range(0, 100);
                    //75％でコンボ攻撃
                    if (75 > r)
                    {
                        if (SetAction(ACTION_KIND.COMBO_ATTACK))
                        {
                            //対象を指定
                            m_ApointObject = m_AttackSeachCollsion.SeachObj;
                            m_AINowNo = 2;
                            m_AIStatus = AI_STATUS.PLAY;
                            m_SeachCollider.enabled = false;
                            m_AttackSeachCollider.enabled = false;
                        }

                    }
                    else {
                        if (SetAction(ACTION_KIND.ATTACK))
                        {
                            //対象を指定
                            m_ApointObject = m_AttackSeachCollsion.SeachObj;
                            m_AINowNo = 2;
                            m_AIStatus = AI_STATUS.PLAY;
                            m_SeachCollider.enabled = false;
                            m_AttackSeachCollider.enabled = false;
                        }
                    }
                }
                break;
            case 8:     //コンボ攻撃のみ
                //指定座標にとっているアクションを行わない
                if (SetAction(ACTION_KIND.ATTACK2))
                {
                    //対象を指定
                    m_ApointObject = m_AttackSeachCollsion.SeachObj;
                    m_AINowNo = 2;
                    m_AIStatus = AI_STATUS.PLAY;
                    m_SeachCollider.enabled = false;
                    m_AttackSeachCollider.enabled = false;
                }
                break;
            case 9:     //ランアタック
                //指定座標にとっているアクションを行わない
                if (SetAction(ACTION_KIND.RUN_ATTACK))
                {
                    //対象を指定
                    m_ApointObject = m_AttackSeachCollsion.SeachObj;
                    m_AINowNo = 2;
                    m_AIStatus = AI_STATUS.PLAY;
                    m_SeachCollider.enabled = false;
                    m_AttackSeachCollider.enabled = false;
                }
                break;
            case 10:    //ギミック砲弾
                //指定座標にとっているアクションを行わない
                if (SetAction(ACTION_KIND.ATTACK))
                {
                    //対象を指定
                    m_ApointObject = m_AttackSeachCollsion.SeachObj;
                    m_AINowNo = 2;
                    m_AIStatus = AI_STATUS.PLAY;
                    // Pattern 10 sets the fall flag, so when the attack ends GetFallCheck puts
                    // this unit down.
                    m_FallFalg = true;
                    m_SeachCollider.enabled = false;
                    m_AttackSeachCollider.enabled = false;
                }
                break;
        }
        //複数体のキャラを攻撃する必要なし
        if (m_Unit.NowStatus.Type == Status.TYPE.ENEMY)
        {
            // Enemies drop the found target after each attempt, so it must be detected again next
            // time.
            m_AttackSeachCollsion.SeachObj = null;
        }
    }

    /// <summary>
    /// ヘルプ行動
    /// </summary>
    private void AIHelp()
    {
        //包囲中は行わない
        if (AI_STATUS.PLAY == m_AIStatus)
        {
            return;
        }
        //攻撃中の場合
        if (3 == m_AINowNo) return;
        //ターゲットを探す準備中である場合
        if (0.0f < m_AIWaitTime[(int)AIPatten.TYPE.HELP])
        {
            return;
        }
        GameObject target = null;
        switch(m_AIPatten.Help)
        {
            case 1:     //いれば
                // The help query uses HP ratios 0.99, 0.5 or 0.2 for patterns 1 to 3; other values
                // find no target.
                target = m_BattleMain.GetCharacterUnitHitPoint(0.99f, gameObject.GetComponent<UnitMain>());
                break;
            case 2:     //半分体力
                target = m_BattleMain.GetCharacterUnitHitPoint(0.5f, gameObject.GetComponent<UnitMain>());
                break;
            case 3:     //20%体力
                target = m_BattleMain.GetCharacterUnitHitPoint(0.2f, gameObject.GetComponent<UnitMain>());
                break;
        }
        //指定のターゲットがいた場合
        if(target)
        {
            //味方座標を求める
            Vector3 tergetPos = target.GetComponentInParent<UnitMain>().GetPos();
            //自分との座標差を算出する
            float work_x = tergetPos.x - GetPos().x;
            // Help starts only when the ally is farther than 2 units in the x-z plane; dx 3 and dz
            // 4 give 5.
            float work_z = tergetPos.z - GetPos().z;
            //距離ベクトルを求める
            if(2.0f < (float)Math.Sqrt(work_x*work_x+work_z*work_z))
            {
                //指定座標にとっているアクションを行わない
                if (SetAction(ACTION_KIND.HELP_RUN))
                {
                    //対象を指定
                    m_ApointObject = target.transform.FindChild("MainData").gameObject;
                    // The ally's MainData child becomes the target. The routine locks with number
                    // 3 and a 5 s cool-down.
                    m_AINowNo = 3;
                    m_AIStatus = AI_STATUS.PLAY;
                    m_AIWaitTime[(int)AIPatten.TYPE.HELP] = 5.0f;
                }
            }

        }

    }

    /// <summary>
    /// 防御行動
    /// </summary>
    private void AIDefense()
    {
        //包囲中は行わない
        if (AI_STATUS.PLAY == m_AIStatus)
        {
            return;
        }
        //攻撃中の場合
        if (4 == m_AINowNo) return;
        //ターゲットを探す準備中である場合
        if (0.0f < m_AIWaitTime[(int)AIPatten.TYPE.DEFENCE])
        {
            return;
        }
        GameObject target = null;
        switch (m_AIPatten.Defence)
        {
            case 1:     //いれば
                // Same HP-ratio query as help, but the response is a guard.
                target = m_BattleMain.GetCharacterUnitHitPoint(0.99f, gameObject.GetComponent<UnitMain>());
                break;
            case 2:     //半分体力
                target = m_BattleMain.GetCharacterUnitHitPoint(0.5f, gameObject.GetComponent<UnitMain>());
                break;
            case 3:     //20%体力
                target = m_BattleMain.GetCharacterUnitHitPoint(0.2f, gameObject.GetComponent<UnitMain>());
                break;
        }
        //指定のターゲットがいた場合
        if (target)
        {
            //指定座標にとっているアクションを行わない
            if (SetAction(ACTION_KIND.GARD))
            {
                // The guard lasts 2 s with a 5 s cool-down.
                m_ActionTime = 2.0f;
                m_AINowNo = 4;
                m_AIStatus = AI_STATUS.PLAY;
                m_AIWaitTime[(int)AIPatten.TYPE.DEFENCE] = 5.0f;
            }
        }
    }

    /// <summary>
    /// 回避行動
    /// </summary>
    private void AIEvasion()
    {
        //包囲中は行わない
        if (AI_STATUS.PLAY == m_AIStatus)
        {
            return;
        }
        //攻撃中の場合
        if (5 == m_AINowNo) return;
        //ターゲットを探す準備中である場合
        if (0.0f < m_AIWaitTime[(int)AIPatten.TYPE.EVASION])
        {
            return;
        }
        GameObject target = null;
        // Evasion patterns 1 to 3 query allies by HP ratio. Pattern 4 counters the last unit that
        // damaged this one.
        switch (m_AIPatten.Evasionl)
        {
            case 1:     //いれば
                target = m_BattleMain.GetCharacterUnitHitPoint(0.99f, gameObject.GetComponent<UnitMain>());
                break;
            case 2:     //半分体力
                target = m_BattleMain.GetCharacterUnitHitPoint(0.5f, gameObject.GetComponent<UnitMain>());
                break;
            case 3:     //20%体力
                target = m_BattleMain.GetCharacterUnitHitPoint(0.2f, gameObject.GetComponent<UnitMain>());
                break;
            // The counter attack fires only while the unit is not already attacking.
            case 4:     //アタックがあったカウンター
                //指定座標にとっているアクションを行わない
                if (null != m_AICounterObject)
                {
                    if (ACTION_KIND.ATTACK != m_ActionNowNo)
                    {
                        if (SetAction(ACTION_KIND.ATTACK))
                        {
                            //対象を指定
                            m_ApointObject = m_AICounterObject;
                            // The attacker is forgotten, so one counter is made per remembered
                            // hit.
                            m_AICounterObject = null;
                            //AIが進めなくなるところなので回避
                            return;
                        }
                    }
                }
                break;
        }
        //指定のターゲットがいた場合
        if (target)
        {
            //回避終了指定
            m_AINowNo = 5;
            m_AIStatus = AI_STATUS.PLAY;
        }

    }
    /// <summary>
    /// 体力回復
    /// </summary>
    private void AIHeal()
    {
        //包囲中は行わない
        if (AI_STATUS.PLAY == m_AIStatus)
        {
            return;
        }
        //攻撃中の場合
        if (6 == m_AINowNo) return;
        //ターゲットを探す準備中である場合
        if (0.0f < m_AIWaitTime[(int)AIPatten.TYPE.HEAL])
        {
            return;
        }

        GameObject target = null;
        // Heal patterns 1 to 3 use the same HP ratios as help.
        switch (m_AIPatten.Heal)
        {
            case 1:     //いれば
                target = m_BattleMain.GetCharacterUnitHitPoint(0.99f, gameObject.GetComponent<UnitMain>());
                break;
            case 2:     //半分体力
                target = m_BattleMain.GetCharacterUnitHitPoint(0.5f, gameObject.GetComponent<UnitMain>());
                break;
            case 3:     //20%体力
                target = m_BattleMain.GetCharacterUnitHitPoint(0.2f, gameObject.GetComponent<UnitMain>());
                break;
        }
        if (target)
        {
            //指定座標にとっているアクションを行わない
            if (SetAction(ACTION_KIND.HEAL))
            {
                //対象を指定
                m_ApointObject = target.transform.FindChild("MainData").gameObject;
                // The heal locks the AI with number 6 and a 5 s cool-down.
                m_AINowNo = 6;
                m_AIStatus = AI_STATUS.PLAY;
                m_AIWaitTime[(int)AIPatten.TYPE.HEAL] = 5.0f;
            }
        }
    }

    /// <summary>
    /// スペシャルスキル
    /// </summary>
    private void AISPSkill()
    {
        //攻撃中の場合
        if (7 == m_AINowNo) return;
        //ターゲットを探す準備中である場合
        if (0.0f < m_AIWaitTime[(int)AIPatten.TYPE.SP_SKILL])
        {
            // This routine does not check for PLAY, so it can start a special while another AI
            // action runs, subject to SetAction's rules.
            return;
        }

        bool buff = false;
        // Patterns 1 to 5 fire once as HP first falls below each threshold (1: 75/50/25%, 2: 50%,
        // 3: 20%, 4: 75/50/25%, 5: 80/60/40/20%). Patterns 6 and 7 fire every 30 and 15 seconds.
        switch (m_AIPatten.SpSkill)
        {
            case 1:     //75%,50%,25%体力
                {
                    // At 600 of 1000 HP the ratio is 0.6, below 0.75, so slot 0 is used and a
                    // special fires; the next one fires below 0.5. Crossing several thresholds in
                    // one frame uses them all but fires one special.
                    float hp = (float)m_Unit.NowStatus.HitPoint / (float)m_Unit.NowStatus.MaxHitPoint;
                    if (false == m_AISpSkillOk[0])
                    {
                        if (0.75f > hp)
                        {
                            m_AISpSkillOk[0] = true;
                            buff = true;
                        }
                    }
                    if (false == m_AISpSkillOk[1])
                    {
                        if (0.5f > hp)
                        {
                            m_AISpSkillOk[1] = true;
                            buff = true;
                        }
                    }
                    if (false == m_AISpSkillOk[2])
                    {
                        if (0.25f > hp)
                        {
                            m_AISpSkillOk[2] = true;
                            buff = true;
                        }
                    }
                }                
                break;
            case 2:     //半分体力
                {
                    float hp = (float)m_Unit.NowStatus.HitPoint / (float)m_Unit.NowStatus.MaxHitPoint;
                     if (false == m_AISpSkillOk[0])
                     {
                         if (0.5f > hp)
                         {
                             m_AISpSkillOk[0] = true;
                             buff = true;
                         }
                     }
                }
                break;
            case 3:     //20%体力
                {
                    float hp = (float)m_Unit.NowStatus.HitPoint / (float)m_Unit.NowStatus.MaxHitPoint;
                    if (false == m_AISpSkillOk[0])
                    {
                        if (0.2f > hp)
                        {
                            m_AISpSkillOk[0] = true;
                            buff = true;
                        }
                    }
                }
                break;
            //２回発砲
            case 4:     //75%,50%,25%体力
                {
                    float hp = (float)m_Unit.NowStatus.HitPoint / (float)m_Unit.NowStatus.MaxHitPoint;
                    if (false == m_AISpSkillOk[0])
                    {
                        if (0.75f > hp)
                        {
                            m_AISpSkillOk[0] = true;
                            buff = true;
                        }
                    }
                    if (false == m_AISpSkillOk[1])
                    {
                        if (0.5f > hp)
                        {
                            m_AISpSkillOk[1] = true;
                            buff = true;
                        }
                    }
                    if (false == m_AISpSkillOk[2])
                    {
                        if (0.25f > hp)
                        {
                            m_AISpSkillOk[2] = true;
                            buff = true;
                        }
                    }

                    // Patterns 4 and 5 reroll every frame whether the next special becomes a run
                    // attack, at 50%.
                    int r = UnityEngine.Random.Range(0, 100);
                    m_ActionRunAttackChangeSpSkill = false;
                    //50％でランアタック化
                    if (50 > r)
                    {
                        m_ActionRunAttackChangeSpSkill = true;
                    }
                }
                break;
            //２回発砲
            //ステージ01ボス用
            case 5:     //80,60,40,20
                {
                    float hp = (float)m_Unit.NowStatus.HitPoint / (float)m_Unit.NowStatus.MaxHitPoint;
                    if (false == m_AISpSkillOk[0])
                    {
                        if (0.8f > hp)
                        {
                            m_AISpSkillOk[0] = true;
                            buff = true;
                        }
                    }
                    if (false == m_AISpSkillOk[1])
                    {
                        if (0.6f > hp)
                        {
                            m_AISpSkillOk[1] = true;
                            buff = true;
                        }
                    }
                    if (false == m_AISpSkillOk[2])
                    {
                        if (0.4f > hp)
                        {
                            m_AISpSkillOk[2] = true;
                            buff = true;
                        }
                    }
                    if (false == m_AISpSkillOk[3])
                    {
                        if (0.2f > hp)
                        {
                            m_AISpSkillOk[3] = true;
                            buff = true;
                        }
                    }

                    int r = UnityEngine.Random.Range(0, 100);
                    m_ActionRunAttackChangeSpSkill = false;
                    //50％でランアタック化
                    if (50 > r)
                    {
                        m_ActionRunAttackChangeSpSkill = true;
                    }
                }
                break;
            //15秒でスペシャル発射
            //ステージ02ボス用
            case 7:
                {
                    // The timer runs on battle time and restarts from zero when it fires.
                    m_AISpSkillTime += m_BattleMain.DeltaTime();
                    //15秒
                    if (15.0f < m_AISpSkillTime)
                    {
                        m_AISpSkillTime = 0.0f;
                        buff = true;
                    }
                }
                break;
            //30秒でスペシャル発射
            case 6:
                {
                    m_AISpSkillTime += m_BattleMain.DeltaTime();
                    //30秒
                    if (30.0f < m_AISpSkillTime)
                    {
                        m_AISpSkillTime = 0.0f;
                        buff = true;
                    }
                }
                break;
        }
        // A refused SetAction still spends the threshold or timer.
        if (buff)
        {
            //指定座標にとっているアクションを行わない
            if (SetAction(ACTION_KIND.SPECIALSKILL))
            {
                //対象を指定
                m_AINowNo = 7;
                m_AIStatus = AI_STATUS.PLAY;
            }
        }
    }



///////////////////////////////////////////////////////////////
//////////////////////////外部用処理///////////////////////////
///////////////////////////////////////////////////////////////

    /// <summary>
    /// ターゲット処理
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    private bool SetApointObject(GameObject obj)
    {
        //怒り状態はキャンセル
        if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.ANGER))
        {
            // The target is refused while ANGER holds it.
            return false;
        }
        m_ApointObject = obj;
        return true;
    }


    /// <summary>
    /// 待機モーション
    /// </summary>
    public void SetStady()
    {
        //共通処理
        if (CommonReturn()) return;
        //スタディ切り替えとかしてる
        if (ACTION_KIND.STADY == m_ActionNowNo) return;

        // Ignored while already idle, since setting STADY again would replay its motion.
        SetAction(ACTION_KIND.STADY);
    }

    /// <summary>
    /// 待機モーション
    /// </summary>
    public void SetStadyWait()
    {
        //共通処理
        if (CommonReturn()) return;
        // STADY2 waits 3 s and then returns to STADY.
        if (SetAction(ACTION_KIND.STADY2))
        {
            m_ActionTime = 3.0f;
        }
    }

    /// <summary>
    /// ガードモーション
    /// </summary>
    public void SetGard()
    {
        //共通処理
        if (CommonReturn()) return;
        // Ignored while already guarding.
        if (ACTION_KIND.GARD == m_ActionNowNo) return;

        // Gard's hold loop ends when SetGardRelease clears NowStatus.Gard.
        if (SetAction(ACTION_KIND.GARD))
        {
            m_ActionTime = -1;//無限化入力解除で解除
        }
    }
    /// <summary>
    /// ガードモーション解除
    /// </summary>
    public void SetGardRelease()
    {
        // Clears only the guard flag; the Gard flow sees this and resets the action.
        m_Unit.NowStatus.Gard = false;
    }

    /// <summary>
    /// 移動モーション
    /// </summary>
    public void SetRun(Vector3 v)
    {
        //共通処理
        if (CommonReturn()) return;
        // Ignored while already running.
        if (ACTION_KIND.RUN == m_ActionNowNo) return;

        // Runs toward world point v for one second at double speed. From (0,0,0) to (3,0,4) with
        // speed 1 the step is (1.2, 0, 1.6).
        if (SetAction(ACTION_KIND.RUN))
        {
            v -= GetPos();
            v.Normalize();
            v *= m_Unit.NowStatus.MoveSpeed * 2.0f;
            m_VecterMove.Set(v.x, 0.0f, v.z);
            m_OperationMove = true;
            m_ActionTime = 1.0f;
        }
    }

    //随時移動有一度移動すれば
    public void SetApointRun(Vector3 v)
    {
        //共通処理
        if (CommonReturn()) return;
		// Runs to point v and then idles in STADY2 for 1.5 s.
		if (SetAction(ACTION_KIND.APOINT_RUN_WAIT))
		{
            m_ApointPos = v;
            m_OperationMove = true;
		}		
    }

    /// <summary>
    /// 移動モーション
    /// </summary>
    public void SetRunWait(Vector3 v, Vector3 v2)
    {
        //共通処理
        if (CommonReturn()) return;
        // The direction points from v2 to v, with speed and duration as in SetRun.
        if (SetAction(ACTION_KIND.RUN_WAIT))
        {
            v -= v2;
            v.Normalize();
            v *= m_Unit.NowStatus.MoveSpeed * 2.0f;
            m_VecterMove.Set(v.x, 0.0f, v.z);
            m_OperationMove = true;
            m_ActionTime = 1.0f;
        }
    }

    /// <summary>
    /// 前方走り移動モーション
    /// </summary>
    public void SetFrontRun()
    {
        //共通処理
        if (CommonReturn()) return;
        // Ignored while a RUN_COMPLE run is under way.
        if (m_ActionNowNo == ACTION_KIND.RUN_COMPLE ) return;
        SetRun(false);
    }
    /// <summary>
    /// 後方走り移動モーション
    /// </summary>
    public void SetBuckRun()
    {
        //共通処理
        if (CommonReturn()) return;
        if (m_ActionNowNo == ACTION_KIND.RUN_COMPLE) return;
        SetRun(true);
    }

    /// <summary>
    /// 左右走り移動モーション
    /// </summary>
    public void SetRun(bool type)
    {
        // false runs right (+x) and true runs left, both at double speed for one second.
        if (false == type)
        {
            m_VecterMove.Set(m_Unit.NowStatus.MoveSpeed * 2.0f, 0.0f, 0.0f);
        }
        else
        {
            m_VecterMove.Set(-m_Unit.NowStatus.MoveSpeed * 2.0f, 0.0f, 0.0f);
        }

        // This overload skips CommonReturn.
        if (SetAction(ACTION_KIND.RUN_COMPLE))
        {
            m_OperationMove = true;
            m_ActionTime = 1.0f;
            if(false == type)
            {
                m_OperationFrontRun = true;
            }
            else
            {
                m_OperationBuckRun = true;
            }
        }
        // The instruction flag is set even when the action is refused.
        m_ActionInstruct = true;
    }


    /// <summary>
    /// 指定座標移動
    /// </summary>
    public void SetWalk(Vector3 v)
    {
        //共通処理
        if (CommonReturn()) return;

        // Walks to point v and stops within 0.2.
        if (SetAction(ACTION_KIND.APOINT_WALK))
        {
            m_OperationMove = true;
            m_ApointPos = v;
        }
    }

    /// <summary>
    /// ターゲット指定歩行移動
    /// </summary>
    public void SetTargetWalk(GameObject obj)
    {
        //共通処理
        if (CommonReturn()) return;

        // Walks toward obj, speeding up after 2 s, until contact.
        if (SetAction(ACTION_KIND.TARGET_WALK))
        {
            m_ApointObject = obj;
            m_OperationMove = true;
        }
    }

    /// <summary>
    /// ターゲット指定走り移動
    /// </summary>
    public void SetTargetRun(GameObject obj)
    {
        //共通処理
        if (CommonReturn()) return;

        // Runs toward obj until contact or until it falls.
        if (SetAction(ACTION_KIND.TARGET_RUN))
        {
            m_ApointObject = obj;
            m_OperationMove = true;
        }
    }

    /// <summary>
    /// ランアタック
    /// </summary>
    public void SetRunAttack(GameObject obj)
    {
        //共通処理
        if (CommonReturn()) return;

        //再使用時間が終わるまではなし
        if (0.0f < m_ActionRunAttackWait)
        {
            // Ignored during the 1.5 s cool-down, which ActionUpdate counts down.
            return;
        }

        // The cool-down starts only when the action is accepted.
        if (SetAction(ACTION_KIND.RUN_ATTACK))
        {
            //1.5秒時間をかける
            m_ActionRunAttackWait = 1.5f;
            m_ApointObject = obj;
        }

    }
    /// <summary>
    /// スペシャルスキル
    /// </summary>
    public void SetSpecialSkill()
    {
        //共通処理
        if (CommonReturn()) return;

        //スペシャル中は行わない
        if (ACTION_KIND.SPECIALSKILL == m_ActionNowNo)
        {
            // Ignored while a special is already running.
            return;
        }

        // On success: concentration, speech, sound and effect play, and one special stock is
        // spent.
        if (SetAction(ACTION_KIND.SPECIALSKILL))
        {
            m_BattleMain.ConcentrateStart();
            m_BattleMain.SetWindowData(m_Unit, BattleSpeech.TYPE.SP_INVOKE);
            SoundManager.Instance.PlaySE(SoundManager.SE_25);
            ConcentrateEffect();

            //ストックを使う
            BattleMath.SpecialSkillStockAdd(m_Unit, -1);

            // Sets the AI special timer to 5, so the timed AI patterns wait 10 or 25 more seconds.
            m_AISpSkillTime = 5.0f;
        }
    }

    public void SetSpecialSkill(int type)
    {
        //強制タイプが違う場合
        if (type != m_Unit.NowStatus.SpecialSkill.ActionPattern)
        {
            // Runs only when the forced type matches the special skill's action pattern.
            return;
        }
        SetSpecialSkill();
    }
    /// <summary>
    /// チュートリアル用スペシャルスキル
    /// </summary>
    public void TutorialSpecialSkill()
    {
        // The tutorial special skips CommonReturn and the AI timer.
        if (SetAction(ACTION_KIND.SPECIALSKILL))
        {
            m_BattleMain.TutorialConcentrateStart();
            m_BattleMain.SetWindowData(m_Unit, BattleSpeech.TYPE.SP_INVOKE);
            SoundManager.Instance.PlaySE(SoundManager.SE_25);
            ConcentrateEffect();

            //ストックを使う
            BattleMath.SpecialSkillStockAdd(m_Unit, -1);
        }
    }

    /// <summary>
    /// 蘇生処理
    /// </summary>
    public void SetRevial()
    {
        // Full-HP revival. SetAction accepts REVIVAL even from DOWN.
        if (SetAction(ACTION_KIND.REVIVAL))
        {
            //蘇生処理
            m_RevialHeal = m_Unit.NowStatus.MaxHitPoint;
            //エフェクト
            RevialEffect();
        }
    }

    //////////////////////////
    /////外部問合せメソッド///
    //////////////////////////
    private bool CommonReturn()
    {
        //ダウン時は処理しない
        if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
        {
            // Outside commands are refused while down, asleep, stunned, stopped or frozen, outside
            // GAME, or paused.
            return true;
        }
        //睡眠処理
        if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.SLEEP))
        {
            return true;
        }
        //スタン処理
        if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.STUN))
        {
            return true;
        }
        //停止処理
        if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.STOP))
        {
            return true;
        }
        //凍結処理
        if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.FREEZ))
        {
            return true;
        }
        if (SEQUENCE.GAME != m_Sequence)
        {
            return true;
        }
        if (PauseFlag)
        {
            return true;
        }
        // Passing the checks marks the unit as under outside instruction, which stops AIUpdate
        // until ResetAction clears the flag, even when the following SetAction is refused.
        m_ActionInstruct = true;

        return false;
    }
    /// <summary>
    /// ターゲットと指定したアクションが終わっている場合falseで返す
    /// </summary>
    /// <param name="no"></param>
    /// <returns></returns>
    public bool GetActionEnd(ACTION_KIND no)
    {
        // True whenever the current action is anything other than no.
        if (no != m_ActionNowNo)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// ターゲットと指定したアクションが終わっている場合falseで返す
    /// </summary>
    /// <param name="no"></param>
    /// <returns></returns>
    public bool GetActionEnd(ACTION_KIND[] no)
    {

        // True only when none of the listed kinds is current; an empty array gives true.
        foreach(ACTION_KIND kind in no)
        {
            if (kind == m_ActionNowNo)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 攻撃中ならＴＲＵＥ
    /// </summary>
    /// <returns></returns>
    public bool GetAttack()
    {
        // Counts every attack kind, including the run attack's approach.
        if(ACTION_KIND.ATTACK == m_ActionNowNo ||
            ACTION_KIND.ATTACK2 == m_ActionNowNo||
            ACTION_KIND.COMBO_ATTACK == m_ActionNowNo||
            ACTION_KIND.RUN_ATTACK == m_ActionNowNo)
        {
            return true;
        }
        return false;

    }

    /// <summary>
    /// ダウン終了
    /// </summary>
    public bool ActionDownEnd
    {
        // Set once a down has played out; Revial clears it.
        get
        {
            return m_ActionDownEnd;
        }
    }

    /// <summary>
    /// アクションパターンの時間経過
    /// </summary>
    private void ActionUpdate()
    {
        //再使用時間が終わるまではなし
        if (0.0f < m_ActionRunAttackWait)
        {
            // The run-attack cool-down ticks here, so it also counts during GOAL.
            m_ActionRunAttackWait -= m_BattleMain.DeltaTime();
            if (0.0f > m_ActionRunAttackWait)
            {
                m_ActionRunAttackWait = 0.0f;
            }
        }

        // Each flow method advances m_ActionFlow from 0 (start motion) through its later steps.
        switch (m_ActionNowNo)
        {
            case ACTION_KIND.STADY:
                Stady();
                break;
            case ACTION_KIND.STADY2:
                Stady2();
                break;
            case ACTION_KIND.WALK:
                Walk();
                break;
            case ACTION_KIND.APOINT_WALK:
                ApointWlak();
                break;
            case ACTION_KIND.TARGET_WALK:
                TargetWalk();
                break;
            case ACTION_KIND.RUN:
                Run();
                break;
            case ACTION_KIND.RUN_WAIT:
                RunWait();
                break;
            case ACTION_KIND.RUN_COMPLE:
                RunCompel();
                break;
            case ACTION_KIND.TARGET_RUN:
                TargetRun();
                break;
            case ACTION_KIND.VIEW_RUN:
                ViewRun();
                break;
            case ACTION_KIND.APOINT_RUN_WAIT:
                ApointRunWait();
                break;
            case ACTION_KIND.ATTACK:
                Attack();
                break;
            case ACTION_KIND.ATTACK2:
                Attack2();
                break;
            case ACTION_KIND.COMBO_ATTACK:
                ComboAttack();
                break;
            case ACTION_KIND.RUN_ATTACK:
                RunAttack();
                break;
            case ACTION_KIND.DOWN:
                Down();
                break;
            case ACTION_KIND.SPECIALSKILL:
                SpecialSkill();
                break;
            case ACTION_KIND.REVIVAL:
                Revial();
                break;
            case ACTION_KIND.GARD:
                Gard();
                break;
            case ACTION_KIND.BEND_BACKWARD:
                BendBackWard();
                break;
            case ACTION_KIND.VICTORY:
                Victory();
                break;
            case ACTION_KIND.FIND:
                Find();
                break;
            case ACTION_KIND.HEAL:
                Heal();
                break;
            case ACTION_KIND.HELP_RUN:
                HelpRun();
                break;
            case ACTION_KIND.BAD:
                Bad();
                break;
        }
    }

    /// <summary>
    /// アクションバターンをリセットする
    /// </summary>
    private void ResetAction()
    {
        // Returns to STADY at flow 0 with the timer at zero and releases every lock: guard, AI
        // status and number, outside instruction and the operation flags.
        m_ActionFlow = 0;
        m_ActionNowNo = ACTION_KIND.STADY;
        m_ActionTime = 0.0f;
        m_Unit.NowStatus.Gard = false;

        m_AINowNo = 0;
        m_AIStatus = AI_STATUS.NON;

        m_ActionInstruct = false;

        m_OperationMove = false;
        m_OperationFrontRun = false;
        m_OperationBuckRun = false;
    }

    /// <summary>
    /// アクションパターンをセットする
    /// </summary>
    private bool SetAction(ACTION_KIND no)
    {
        // The only gate for changing action. DOWN leaves only for REVIVAL, and SPECIALSKILL only
        // once the unit is down. BEND_BACKWARD leaves only for DOWN while down and only for
        // SPECIALSKILL otherwise. GARD leaves only for SPECIALSKILL unless down, HEAL and HELP_RUN
        // only for SPECIALSKILL or BEND_BACKWARD, and RUN_ATTACK never for GARD.
        if(ACTION_KIND.DOWN == m_ActionNowNo)
        {
            if(ACTION_KIND.REVIVAL != no)
            {
                return false;
            }
        }
        if(ACTION_KIND.SPECIALSKILL == m_ActionNowNo)
        {
            if (false == m_Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
            {
                return false;
            }
        }
        if(ACTION_KIND.BEND_BACKWARD == m_ActionNowNo)
        {
            //体力ヤバい状態であれば
            if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
            {
                //ダウン以外には移動しないようにする
                if (ACTION_KIND.DOWN != no)
                {
                    return false;
                }
            }
            //倒れるまではスペシャル
            else if (ACTION_KIND.SPECIALSKILL != no)
            {
                return false;
            }
        }
        if (ACTION_KIND.GARD == m_ActionNowNo)
        {
            if (ACTION_KIND.SPECIALSKILL != no)
            {
                if (false == m_Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
                {
                    return false;
                }
            }
        }
        //回復中
        if (ACTION_KIND.HEAL == m_ActionNowNo)
        {
            if (ACTION_KIND.SPECIALSKILL != no)
            {
                if (ACTION_KIND.BEND_BACKWARD != no)
                {
                    return false;
                }
            }
        }
        //助けに行く
        if (ACTION_KIND.HELP_RUN == m_ActionNowNo)
        {
            if ((ACTION_KIND.SPECIALSKILL != no))
            {
                if (ACTION_KIND.BEND_BACKWARD != no)
                {
                    return false;
                }
            }
        }
        if (ACTION_KIND.RUN_ATTACK == m_ActionNowNo)
        {
            //ガードは移行不可
            if (ACTION_KIND.GARD == no)
            {
                return false;
            }
        }

        // On acceptance the flow restarts at 0, even when the kind is the current one. The Gard
        // flag follows whether the new action is GARD, and m_ActionTime and the AI fields are left
        // to the caller.
        m_ActionFlow = 0;
        m_ActionNowNo = no;
        m_Unit.NowStatus.Gard = false;
        if (ACTION_KIND.GARD == m_ActionNowNo)
        {
            m_Unit.NowStatus.Gard = true;
        }

        // Operation flags are cleared here, so callers set them after a successful SetAction.
        m_OperationMove = false;
        m_OperationFrontRun = false;
        m_OperationBuckRun = false;

        return true;
    }
    /// <summary>
    /// 待機フロー
    /// </summary>
    private void Stady()
    {
        // Idle plays its motion once and then does nothing.
        if (0 == m_ActionFlow)
        {
            //待機モーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.STADY);
            m_ActionFlow = 1;
        }
    }

    /// <summary>
    /// 待機フロー
    /// </summary>
    private void Stady2()
    {
        //待機モーションに遷移中
        if (0 == m_ActionFlow)
        {
            //待機モーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.STADY);
            m_ActionFlow = 1;
        }
        else if (1 == m_ActionFlow)
        {
            // Counts down the time callers set: 3 s from SetStadyWait, 1 s after RunWait and 1.5 s
            // after ApointRunWait.
            m_ActionTime -= m_BattleMain.DeltaTime();
            if (0.0f > m_ActionTime)
            {
                ResetAction();
            }
        }
    }
    /// <summary>
    /// 歩行フロー
    /// </summary>
    private void Walk()
    {
        //歩行中
        if (0 == m_ActionFlow)
        {
            //歩行モーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.WALK);
            m_ActionFlow = 1;
        }
        else if (1 == m_ActionFlow)
        {
            // Steps scale by Time.deltaTime over FrameSecond, while the end timer uses battle
            // time. When a frame lasts exactly FrameSecond, each step moves one full m_VecterMove.
            float work_et = Time.deltaTime / BattleData.FrameSecond;
            //移動
            Vector3 work_vec = m_VecterMove;
            work_vec *= work_et;
            Move(work_vec);

            // The walk ends when its time runs out or an outside-commanded walk leaves the screen.
            m_ActionTime -= m_BattleMain.DeltaTime();
            if (0.0f > m_ActionTime)
            {
                ResetAction();
            }

            //カメラ視界外に出たら、やめる
            if (GetCameraViewMove())
            {
                ResetAction();
            }
        }
    }

    /// <summary>
    /// 指定座標歩行フロー
    /// </summary>
    private void ApointWlak()
    {
        //歩行中
        if (0 == m_ActionFlow)
        {
            //歩行モーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.WALK);
            m_ActionFlow = 1;
        }
        //アタック座標移動
        else if (1 == m_ActionFlow)
        {
            //座標を求める
            float work_x = m_ApointPos.x - GetPos().x;
            // The heading is Atan2(dx, dz), turned back into a unit vector by sin and cos and
            // scaled by MoveSpeed.
            float work_z = m_ApointPos.z - GetPos().z;
            float v = (float)Math.Atan2(work_x, work_z);
            float mx = (float)Math.Sin(v) * m_Unit.NowStatus.MoveSpeed;
            float mz = (float)Math.Cos(v) * m_Unit.NowStatus.MoveSpeed;
            //移動
            Move(new Vector3(mx, 0.0f, mz));

            //距離が0.2m以下になったら終了
            if (0.2f > (float)Math.Sqrt(work_x * work_x + work_z * work_z))
            {
                // The 0.2 check uses the distance measured before this frame's move.
                ResetAction();
                return;
            }

            //カメラ視界外に出たら、やめる
            if (GetCameraViewMove())
            {
                ResetAction();
            }
        }
    }
    /// <summary>
    /// 目標歩行フロー
    /// </summary>
    private void TargetWalk()
    {
        //歩行中
        if (0 == m_ActionFlow)
        {
            //歩行モーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.WALK);
            // Phase 1 walks for 2 s; phase 2 then chases at double speed until contact or until
            // the target is lost.
            m_ActionFlow = 1;
            m_ActionTime = 2.0f;
        }
        //歩行モーションに遷移後
        else if (1 == m_ActionFlow)
        {
            if (null != m_ApointObject)
            {
                Vector3 vec;
                // Targets without a UnitMain are followed by transform position. A downed unit
                // target ends the walk.
                UnitMain um = m_ApointObject.GetComponentInParent<UnitMain>();
                if (null != um)
                {
                    //倒れた場合
                    if (um.Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
                    {
                        ResetAction();
                        return;
                    }
                    vec = um.GetPos();
                }
                else
                {
                    vec = m_ApointObject.transform.position;
                }
                //アタック対象の座標を求める
                float work_x = vec.x - GetPos().x;
                float work_z = vec.z - GetPos().z;
                float v = (float)Math.Atan2(work_x, work_z);
                float mx = (float)Math.Sin(v) * m_Unit.NowStatus.MoveSpeed;
                float mz = (float)Math.Cos(v) * m_Unit.NowStatus.MoveSpeed;
                // The unit moves only while the point one step ahead is farther from the target
                // than the target's capsule radius, so it stops at the edge rather than
                // overlapping; the target object must carry a CapsuleCollider.
                Vector2 tergetPoint = new Vector2(GetPos().x + mx, GetPos().z + mz);

                //アタック対象との距離を求める
                float distanceToTarget = Vector2.Distance(tergetPoint, new Vector2(vec.x, vec.z));
                if (distanceToTarget > m_ApointObject.GetComponent<CapsuleCollider>().radius)
                {
                    //移動
                    Move(new Vector3(mx, 0.0f, mz));
                }

                // Contact with the target ends the walk.
                if (m_ApointHit)
                {
                    ResetAction();
                    return;
                }
                // When the 2 s run out, the flow switches to the faster phase 2.
                if (0.0f < m_ActionTime)
                {
                    m_ActionTime -= m_BattleMain.DeltaTime();
                    if (0.0f > m_ActionTime)
                    {
                        m_ActionTime = 0.0f;
                        m_ActionFlow = 2;
                    }
                }
            }
            else
            {
                ResetAction();
            }
        }
        else if (2 == m_ActionFlow)
        {
            if (null != m_ApointObject)
            {
                Vector3 vec;
                UnitMain um = m_ApointObject.GetComponentInParent<UnitMain>();
                if (null != um)
                {
                    //倒れた場合
                    if (um.Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
                    {
                        ResetAction();
                        return;
                    }
                    vec = um.GetPos();
                }
                else
                {
                    vec = m_ApointObject.transform.position;
                }
                //アタック対象の座標を求める
                float work_x = vec.x - GetPos().x;
                float work_z = vec.z - GetPos().z;
                float v = (float)Math.Atan2(work_x, work_z);
                // Phase 2 uses twice the move speed and has no time limit.
                float mSpeed = m_Unit.NowStatus.MoveSpeed * 2;
                float mx = (float)Math.Sin(v) * mSpeed;
                float mz = (float)Math.Cos(v) * mSpeed;
                Vector2 tergetPoint = new Vector2(GetPos().x + mx, GetPos().z + mz);

                //アタック対象との距離を求める
                float distanceToTarget = Vector2.Distance(tergetPoint, new Vector2(vec.x, vec.z));
                if (distanceToTarget > m_ApointObject.GetComponent<CapsuleCollider>().radius)
                {
                    //移動
                    Move(new Vector3(mx, 0.0f, mz));
                }

                if (m_ApointHit)
                {
                    ResetAction();
                    return;
                }
            }
            else
            {
                ResetAction();
            }
        }
    }

    /// <summary>
    /// 走行フロー
    /// </summary>
    private void Run()
    {
        //走行中
        if (0 == m_ActionFlow)
        {
            //走行モーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.RUN);
            m_ActionFlow = 1;
        }
        else if (1 == m_ActionFlow)
        {
            // Same per-frame step as Walk, with the run motion.
            float work_et = Time.deltaTime / BattleData.FrameSecond;
            //移動
            Vector3 work_vec = m_VecterMove;
            work_vec *= work_et;
            Move(work_vec);

            //時間が来たら終了
            m_ActionTime -= m_BattleMain.DeltaTime();
            if (0.0f > m_ActionTime)
            {
                ResetAction();
            }

            //カメラ視界外なら終了
            if (GetCameraViewMove())
            {
                ResetAction();
            }
        }
    }
    /// <summary>
    /// 走打行フロー
    /// </summary>
    private void RunCompel()
    {
        //走行中
        if (0 == m_ActionFlow)
        {
            //走行モーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.RUN);
            m_ActionFlow = 1;
        }
        else if (1 == m_ActionFlow)
        {
            float work_et = Time.deltaTime / BattleData.FrameSecond;
            //移動
            Vector3 work_vec = m_VecterMove;
            work_vec *= work_et;
            Move(work_vec);

            //時間が来たら終了
            m_ActionTime -= m_BattleMain.DeltaTime();
            if (0.0f > m_ActionTime)
            {
                ResetAction();
            }

            //カメラ視界外なら終了
            if (GetCameraViewMove())
            {
                ResetAction();
            }
        }
    }

    /// <summary>
    /// 移動待機フロー
    /// </summary>
    private void RunWait()
    {
        if (0 == m_ActionFlow)
        {
            //走行モーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.RUN);
            m_ActionFlow = 1;
        }
        else if (1 == m_ActionFlow)
        {

            float work_et = Time.deltaTime / BattleData.FrameSecond;
            //移動
            Vector3 work_vec = m_VecterMove;
            work_vec *= work_et;
            Move(work_vec);

            //時間が来たら終了
            m_ActionTime -= m_BattleMain.DeltaTime();
            // When time runs out it idles for one second in STADY2 instead of resetting; the timer
            // is set first because SetAction leaves it alone.
            if (0.0f > m_ActionTime)
            {
                m_ActionTime = 1.0f;
                SetAction(ACTION_KIND.STADY2);
            }

            //カメラ視界外なら終了
            if (GetCameraViewMove())
            {
                ResetAction();
            }
        }
    }

    /// <summary>
    /// 目標走行フロー
    /// </summary>
    private void TargetRun()
    {
        //走行モーションに遷移後
        if (0 == m_ActionFlow)
        {
            //走行モーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.RUN);
            m_ActionFlow = 1;
        }
        else if (1 == m_ActionFlow)
        {
            if (null != m_ApointObject)
            {
                // Targets without a UnitMain, or that have fallen, end the run.
                if (null == m_ApointObject.GetComponentInParent<UnitMain>())
                {
                    ResetAction();
                    return;
                }

                //倒れた時は切る
                if (m_ApointObject.GetComponentInParent<UnitMain>().Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
                {
                    ResetAction();
                    return;
                }
                //アタック対象の座標を求める
                Vector3 vec = m_ApointObject.GetComponentInParent<UnitMain>().GetPos();
                float work_x = vec.x - GetPos().x;
                float work_z = vec.z - GetPos().z;
                float v = (float)Math.Atan2(work_x, work_z);
                float mx = (float)Math.Sin(v) * (m_Unit.NowStatus.MoveSpeed * 2.0f);
                float mz = (float)Math.Cos(v) * (m_Unit.NowStatus.MoveSpeed * 2.0f);
                Vector2 tergetPoint = new Vector2(GetPos().x + mx, GetPos().z + mz);

                //アタック対象との距離を求める
                float distanceToTarget = Vector2.Distance(tergetPoint, new Vector2(vec.x, vec.z));
                if (distanceToTarget > m_ApointObject.GetComponent<CapsuleCollider>().radius)
                {
                    //移動
                    Move(new Vector3(mx, 0.0f, mz));
                }

                if (m_ApointHit)
                {
                    ResetAction();
                    return;
                }
            }
            else
            {
                ResetAction();
            }
        }
    }
    /// <summary>
    /// 視界内へのランフロー
    /// </summary>
    private void ViewRun()
    {
        //走行中
        if (0 == m_ActionFlow)
        {
            //走行モーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.RUN);
            m_ActionFlow = 1;
        }
        else if (1 == m_ActionFlow)
        {
            float work_et = Time.deltaTime / BattleData.FrameSecond;
            //移動
            Vector3 work_vec = m_VecterMove;
            work_vec *= work_et;
            Move(work_vec);

            //視界に入ったら終了
            if(ViewOutside(gameObject))
            {
                // Ends once the unit's viewport x is inside 0.1 to 1.0.
                ResetAction();
            }
        }
    }

    /// <summary>
    /// 指定座標ランフロー
    /// </summary>
    private void ApointRunWait()
    {
        //歩行中
        if (0 == m_ActionFlow)
        {
            //走行モーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.RUN);
            m_ActionFlow = 1;
        }
        //アタック座標移動
        else if (1 == m_ActionFlow)
        {
            //座標を求める
            float work_x = m_ApointPos.x - GetPos().x;
            float work_z = m_ApointPos.z - GetPos().z;
            float v = (float)Math.Atan2(work_x, work_z);
            float mx = (float)Math.Sin(v) * (m_Unit.NowStatus.MoveSpeed * 2.0f);
            float mz = (float)Math.Cos(v) * (m_Unit.NowStatus.MoveSpeed * 2.0f);
            //移動
            Move(new Vector3(mx, 0.0f, mz));

            //距離が0.5m以下になったら終了
            if (0.5f > (float)Math.Sqrt(work_x * work_x + work_z * work_z))
            {
                // Within 0.5, or after leaving the screen on the left, the unit idles 1.5 s in
                // STADY2.
                m_ActionTime = 1.5f;
                SetAction(ACTION_KIND.STADY2);
                return;
            }

            //カメラ視界外に出たら、やめる
            if (GetCameraViewMove())
            {
                m_ActionTime = 1.5f;
                SetAction(ACTION_KIND.STADY2);
            }
        }
    }

    /// <summary>
    /// 攻撃フロー
    /// </summary>
    private void Attack()
    {
        //攻撃中
        if (0 == m_ActionFlow)
        {
            //スキル設定
            m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.AttackSkill;
            // NowSkill becomes the attack skill with hit effect 0 before the hit boxes receive it.
            m_Unit.NowStatus.NowSkill.HitEffectNo = 0;
            //スキル情報
            foreach (UnitAttackCollsion attack in m_AttackCollsion)
            {
                // Every hit box receives the skill it will apply on contact.
                attack.SendMessage("SetDamageSkill", m_Unit.NowStatus.NowSkill);
            }
            //アタックモーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.ATTACK_1);

            if (null != m_ApointObject)
            {
                // Faces the target before the swing.
                ChangeLook(GetPos(), m_ApointObject.transform.position);
            }
            m_ActionFlow = 1;
        }
        //アタックモーションに遷移後
        else if (1 == m_ActionFlow)
        {
            // The attack ends through GetFallCheck once the motion reports IsPlaying.
            if (m_Motion.IsPlaying())
            {
                GetFallCheck();
            }
        }
    }
    /// <summary>
    /// 攻撃フロー
    /// </summary>
    private void Attack2()
    {
        //攻撃中
        if (0 == m_ActionFlow)
        {
            //スキル設定
            m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.ComboSkill;
            // Same as Attack but with ComboSkill and the second attack motion.
            m_Unit.NowStatus.NowSkill.HitEffectNo = 0;
            //スキル情報
            foreach (UnitAttackCollsion attack in m_AttackCollsion)
            {
                attack.SendMessage("SetDamageSkill", m_Unit.NowStatus.NowSkill);
            }
            //アタックモーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.ATTACK_2);
            if (null != m_ApointObject)
            {
                ChangeLook(GetPos(), m_ApointObject.transform.position);
            }
            m_ActionFlow = 1;
        }
        //アタックモーションに遷移後
        else if (1 == m_ActionFlow)
        {
            if (m_Motion.IsPlaying())
            {
                GetFallCheck();
            }
        }
    }

    /// <summary>
    /// コンボ攻撃フロー
    /// </summary>
    private void ComboAttack()
    {
        //攻撃中
        if (0 == m_ActionFlow)
        {
            //スキル設定
            m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.AttackSkill;
            m_Unit.NowStatus.NowSkill.HitEffectNo = 0;
            //スキル情報
            foreach (UnitAttackCollsion attack in m_AttackCollsion)
            {
                attack.SendMessage("SetDamageSkill", m_Unit.NowStatus.NowSkill);
            }
            //アタックモーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.ATTACK_1);
            if (null != m_ApointObject)
            {
                ChangeLook(GetPos(), m_ApointObject.transform.position);
            }
            m_ActionFlow = 1;
        }
        //アタックモーションに遷移後
        else if (1 == m_ActionFlow)
        {
            if (m_Motion.IsPlaying())
            {
                // After the first swing, the attack search collider is switched on and 0.1 s of
                // battle time passes before its result is read.
                m_AttackSeachCollider.enabled = true;
                m_ActionTime = 0.1f;
                m_ActionFlow = 2;
            }
        }
        //フレーム間待機しないと取れない
        else if (2 == m_ActionFlow)
        {
            //アタック識別サーチ
            m_ActionTime -= DeltaTime();
            // Once the wait ends, flow 3 runs in the same frame.
            if (0.0f > m_ActionTime)
            {
                m_ActionTime = 0.0f;
                m_ActionFlow = 3;
            }
        }

        // This is not an else-if, so flow 3 is handled in the same frame the wait ends.
        if (3 == m_ActionFlow)
        {
            //アタック対象がいなくなってる
            if (m_ApointObject)
            {
                //ユニット情報が存在しない
                if (null == m_ApointObject.GetComponentInParent<UnitMain>())
                {
                    GetFallCheck();
                }
                else
                {
                    //倒れた時は切る
                    if (m_ApointObject.GetComponentInParent<UnitMain>().Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
                    {
                        GetFallCheck();
                    }
                    else
                    {
                        //アタックサーチ射程にいなくなっていたら終了
                        if (false == m_AttackSeachCollsion.CheckSeachObject(m_ApointObject))
                        {
                            //変化ないので終了
                            GetFallCheck();
                        }
                        else
                        {
                            //向きだけ再計算
                            Vector3 vec = m_ApointObject.GetComponentInParent<UnitMain>().GetPos();
                            // If the target is still in range, the unit turns to it and plays the
                            // second swing with ComboSkill; otherwise the combo ends after one
                            // swing.
                            float work_x = vec.x- GetPos().x;
                            float work_z = vec.z - GetPos().z;
                            float v = (float)Math.Atan2(work_x, work_z);
                            float vX = (float)Math.Sin(v);
                            float vZ = (float)Math.Cos(v);
                            ChangeLook(new Vector3(vX,0.0f,vZ));
                            //スキル設定
                            m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.ComboSkill;
                            m_Unit.NowStatus.NowSkill.HitEffectNo = 0;
                            //スキル情報
                            foreach (UnitAttackCollsion attack in m_AttackCollsion)
                            {
                                attack.SendMessage("SetDamageSkill", m_Unit.NowStatus.NowSkill);
                            }
                            //アタックモーションに遷移
                            m_Motion.SendMotionPlay((int)MOTION_PATTERN.ATTACK_2);
                            if (null != m_ApointObject)
                            {
                                ChangeLook(GetPos(), m_ApointObject.transform.position);
                            }
                            // The attack search is switched off once the second swing is
                            // committed.
                            m_AttackSeachCollider.enabled = false;
                            m_ActionFlow = 4;
                        }
                    }
                }
            }
            else
            {
                GetFallCheck();
            }
        }
        else if (4 == m_ActionFlow)
        {
            //アタックモーションに遷移後
            if (m_Motion.IsPlaying())
            {
                GetFallCheck();
            }
        }

    }

    /// <summary>
    /// ランアタックフロー
    /// </summary>
    private void RunAttack()
    {
        //走行中
        if (0 == m_ActionFlow)
        {
            //走行モーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.RUN);
            // Charges with the attack search switched on.
            m_ActionFlow = 1;

            //アタック識別サーチ
            m_AttackSeachCollider.enabled = true;
        }
        //走行モーションに遷移後
        else if (1 == m_ActionFlow)
        {
            // Missing or fallen targets end the run attack through GetFallCheck.
            if (null != m_ApointObject)
            {
                //ユニット情報が存在しない
                if (null == m_ApointObject.GetComponentInParent<UnitMain>())
                {
                    GetFallCheck();
                    return;
                }

                //倒れた時は切る
                if (m_ApointObject.GetComponentInParent<UnitMain>().Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
                {
                    GetFallCheck();
                    return;
                }
                //アタック対象の座標を求める
                Vector3 vec = m_ApointObject.GetComponentInParent<UnitMain>().GetPos();
                float work_x = vec.x - GetPos().x;
                float work_z = vec.z - GetPos().z;
                float v = (float)Math.Atan2(work_x, work_z);
                float mx = (float)Math.Sin(v) * (m_Unit.NowStatus.MoveSpeed * 2.0f);
                float mz = (float)Math.Cos(v) * (m_Unit.NowStatus.MoveSpeed * 2.0f);
               
                //移動
                Move(new Vector3(mx, 0.0f, mz));

                //アタックサーチ射程に入ったら発動させる
                if (m_AttackSeachCollsion.CheckSeachObject(m_ApointObject))
                {
                    //スキル情報
                    m_AttackSeachCollider.enabled = false;
                    // When the target enters attack range, the skill switches to RunAttackSkill
                    // with the ATTACK_RUN motion, and the last step is stored as the lunge
                    // velocity.
                    m_AttackSeachCollsion.SetSeachObject(m_ApointObject);
                    m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.RunAttackSkill;
                    m_Unit.NowStatus.NowSkill.HitEffectNo = 0;
                    foreach (UnitAttackCollsion attack in m_AttackCollsion)
                    {
                        attack.SendMessage("SetDamageSkill", m_Unit.NowStatus.NowSkill);
                    }

                    //アタックモーションに遷移
                    m_Motion.SendMotionPlay((int)MOTION_PATTERN.ATTACK_RUN);

                    //体を動かす関係の都合上大きな認識を渡しておく
                    m_ActionTime = 1.0f;


                    // A 1 s lunge window follows.
                    m_ActionFlow = 2;

                    m_VecterMove.Set(mx, 0.0f, mz);
                }

            }
            else
            {
                GetFallCheck();
            }
        }
        else if (2 == m_ActionFlow)
        {

            // During the lunge, frames with the motion's move flag step by the stored velocity
            // times the remaining time, so the lunge slows linearly.
            if (0.0f < m_ActionTime)
            {
                m_ActionTime -= m_BattleMain.DeltaTime();
                if (0.0f >= m_ActionTime)
                {
                    m_ActionTime = 0.0f;
                }
                //モーションに従って体を動かす処理
                if (m_Motion.MoveFlag)
                {
                    //残り時間を指定
                    float work_et = m_ActionTime / 1.0f;
                    //残り時間をかけて動かす
                    float work_x = m_VecterMove.x * work_et;
                    // With 0.4 s left, the unit moves 40% of the stored step.
                    float work_z = m_VecterMove.z * work_et;
                    Move(new Vector3(work_x, 0.0f, work_z));
                }

            }
            //アタックモーションに遷移後
            else if (m_Motion.IsPlaying())
            {
                // After the lunge, the action ends through GetFallCheck when the motion signals.
                GetFallCheck();
            }
        }
    }
    /// <summary>
    /// ダウンフロー
    /// </summary>
    private void Down()
    {
        //ダウン中
        if (0 == m_ActionFlow)
        {
            //停止解除
            if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.STOP))
            {
                // On entry the STOP pause is released, every status is cleared, the down speech
                // and motion play, collisions go off and every hit slot is reset.
                m_Motion.PauseRelese();
            }

            //状態削除
            AllStatusReset();

            m_BattleMain.SetWindowData(m_Unit, BattleSpeech.TYPE.DOWN);

            //ダウンモーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.DOWN);
            m_ActionFlow = 1;

            //当たり判定を全OFF.
            ActiveOff();

            // Clearing the slots drops any hits still queued.
            foreach(HitInfo info in m_HitInfo)
            {
                info.Reset();
            }
        }
        //ダウンモーションに遷移後
        else if (1 == m_ActionFlow)
        {
            // Characters go to phase 2 at once; others wait for the motion signal.
            if (m_Motion.IsPlaying())
            {
                m_ActionFlow = 2;
            }
            else if (Status.TYPE.CHARACTER == m_Unit.NowStatus.Type)
            {
                m_ActionFlow = 2;
            }
        }
        else if (2 == m_ActionFlow)
        {
            //ダウン終了
            m_ActionDownEnd = true;

            //敵キャラは死ぬまで
            if (Status.TYPE.CHARACTER != m_Unit.NowStatus.Type)
            {
                //飛び道具がまだ残っている場合は
                LongRangeAttack[] r = GetComponentsInChildren<LongRangeAttack>();
                // Non-characters wait until none of their LongRangeAttack children is still
                // moving, then record the defeat, resolve drops and destroy themselves. Characters
                // stay down until revived.
                foreach (LongRangeAttack lor in r)
                {
                    //移動中であれば待つ
                    if (lor.GetActiveMove())
                    {
                        return;
                    }
                }


                //敵コード保存
                BattleData.GetBattleInfo().AddEnemyCode(m_Unit.placementCode);
                //ドロップアイテム判定
                int[] work_drop = new int[3];                
                BattleData.GetBattleInfo().GetDropItem(m_Unit.placementCode, ref work_drop);
                // work_drop[0] is the drop kind, and 0 or less means no drop. Money shows a gold
                // label with work_drop[2], and the box kinds bump BattleMain's box counts.
                if (0 < work_drop[0])
                {
                    m_BattleCommon.DropCopyCreate(work_drop[0], work_drop[1], GetPos());
                }
                if (work_drop[0] == (int)ResultData.ITEM_GET.MONEY)
                {
                    m_BattleMain.DispGoldLabel(work_drop[2]);
                }
                else if(work_drop[0] == (int)ResultData.ITEM_GET.BOX_N)
                {
                    m_BattleMain.BoxCount(1, 0, 0);
                }
                else if (work_drop[0] == (int)ResultData.ITEM_GET.BOX_R)
                {
                    m_BattleMain.BoxCount(0, 1, 0);
                }
                else if (work_drop[0] == (int)ResultData.ITEM_GET.BOX_UR)
                {
                    m_BattleMain.BoxCount(0, 0, 1);
                }
            
                SoundManager.Instance.PlaySE(SoundManager.SE_08);
                // Destroying the object removes this component too.
                UnityEngine.Object.Destroy(gameObject);
            }
        }
        return;
    }

    /// <summary>
    /// ガードフロー
    /// </summary>
    private void Gard()
    {
        //ガード中
        if (0 == m_ActionFlow)
        {
            // A negative time selects the hold loop (phase 2); a positive time counts down in
            // phase 1.
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.GARD);
            m_ActionFlow = 1;

            //時間が０以下であればループへ移行
            if (0.0f > m_ActionTime)
            {
                m_ActionFlow = 2;
            }
        }
        else if (1 == m_ActionFlow)
        {
            //時間計測
            if (0.0f < m_ActionTime)
            {
                // A time of exactly 0 stays in phase 1 and never ends on its own.
                m_ActionTime -= m_BattleMain.DeltaTime();
                if (0.0f >= m_ActionTime)
                {
                    ResetAction();
                    m_ActionTime = 0.0f;
                }
            }
        }
        else if (2 == m_ActionFlow)
        {
            //時間がマイナスの場合はループ処理をおこない、ガード解除で終了する
            if (false == m_Unit.NowStatus.Gard)
            {
                // The hold ends when the guard flag is cleared.
                ResetAction();
            }
        }

    }

    /// <summary>
    /// 後弓反りフロー
    /// </summary>
    private void BendBackWard()
    {
        //弓反り中
        if (0 == m_ActionFlow)
        {
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.BEND_BACKWARD);
            m_ActionFlow = 1;
            // The flinch lasts at least 0.5 s, with continuous collision detection while knocked
            // back.
            m_ActionTime = 0.5f;
            rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
        }
        //体勢はいってる
        else if (1 == m_ActionFlow)
        {
            if (0.0f < m_ActionTime)
            {
                m_ActionTime -= m_BattleMain.DeltaTime();
            }
            //処理を抜けて地面に接地したら降参させる
            if (0.0f >= m_ActionTime)
            {
                // After the minimum time it waits for ground contact; then zero HP leads to DOWN,
                // otherwise back to STADY, and discrete detection is restored.
                if (m_CollsionGroundHit)
                {
                    if (0 >= m_Unit.NowStatus.HitPoint)
                    {
                        SetAction(ACTION_KIND.DOWN);
                    }
                    else
                    {
                        ResetAction();
                        m_ActionTime = 0;
                    }
                    rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
                }
            }
        }
    }

    /// <summary>
    /// 勝利ポーズ
    /// </summary>
    private void Victory()
    {
        if (0 == m_ActionFlow)
        {
            // Plays the victory motion once.
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.VICTORY);
            m_ActionFlow = 1;
        }
    }

    /// <summary>
    /// 蘇生フロー(リジョン)
    /// </summary>
    private void Revial()
    {
        if (0 == m_ActionFlow)
        {
            // On entry it heals m_RevialHeal, refreshes the gauge and grants 3 s of invincibility.
            m_ActionFlow = 1;

            m_ActionTime = 1.0f;

            //体力回復
            BattleMath.SetHitPoint(m_Unit, m_RevialHeal);
            HealDamageDisp(m_RevialHeal);
            m_HitPointGauge.SetHp(BattleMath.GetNowHpPercent(m_Unit));
            //無敵数秒付与
            m_Invincible = 3.0f;
        }
        else
        {
            if (0.0f < m_ActionTime)
            {
                m_ActionTime -= m_BattleMain.DeltaTime();
                if (0.0f > m_ActionTime)
                {
                    // After 1 s the DOWN state is cleared, collisions come back and the unit
                    // returns to STADY.
                    m_Unit.NowStatus.SetBadState(Status.BADDTATUS.DOWN, false);
                    m_ActionDownEnd = false;
                    ActiveOn();
                    ResetAction();
                    m_ActionTime = 0.0f;
                }
            }
        }
    }

    /// <summary>
    /// 必殺技フロー
    /// </summary>
    private void SpecialSkill()
    {
        //必殺技中
        if (0 == m_ActionFlow)
        {
            //スキル設定
            if (m_ActionRunAttackChangeSpSkill)
            {
                // The run-attack variant uses RunAttackSkill. Either way NowSkill gets hit effect
                // 1 and type 5, which the damage and gauge code check.
                m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.RunAttackSkill;
            }
            else
            {
                m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.SpecialSkill;
            }
            m_Unit.NowStatus.NowSkill.HitEffectNo = 1;
            m_Unit.NowStatus.NowSkill.SkillType = 5;
            //スキル情報
            foreach (UnitAttackCollsion attack in m_AttackCollsion)
            {
                attack.SendMessage("SetDamageSkill", m_Unit.NowStatus.NowSkill);
            }
            //ボス用演出
            if (m_Unit.Attribute.Type == Unit.ATTRIBUTE.BOSS2)
            {
                // BOSS2 specials also tell BattleMain to show its skill words.
                m_BattleMain.SendMessage("SetWordBossSkill");
            }
            //座標指定で行う場合
            if ((int)AttackPattern.Target.GIMMICK == m_Unit.NowStatus.NowSkill.Target)
            {
                // A GIMMICK-targeted special with a target first runs to it (phases 3 and 4)
                // before its motion plays.
                if (null != m_ApointObject)
                {
                    m_ActionFlow = 3;
                    return;
                }
            }
            m_ActionFlow = 1;
        }
        //待機後
        else if (1 == m_ActionFlow)
        {
            //ランアタック化
            if (m_ActionRunAttackChangeSpSkill)
            {
                //アタックモーションに遷移
                m_Motion.SendMotionPlay((int)MOTION_PATTERN.ATTACK_RUN);
                m_ActionFlow = 2;
            }
            //それ以外
            else
            {
                // The motion is chosen by the suffix of entry skill 5, "001" to "005"; any other
                // suffix plays no motion but still moves to phase 2.
                string skillName = null;
                string[] name = m_Unit.EntrySkill.GetEntrySkill(5).Split('_');
                skillName = name[name.Length - 1];
                if (skillName.Equals("001"))
                {
                    //特殊スキル
                    m_Motion.SendMotionPlay((int)MOTION_PATTERN.SPECIAL_SKILL_01);
                }
                else if (skillName.Equals("002"))
                {
                    //特殊スキル
                    m_Motion.SendMotionPlay((int)MOTION_PATTERN.SPECIAL_SKILL_02);
                }
                else if (skillName.Equals("003"))
                {
                    //着弾状態があるので、エフェクトが変化する
                    if (Unit.JOB.SHIORI == m_Unit.Attribute.Job)
                    {
                        // For the job checked here, skill "003" uses hit effect 3.
                        m_Unit.NowStatus.NowSkill.HitEffectNo = 3;
                    }

                    //特殊スキル
                    m_Motion.SendMotionPlay((int)MOTION_PATTERN.SPECIAL_SKILL_03);
                }
                else if (skillName.Equals("004"))
                {
                    //特殊スキル
                    m_Motion.SendMotionPlay((int)MOTION_PATTERN.SPECIAL_SKILL_04);
                }
                else if (skillName.Equals("005"))
                {
                    //特殊スキル
                    m_Motion.SendMotionPlay((int)MOTION_PATTERN.SPECIAL_SKILL_05);
                }
                m_ActionFlow = 2;
            }
        }
        //モーション後
        else if (2 == m_ActionFlow)
        {
            //必殺技モーションに遷移後
            if (m_Motion.IsPlaying())
            {
                // The special ends through GetFallCheck once the motion signals.
                GetFallCheck();
            }
        }
        //座標移動
        else if (3 == m_ActionFlow)
        {
            //走行モーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.RUN);
            // The approach is given 0.5 s once within 3 units of the target.
            m_ActionFlow = 4;
            m_ActionTime = 0.5f;
        }
        //座標移動
        else if (4 == m_ActionFlow)
        {
            // A missing or fallen target, contact, or the expired 0.5 s all go straight to the
            // motion phase.
            if (null != m_ApointObject)
            {
                //ユニット情報が存在しない
                if (null == m_ApointObject.GetComponentInParent<UnitMain>())
                {
                    m_ActionFlow = 1;
                    return;
                }
                //倒れた時は切る
                if (m_ApointObject.GetComponentInParent<UnitMain>().Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
                {
                    m_ActionFlow = 1;
                    return;
                }
                //アタック対象の座標を求める
                Vector3 vec = m_ApointObject.GetComponentInParent<UnitMain>().GetPos();
                float work_x = vec.x - GetPos().x;
                float work_z = vec.z - GetPos().z;
                float v = (float)Math.Atan2(work_x, work_z);
                float mx = (float)Math.Sin(v) * (m_Unit.NowStatus.MoveSpeed * 2.0f);
                float mz = (float)Math.Cos(v) * (m_Unit.NowStatus.MoveSpeed * 2.0f);

                //移動
                Move(new Vector3(mx, 0.0f, mz));

                //判定を満たしている場合
                float hitLength = Vector3.Distance(transform.localPosition, vec);
                // Distance uses local position against the target's GetPos.
                if (3.0f > hitLength)
                {
                    m_ActionTime -= m_BattleMain.DeltaTime();
                    if (0.0f > m_ActionTime)
                    {
                        m_ActionFlow = 1;
                    }
                }

                if (m_ApointHit)
                {
                    m_ActionFlow = 1;
                }
            }
            else
            {
                m_ActionFlow = 1;
            }
        }
    }

    /// <summary>
    /// 見る
    /// </summary>
    private void Find()
    {
        if (0 == m_ActionFlow)
        {
            // Plays the find motion; when it signals, the unit switches to TARGET_RUN.
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.FIND);
            m_ActionFlow = 1;
        }
        else if (1 == m_ActionFlow)
        {
            if(m_Motion.IsPlaying())
            {
                SetAction(ACTION_KIND.TARGET_RUN);
                return;
            }
        }
    }
    /// <summary>
    /// 治療
    /// </summary>
    private void Heal()
    {
        if (0 == m_ActionFlow)
        {
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.RUN);
            m_ActionFlow = 1;
            // Runs toward the ally for up to 1.5 s.
            m_ActionTime = 1.5f;
        }
        //アタック座標移動
        else if (1 == m_ActionFlow)
        {
            // A missing or fallen target cancels the heal.
            if (null == m_ApointObject)
            {
                ResetAction();
                return;
            }
            if (null == m_ApointObject.GetComponentInParent<UnitMain>())
            {
                ResetAction();
                return;
            }
            //倒れた時は切る
            if (m_ApointObject.GetComponentInParent<UnitMain>().Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
            {
                ResetAction();
                return;
            }
            //アタック対象の座標を求める
            Vector3 vec = m_ApointObject.GetComponentInParent<UnitMain>().GetPos();
            float work_x = vec.x - GetPos().x;
            float work_z = vec.z - GetPos().z;
            float v = (float)Math.Atan2(work_x, work_z);
            float mx = (float)Math.Sin(v) * (m_Unit.NowStatus.MoveSpeed * 2.0f);
            float mz = (float)Math.Cos(v) * (m_Unit.NowStatus.MoveSpeed * 2.0f);
            Move(new Vector3(mx, 0.0f, mz));


            m_ActionTime -= m_BattleMain.DeltaTime();
            //回復
            if(0.0f > m_ActionTime)
            {
                // On timeout or contact the unit plays the heal attack with HealSkill; the action
                // ends when the motion signals.
                m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.HealSkill;
                //スキル情報
                foreach (UnitAttackCollsion attack in m_AttackCollsion)
                {
                    attack.SendMessage("SetDamageSkill", m_Unit.NowStatus.NowSkill);
                }
                //アタックモーションに遷移
                m_Motion.SendMotionPlay((int)MOTION_PATTERN.ATTACK_HEAL);
                m_ActionFlow = 2;
            }
                //待機ポイントに行ったら終了（行かなくても終了）
            else if(m_ApointHit)
            {
                m_Unit.NowStatus.NowSkill = m_Unit.NowStatus.HealSkill;
                //スキル情報
                foreach (UnitAttackCollsion attack in m_AttackCollsion)
                {
                    attack.SendMessage("SetDamageSkill", m_Unit.NowStatus.NowSkill);
                }
                //アタックモーションに遷移
                m_Motion.SendMotionPlay((int)MOTION_PATTERN.ATTACK_HEAL);
                m_ActionFlow = 2;
            }
        }
        else if (2 == m_ActionFlow)
        {
            if(m_Motion.IsPlaying())
            {
                ResetAction();
                return;
            }
        }
    }

    /// <summary>
    /// ヘルプ
    /// </summary>
    private void HelpRun()
    {
        //走行中
        if (0 == m_ActionFlow)
        {
            //走行モーションに遷移
            m_Motion.SendMotionPlay((int)MOTION_PATTERN.RUN);
            m_ActionFlow = 1;
        }
        //アタック座標移動
        else if (1 == m_ActionFlow)
        {
            // A missing or fallen ally ends the help run.
            if (null == m_ApointObject)
            {
                ResetAction();
                return;
            }
            if (null == m_ApointObject.GetComponentInParent<UnitMain>())
            {
                ResetAction();
                return;
            }
            //倒れた時は切る
            if (m_ApointObject.GetComponentInParent<UnitMain>().Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN))
            {
                ResetAction();
                return;
            }
            //アタック対象の座標を求める
            Vector3 vec = m_ApointObject.GetComponentInParent<UnitMain>().GetPos();
            float work_x = vec.x - GetPos().x;
            float work_z = vec.z - GetPos().z;
            float v = (float)Math.Atan2(work_x, work_z);
            float mx = (float)Math.Sin(v) * (m_Unit.NowStatus.MoveSpeed * 2.0f);
            float mz = (float)Math.Cos(v) * (m_Unit.NowStatus.MoveSpeed * 2.0f);
            Move(new Vector3(mx, 0.0f, mz));

            //判定を満たしている場合
            if (2.0f > (float)Math.Sqrt(work_x * work_x + work_z * work_z))
            {
                // Ends within 2 units, with no time limit.
                ResetAction();
            }


        }
    }

    /// <summary>
    /// 悪状態
    /// </summary>
    private void Bad()
    {
        if (0 == m_ActionFlow)
        {
            // Characters show the down motion while disabled; others stand.
            if (Status.TYPE.CHARACTER == m_Unit.NowStatus.Type)
            {
                m_Motion.SendMotionPlay((int)MOTION_PATTERN.DOWN);
            }
            else
            {
                m_Motion.SendMotionPlay((int)MOTION_PATTERN.STADY);
            }
            m_ActionFlow = 1;
        }
    }

    /// <summary>
    /// 武器スキル状態反映
    /// </summary>
    private void StartSetWeaponSkill()
    {
        // Applies a self-targeted weapon skill when it targets the unit itself.
        if (null == m_Unit.Weapon) return;
        Skill skill = m_Unit.NowStatus.WeaponSkill;
        if (null == skill) return;

        //自分に影響を与えるスキルの場合
        if ((int)AttackPattern.Target.PURPOSE == skill.Target)
        {
            //良状態
            if (skill.ActionPattern == 4)
            {
                // Action pattern 4 with support above 100 grants a good state; action pattern 2
                // applies a stat change.
                if (100 < skill.SupportPattern)
                {
                    BattleMath.GoodStatus(skill, m_Unit);
                }
            }
            //UP
            else if (skill.ActionPattern == 2)
            {
                BattleMath.StatusChange(skill, m_Unit, false);
            }
        }

    }

    /// <summary>
    /// 強制回復
    /// </summary>
    public void CompelHeal()
    {
        if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN)) return;
        //強き心中は効果がない
        if (m_Unit.NowStatus.GetGoodState(Status.GOODDTATUS.STRONGBODY))
        {
            return;
        }
        // Heals 20% of max HP, truncated; 1234 gives 246. Down units and STRONGBODY units are
        // skipped.
        int heal = (int)((float)m_Unit.NowStatus.MaxHitPoint * 0.2f);
        //ダメージ
        BattleMath.SetHitPoint(m_Unit, heal);
        //ヒールダメージ表示
        HealDamageDisp(heal);
        //エフェクト
        HealEffect();

        m_HitPointGauge.SetHp(BattleMath.GetNowHpPercent(m_Unit));
    }

    /// <summary>
    /// 強制メディカル
    /// </summary>
    public void CompelMedical()
    {
        // Clears every bad state unless down.
        if (m_Unit.NowStatus.GetBadState(Status.BADDTATUS.DOWN)) return;
        //悪状態
        AllBadStatusReset();
        //エフェクト
        MedicalEffect();
    }

    /// <summary>
    /// 戦闘中エラー時リスタート
    /// </summary>
    private void Restart()
    {
        //状態回復
        for (int i = 0; i < m_BadStatusFlag.Length; i++)
        {
            // Reapplies the side effects of states already in NowStatus.
            if (m_Unit.NowStatus.GetBadState((Status.BADDTATUS)i))
            {
                switch (i)
                {
                    case (int)Status.BADDTATUS.ANGER:
                        // The hate target is looked up again by its saved ID.
                        m_HateTegetObject = m_BattleMain.GetSeachObject(m_Unit.NowStatus.HateTegetObjectID);
                        m_AIStatus = AI_STATUS.NON;
                        m_AINowNo = 0;
                        SetAction(ACTION_KIND.FIND);
                        break;
                    case (int)Status.BADDTATUS.SLOW:
                        m_Motion.SpeedChange(m_BattleMain.GetBattleSpeed + m_Unit.NowStatus.ActionSpeed - 1.0f);
                        break;
                    case (int)Status.BADDTATUS.STOP:
                        //疑似一時停止
                        m_Motion.Pause();
                        break;
                    case (int)Status.BADDTATUS.INVERSION:
                        if (0.0f > transform.localScale.x)
                        {
                            transform.localScale = new Vector3(-m_Unit.NowStatus.UnitSize, m_Unit.NowStatus.UnitSize, 1);
                        }
                        else
                        {
                            transform.localScale = new Vector3(m_Unit.NowStatus.UnitSize, m_Unit.NowStatus.UnitSize, 1);
                        }
                        break;
                    case (int)Status.BADDTATUS.DOWN:
                        m_Motion.SendMotionPlay((int)MOTION_PATTERN.DOWN);
                        // m_ActionNowNo is set directly, bypassing SetAction; m_ActionFlow is
                        // still 0, so Down's entry step runs on the next update.
                        m_ActionNowNo = ACTION_KIND.DOWN;
                        //当たり判定を全OFF.
                        ActiveOff();
                        m_ActionDownEnd = true;
                        break;
                }
                // Icons return only for states whose timer is above zero.
                if (0.0f < m_Unit.NowStatus.GetBadStateTime((Status.BADDTATUS)i))
                {
                    m_BallonMotion.SetBadIcon(i);
                }
            }
        }
        //良状態
        for (int i = 0; i < m_GoodStatusFlag.Length; i++)
        {
            if (m_Unit.NowStatus.GetGoodState((Status.GOODDTATUS)i))
            {
                switch (i)
                {
                    // STRONGBODY retimes the motion and WING re-enables gimmick search.
                    case (int)Status.GOODDTATUS.STRONGBODY:
                        m_Motion.SpeedChange(m_BattleMain.GetBattleSpeed + m_Unit.NowStatus.ActionSpeed - 1.0f);
                        break;
                    case (int)Status.GOODDTATUS.WING:
                        m_GimmickSeachCollider.enabled = true;
                        break;
                }

                if (0.0f < m_Unit.NowStatus.GetGoodStateTime((Status.GOODDTATUS)i))
                {
                    m_BallonMotion.SetGoodIcon(i);
                }
            }
        }
        // The gauge is refreshed from the restored HP.
        m_HitPointGauge.SetHp(BattleMath.GetNowHpPercent(m_Unit));
    }

    private void GetFallCheck()
    {
        // Shared end for attacks and specials. With the fall flag set, the unit is put down,
        // counted as cleared and flinches on its way to DOWN.
        if(true == m_FallFalg)
        {
            m_Unit.NowStatus.SetBadState(Status.BADDTATUS.DOWN, true);

            //当たり判定の設定
            if (Status.TYPE.GIMMICK == m_Unit.NowStatus.Type)
            {
                BattleData.GetBattleInfo().ClearGimmickCount++;
            }
            else if (Status.TYPE.ENEMY == m_Unit.NowStatus.Type)
            {
                BattleData.GetBattleInfo().ClearEnemyCount++;
                m_BattleMain.ClearEnemy = this;
            }
            SetAction(ACTION_KIND.BEND_BACKWARD);
        }
        else
        {
            // Without the fall flag the action simply resets.
            ResetAction();
        }
    }


    /// <summary>
    /// ストーリーが始まってから入る初期化
    /// </summary>
    public void InitAfterShortStory()
    {
        // After a story scene: idle motion, HP gauge removed, facing LEFT, icons cleared and
        // lock-on removed.
        m_Motion.SendMotionPlay((int)MOTION_PATTERN.STADY);
        if(null != m_HitPointGauge)
        {
            Destroy(m_HitPointGauge.gameObject);
        }
        ChangeLook(Status.LOOK.LEFT);
        m_BallonMotion.DeleteIconAll();
        LockOnDetachObject();
    }
}
