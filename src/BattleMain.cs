/// <summary>
/// Runs one battle scene as a per-frame state machine. Update switches on m_Sequence, which Start
/// sets to INIT; it then walks through loading (the LoadData coroutine), an optional short story,
/// the opening direction, tutorial or normal play, and finally clear, failure with continue, or
/// time-up before it loads the Result scene. LateUpdate turns Unity's frame time into a battle
/// delta and a frame multiplier scaled by the battle speed, and every battle timer here reads those
/// values. Party units sit in slots 0-2 with the helper in slot 3, and enemies sit in m_Enemy by
/// stage index; almost every loop walks these arrays and skips null slots. Pause is a toggle shared
/// by cut-ins, concentrate, bless, tutorial steps and the pause window, so each pausing call must
/// be matched by a second call that resumes.
/// </summary>
public class BattleMain : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Compared as an int against Options.Battle.CameraView in SetCameraPostion. MAX has no branch
    /// there, so that value leaves the camera rig's height and depth unchanged and only the text
    /// camera copy runs.
    /// </summary>
    public enum CAMERA_MODE
    {
        SHORT = 0,
        MIDDLE,
        LONG,
        MAX
    }

    /// <summary>
    /// States handled by Update. NEXT_SCENE advances by adding one to the value, so the declaration
    /// order is itself the chained flow, for example INIT, LOAD_END, SET, FADE or FAILED, CONTINUE,
    /// CONTINUE_WAIT. Inserting or reordering members changes where every NEXT_SCENE call lands.
    /// </summary>
    private enum SEQUENCE
    {
        /// <summary>
        /// Has no case in Update, so the machine idles here. CLEAR parks in NONE while its fade
        /// runs, and the fade callback then chooses the real next state.
        /// </summary>
        NONE = 0,
        INIT,
        LOAD_END,
        SET,
        FADE,
        SHORT_STORY,
        SHORT_STORY_END,
        START_FADE,
        START,
        TUTORIAL,
        TUTORIAL_PLAY1,
        TUTORIAL_PLAY2,
        TUTORIAL_PLAY3,
        PLAY,
        CONCENTRATE,
        CUTIN,
        CLEAR_WAIT,
        CLEAR,
        AFTER_SHORT_STORY,
        AFTER_SHORT_STORY_END,
        FAILED,
        CONTINUE,
        CONTINUE_WAIT,
        TIME_UP_FAILED,

        /// <summary>
        /// Set by SetBattleReset. Its Update case does nothing, which stops all battle logic while
        /// the server reset and the scene reload run.
        /// </summary>
        RESET,

        /// <summary>
        /// Last member, and NEXT_SCENE never moves past it.
        /// </summary>
        END,
    }

    /// <summary>
    /// Written mainly by Update, but also from outside the switch by SetBattleReset, CutInStart,
    /// CutInHelperStart, ConcentrateStart and the CLEAR fade callbacks. Any of these can interrupt
    /// whatever state Update was in.
    /// </summary>
    private BattleMain.SEQUENCE m_Sequence;
    /// <summary>
    /// Set true only as the last step of the LoadData coroutine. LOAD_END polls it and does all of
    /// its one-time setup in the first frame it is true.
    /// </summary>
    private bool m_LoadEnd;

    /// <summary>
    /// LoadData fills only slots 0-2 (party) and 3 (helper). The loops bound themselves by
    /// BattleData.GetCharacterUnitJoinMax() and skip null slots, so a party of fewer than three
    /// leaves gaps.
    /// </summary>
    private UnitMain[] m_CharacterUnit = new UnitMain[5];

    /// <summary>
    /// Enemies are stored under their enemy-data index, so gaps in the data leave null slots.
    /// LoadData writes one slot per enemy data entry, so the stage's enemy count must fit within
    /// these 30 slots.
    /// </summary>
    private UnitMain[] m_Enemy = new UnitMain[30];

    private StageMain m_Stage;
    private WeaponMain m_Weapon;

    /// <summary>
    /// Assigned only through SetBless in this class. LOAD_END calls SetData on it and hides it, and
    /// BlessStart and BlessGaugeUpdate start and end its motion.
    /// </summary>
    private Bless m_Bless;

    /// <summary>
    /// Found by name in LOAD_END after LoadData has loaded the BattleCommon scene additively. It
    /// supplies the lock-on markers, the text camera, quest directions, cut-ins and the finish
    /// effect prefab.
    /// </summary>
    private BattleCommon m_BattleCommon;
    /// <summary>
    /// Kept in step with the main camera rig by SetCameraPostion, which copies position, rotation
    /// and field of view into it.
    /// </summary>
    private UnityEngine.Camera m_TextCamera;
    private BattleUI m_BattleUI;
    private BattleUIPause m_BattleUIPause;
    /// <summary>
    /// Looked up only while TutorialProgress is unfinished, which matches LoadData loading the
    /// BattleTutorial scene only in that case. Tutorial steps 3_2 and 3_3 use it for the hand, the
    /// cursor and the camera scroll.
    /// </summary>
    private BattleTutorial m_BattleTutorial;
    /// <summary>
    /// Handoff slot for the unit being loaded right now: SetUnit fills it, and LoadData copies it
    /// into an array and sets it back to null. Clearing it is what makes the next wait loop block
    /// until the next unit arrives.
    /// </summary>
    private UnitMain m_Unit;

    /// <summary>
    /// Multiplier on Unity's deltaTime, applied in LateUpdate and pushed to every unit: 1 normally,
    /// 3 when sped up, 0.2 during the clear slow-down.
    /// </summary>
    private float m_BattleSpeed;

    /// <summary>
    /// Flipped only by Pause(); it is true while all units and the stage are paused.
    /// </summary>
    private bool m_Pause;
    /// <summary>
    /// Remembers the 3x toggle for BattleSpeedUp() and the speed panel. BalllespeedDown changes
    /// m_BattleSpeed without touching this flag.
    /// </summary>
    private bool m_SpeedUp;


    /// <summary>
    /// Countdown in battle seconds to the next autosave. TimeUpdate restarts it at 3.0 each time it
    /// drops below zero.
    /// </summary>
    private float m_BattleTimeFixed;
    /// <summary>
    /// True only in the frame in which TimeUpdate saved; it is exposed through the TimeFixed
    /// property.
    /// </summary>
    private bool m_TimeFixed;

    /// <summary>
    /// True while the bless motion plays, from BlessStart until BlessGaugeUpdate sees the motion
    /// end. BattlePause refuses to act while it is set.
    /// </summary>
    private bool m_BlessOn;
    /// <summary>
    /// True once the bless gauge has gone over 100. It stops further charging until BlessStart
    /// clears it, and in tutorial phase 17 it is the signal TutorialCheck waits for.
    /// </summary>
    private bool m_BlessOK;

    /// <summary>
    /// Delay in battle seconds before leader skills may fire; START sets it to 1.0.
    /// </summary>
    private float m_StartLeaderSkillWaitTime;
    /// <summary>
    /// Gap in battle seconds that CutInUpdate sets to 1.0 when a leader-skill cut-in ends. A second
    /// leader skill, usually the helper's, cannot start until this gap has run out.
    /// </summary>
    private float m_DoubleLeaderSkillWaitTime;

    /// <summary>
    /// Marker that CharacterUnitTouch, SetLockOn and SetLockOnAll attach to the selected party unit
    /// or units.
    /// </summary>
    private UnityEngine.GameObject m_LockOnObj;
    /// <summary>
    /// Marker moved onto the enemy that the selected unit or group was ordered to attack.
    /// </summary>
    private UnityEngine.GameObject m_LockOnEnemyObj;
    /// <summary>
    /// Ground marker for a move destination. LockOnTargetStart shows it, and CharacterUnitTouch
    /// hides it once no unit is still running its APOINT_RUN_WAIT action.
    /// </summary>
    private UnityEngine.GameObject m_LockOnTargetObj;
    /// <summary>
    /// Touch collider object of the selected party unit. Later touches are compared against it to
    /// tell a touch on the same unit from one on another unit.
    /// </summary>
    private UnityEngine.GameObject m_LockOnUnitObj;
    private UnitMain m_LockOnUnitMain;
    /// <summary>
    /// Enemy currently carrying the enemy marker. It is detached before the marker moves to a new
    /// enemy or before a ground order.
    /// </summary>
    private UnitMain m_LockOnEnemyUnitMain;

    /// <summary>
    /// Set by LoadData when the quest names a pre-battle story, and replaced in CLEAR when an
    /// after-battle story exists. While it is null, SET skips the story states.
    /// </summary>
    private BattleShortStory m_BattleShortStory;

    /// <summary>
    /// States of the touch state machine in CharacterUnitTouch. Start sets NON, and the SET case of
    /// Update switches it to WAIT. CharacterUnitTouch has no case for NON, so touches do nothing
    /// before the battle is set.
    /// </summary>
    private enum LOCKON
    {
        NON = 0,
        WAIT,
        PLAY,
        SEACH,
        SET,
        ALL,
        FLICK_END,
    }

    private LOCKON m_LockOnFlag;

    /// <summary>
    /// Remaining concentrate time in battle seconds. ConcentrateUpdate counts it down only while it
    /// is positive.
    /// </summary>
    private float m_ConcentrateTime;

    /// <summary>
    /// Battle delta for the current frame, Unity deltaTime times m_BattleSpeed, computed in
    /// LateUpdate.
    /// </summary>
    private float m_BattleDeltaTime;
    /// <summary>
    /// The battle delta expressed in target frames, never below 0.01. At a 60 fps target, a 1/60 s
    /// frame at 3x speed gives 3.0.
    /// </summary>
    private float m_BattleFrameRate;

    /// <summary>
    /// Number of active enemies whose kind is not 9, counted by EnemyActiveUpdate. EnemyDispNumber
    /// compares it with 5.
    /// </summary>
    private int m_EnemyDisp;
    /// <summary>
    /// Enemy counter for the UI. LOAD_END sets it to -1, or to the stage enemy maximum for clear
    /// type 1. After that, EnemyActiveUpdate recounts it each call as the non-null enemies whose
    /// kind is not 9.
    /// </summary>
    private int m_EnemyCount;

    /// <summary>
    /// Timed skills that act on the whole battle. Leader skills with target 8 are added here, and
    /// DataUpdate advances them by the battle delta in each play frame.
    /// </summary>
    private BattleSkillDataList m_BattleSkillDataList = new BattleSkillDataList();

    /// <summary>
    /// Speech sets built by TextLoad, indexed the same way as m_CharacterUnit.
    /// </summary>
    private BattleSpeech[] m_CharcterUnitSpeech;

    private BattleSpeech m_PrincessSpeech;

    /// <summary>
    /// One-shot flags for princess lines. Entries 0, 1 and 2 are the 75%, 50% and 25% average-HP
    /// lines in PrincessWordUpDate, and entry 3 is the many-enemies line in EnemyDispNumber.
    /// </summary>
    private bool[] m_PriWordFiag = new bool[4];

    /// <summary>
    /// Used by DataSave for the periodic autosave that TimeUpdate triggers.
    /// </summary>
    private BattleSave m_BattleSave = new BattleSave();

    /// <summary>
    /// Index of the current step inside the active tutorial. TutorialSequence runs step m_TutoSeq,
    /// and TutorialCheck decides when that step may start.
    /// </summary>
    private int m_TutoSeq;
    /// <summary>
    /// Inner state of one tutorial step method. It is 0 on entry, -1 while the tutorial dialog is
    /// open, and 1 or more afterwards. Each step puts it back to 0 when it returns true, so the
    /// next step starts from its own entry branch.
    /// </summary>
    private int m_TutorialFlow;
    /// <summary>
    /// Countdown in battle seconds used by Tutorial3_1_Battle after its dialog closes.
    /// </summary>
    private float m_TutorialTime;
    /// <summary>
    /// Set to 1 by PanelUpdate and also writable through the TutorialTrigger property. Steps clear
    /// it and then wait for a positive value. Tutorial27_01_Battle tells apart the values 1 and 2.
    /// </summary>
    private int m_TutorialTrigger;
    /// <summary>
    /// While true, PanelUpdate returns at once, which freezes the SP panels. TutoRialInit sets it
    /// for phase 3, and Tutorial3_6_Battle clears it.
    /// </summary>
    private bool m_TutorialSpGaugeOFF;
    /// <summary>
    /// Tutorial number 27-30 chosen in START for quests 1-2, 1-3, 1-4 and 2-1. It is checked only
    /// after the TutorialProgress phases 3, 8 and 17.
    /// </summary>
    private int m_TutorialFlag;

    /// <summary>
    /// Set from outside through the ClearGoal property, and it satisfies clear type 6.
    /// </summary>
    private bool m_ClaerGoal;
    /// <summary>
    /// Seconds that ClearWait waits after a clear, counted with unscaled Unity deltaTime. Clear
    /// sets it to 2.0.
    /// </summary>
    private float m_ClaerWaitTime;
    /// <summary>
    /// Enemy whose position FinishEffect uses, set through the ClearEnemy property. For clear types
    /// 1, 2 and 4, ClearWait finishes only once this has become null again.
    /// </summary>
    private UnitMain m_ClearEnemy;

    /// <summary>
    /// Moves to the next SEQUENCE member in declaration order, and END acts as a ceiling.
    /// </summary>
    private void NEXT_SCENE()
    {
        if (BattleMain.SEQUENCE.END == this.m_Sequence)
        {
            return;
        }
        this.m_Sequence += 1;
    }
    private void RESET_SCENE()
    {
        this.m_Sequence = BattleMain.SEQUENCE.INIT;
    }

    /// <summary>
    /// Returns the live array rather than a copy, so callers see slot changes and can write into
    /// it.
    /// </summary>
    public UnitMain[] GetCharacterUnit()
    {
        return this.m_CharacterUnit;
    }
    public UnitMain GetCharacterUnit(int no)
    {
        return this.m_CharacterUnit[no];
    }
    
    /// <summary>
    /// No range check: no must be below 30, and the slot may be null.
    /// </summary>
    public UnitMain GetEnemyUnit(int no)
    {
        return this.m_Enemy[no];
    }
    public UnitMain[] GetEnemyUnit()
    {
        return this.m_Enemy;
    }

    public StageMain GetStage 
    {
        get { return this.m_Stage; }
    }

    public bool GetPause
    {
        get { return this.m_Pause; }
    }

    public float GetBattleSpeed
    {
        get { return this.m_BattleSpeed; }
    }

    public bool TimeFixed
    {
        get { return this.m_TimeFixed; }
    }

    public bool ClearGoal
    {
        set { this.m_ClaerGoal = value; }
    }
    
    public UnitMain ClearEnemy
    {
        set { this.m_ClearEnemy = value; }
    }

    /// <summary>
    /// Restarts the quest from scratch. When the white fade calls back, the server reset is
    /// requested; on success the party list is fetched and the battle data reloaded, and
    /// Party_index is 1-based, hence the -1. Either request failing returns to Home. The unit
    /// resets and the RESET state below are applied synchronously, before any reply, so Update
    /// stops driving the battle at once.
    /// </summary>
    public void SetBattleReset()
    {
        Fade.StartAlphaFade(UnityEngine.Color.white, 0, 0.0f, 0.0f, () => 
        {
            Server.Instance.QuestsReset(BattleData.GetBattleInfo().ID,
                res =>
            {
                UnityEngine.Debug.Log("questStart: " + res.ToString());
                SoundManager.Instance.StopBGM();
                SoundManager.Instance.PlaySE(SoundManager.SE_05);
                
                DataManager.Instance.GetPartyList
                (
                    parties =>
                    {
                        // ゲームデータの更新
                        BattleDataLoader.LoardData(parties[res.Data.Party_index - 1], res);
                        // Saves the freshly reloaded battle info, party, helper, enemy and stage
                        // data through a new BattleSave before the Battleloading scene is
                        // requested.
                        BattleSaveData c = new BattleSaveData
                            (BattleData.GetBattleInfo(),
                             BattleData.GetCharacterUnitData(),
                             BattleData.GetHelperUnitData(),
                             BattleData.GetEnemyData(),
                             BattleData.GetStageData());
                        BattleSave d = new BattleSave();
                        d.DataSave(c);

                        SysLoad.SceneLoad("Battleloading");
                    },
                    () =>
                    {
                        CommonUIMain.GotoNextScene("Home", false);
                    }
                );
            },
                () =>
            {
                CommonUIMain.GotoNextScene("Home", false);
            });            
        } );

        // These resets run in the same call as the fade start, not in the callback.
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            this.m_CharacterUnit[i].SetReset();
        }

        for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++) 
        {
            if (null == this.m_Enemy[i]) 
            {
                continue;
            }
            this.m_Enemy[i].SetReset();
        }
        this.m_Sequence = BattleMain.SEQUENCE.RESET;
    }
    
    
    /// <summary>
    /// Battle-scaled seconds for the frame. LateUpdate runs after Update in Unity's frame order, so
    /// code in Update reads the previous frame's value.
    /// </summary>
    public float DeltaTime()
    {
        return (m_BattleDeltaTime);
    }

    /// <summary>
    /// Battle delta in target frames. Multiplying a per-frame amount by it keeps the rate the same
    /// across frame rates and battle speeds.
    /// </summary>
    public float FrameRate()
    {
        return (m_BattleFrameRate);
    }

    /// <summary>
    /// Example at a 60 fps target, where FrameSecond is 1/60: deltaTime 1/60 at speed 1 gives a
    /// delta of 1/60 and a multiplier of 1.0, and during the 0.2 clear slow-down the multiplier is
    /// 0.2.
    /// </summary>
    void LateUpdate()
    {
        m_BattleDeltaTime = UnityEngine.Time.deltaTime * m_BattleSpeed;

        m_BattleFrameRate = m_BattleDeltaTime / BattleData.FrameSecond;

        // The 0.01 floor keeps the multiplier positive when deltaTime or the speed is zero.
        if (0 >= m_BattleFrameRate)
        {
            m_BattleFrameRate = 0.01f;
        }
    }
    
    /// <summary>
    /// Resets the sequence, lock-on, bless and speed state and fixes the frame timing that
    /// LateUpdate uses.
    /// </summary>
    void Start()
    {
        this.m_Sequence = BattleMain.SEQUENCE.INIT;
        this.m_LoadEnd = false;
        this.m_LockOnFlag = BattleMain.LOCKON.NON;
        this.m_BlessOn = false;
        this.m_BlessOK = false;
        this.m_SpeedUp = false;
        this.m_LockOnUnitMain = null;
        this.m_LockOnEnemyUnitMain = null;
        this.m_BattleShortStory = null;

        // Unity reports -1 when no target frame rate was set. Forcing 60 keeps FrameSecond at 1/60
        // instead of dividing by -1.
        if (-1 == UnityEngine.Application.targetFrameRate) 
        {
            UnityEngine.Application.targetFrameRate = 60;
        }

        // Seconds per target frame; LateUpdate divides the battle delta by it.
        BattleData.FrameSecond = 1.0f / UnityEngine.Application.targetFrameRate;

        this.m_Pause = false;
        this.m_BattleSpeed = 1.0f;
        this.m_ClaerGoal = false;
        this.m_BattleFrameRate = 1.0f;
    }

    /// <summary>
    /// Each case waits on its own condition and then moves on. Most transitions take effect on the
    /// next frame, so a chain of states takes several frames.
    /// </summary>
    void Update()
    {

        switch (this.m_Sequence)
        {
            // Waits for any running fade to finish and then starts loading. NEXT_SCENE moves to
            // LOAD_END in the same frame, so the coroutine is started only once.
            case BattleMain.SEQUENCE.INIT:
                if (Fade.FadeEnd()) 
                {
                    this.StartCoroutine(this.LoadData());
                    this.NEXT_SCENE();
                }
                break;
            // Runs once, after LoadData completes, because the UI, BattleCommon and tutorial
            // objects exist only after their additive scenes have loaded.
            case BattleMain.SEQUENCE.LOAD_END:
                if (this.m_LoadEnd)
                {
                    BattleTotalUI totalUI = UnityEngine.GameObject.Find("BattleTotalUI").GetComponent<BattleTotalUI>();
                    m_BattleUI = totalUI.BattleUI;
                    m_BattleUIPause = totalUI.BattleUIPause;

                    // The enemy counter is given to the UI only for clear type 1; every other type
                    // passes -1.
                    this.m_EnemyCount = -1;

                    if (BattleData.GetBattleInfo().ClearType == 1)
                    {
                        this.m_EnemyCount = BattleData.GetStageData().GetEnemyMax();
                    }
                    this.m_BattleUI.SetData(this.GetComponent<BattleMain>(),
                                            this.m_CharacterUnit,
                                            BattleData.GetBattleInfo().Time,
                                            this.m_EnemyCount);

                    this.m_BattleUI.ActiveOff();

                    this.m_BattleUIPause.SetStart(this);
                    this.m_BattleUIPause.gameObject.SetActive(false);

                    UnityEngine.GameObject commonUIObj = UnityEngine.GameObject.Find("BattleCommon");
                    this.m_BattleCommon = commonUIObj.GetComponent<BattleCommon>();

                    this.m_LockOnObj = m_BattleCommon.LockOn;
                    this.m_LockOnEnemyObj = m_BattleCommon.LockOnEnemy;
                    this.m_LockOnTargetObj = m_BattleCommon.LockOnTarget;
                    this.m_TextCamera = m_BattleCommon.TextCamera;

                    m_Bless.SetData();
                    m_Bless.gameObject.SetActive(false);

                    // The first autosave happens after 3 battle seconds of play.
                    this.m_BattleTimeFixed = 3.0f;

                    m_BattleUI.GoldLabel.text = BattleData.GetBattleInfo().GoldCount.ToString();
                    m_BattleUI.TreasureLabel.text = BattleData.GetBattleInfo().GetTreasureBox().ToString();

                    // Loads the battle's skill list; StartSetLeaderSkill may add target-8 leader
                    // skills to it later.
                    m_BattleSkillDataList.SetData(BattleData.GetBattleInfo().BattleSkill);

                    if (!TutorialProgress.IsFinished)
                    {
                        this.m_BattleTutorial = UnityEngine.GameObject.Find("BattleTutorial").GetComponent<BattleTutorial>();
                    }

                    // Mode-0 fade; SET waits for it to finish.
                    Fade.StartAlphaFade(UnityEngine.Color.black, 0, 1.0f);
                    
                    this.NEXT_SCENE();
                }
                break;
            // After the fade, destroys the loading screen and picks the BGM by quest type 1, 3 or
            // 2, so other types keep the current music. It then either goes straight to START_FADE
            // or plays the pre-battle story. Sand-time battles skip the story even when one was
            // loaded.
            case BattleMain.SEQUENCE.SET:
                if (Fade.FadeEnd()) 
                {
                    this.m_LockOnFlag = BattleMain.LOCKON.WAIT;
                    UnityEngine.GameObject.Find("Loading").transform.GetComponent<Loading>().DestoryGameObject();
                    //BGM再生

                    if (1 == BattleData.GetBattleInfo().QuestType) 
                    {
                        SoundManager.Instance.PlayBGM(SoundManager.BGM_04_RUMOR_BATTLE, true);
                    }
                    else if (3 == BattleData.GetBattleInfo().QuestType) 
                    {
                        SoundManager.Instance.PlayBGM(SoundManager.BGM_05_EVENT_BATTLE, true);
                    }
                    else if (2 == BattleData.GetBattleInfo().QuestType) 
                    {
                        SoundManager.Instance.PlayBGM(SoundManager.BGM_06_DAILY_BATTLE, true);
                    }

                    if (null == this.m_BattleShortStory || BattleData.GetBattleInfo().IsSandTime) 
                    {
                        Fade.StartAlphaFade(UnityEngine.Color.black, 1, 1.0f);

                        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++)
                        {
                            if (null == this.m_CharacterUnit[i])
                            {
                                continue;
                            }

                            // The whole party faces right before the battle starts.
                            this.m_CharacterUnit[i].ChangeLook(Status.LOOK.RIGHT);
                        }

                        // Activates enemies already near the screen and places the camera per the
                        // player's option before the mode-1 fade shows the field.
                        this.EnemyActiveUpdate();
                        this.SetCameraPostion();
                    
                        // Jumps over FADE, SHORT_STORY and SHORT_STORY_END.
                        this.m_Sequence = BattleMain.SEQUENCE.START_FADE;
                    }
                    else 
                    {
                        // NEXT_SCENE lands on FADE, which waits for the story to report its setup
                        // done.
                        this.m_BattleShortStory.gameObject.SetActive(true);
                        this.m_BattleShortStory.StartShortShory(this.m_CharacterUnit);
                        this.NEXT_SCENE();
                    }
                }
                break;
            // Plays the story motion numbered princess number + 1 once GetSetEnd returns true.
            case BattleMain.SEQUENCE.FADE:
                if (m_BattleShortStory.GetSetEnd())
                {
                    m_BattleShortStory.MotionPlay(BattleData.GetPtincessNumber() + 1);
                    this.NEXT_SCENE();
                }
                break;
            // Once IsPlaying returns true, starts a mode-0 fade, which SHORT_STORY_END waits for.
            case BattleMain.SEQUENCE.SHORT_STORY:
                if (m_BattleShortStory.IsPlaying())
                {
                    Fade.StartAlphaFade(UnityEngine.Color.black, 0, 1.0f);
                    this.NEXT_SCENE();
                }
                break;
            // Behind the fade the story is closed and the battle view prepared the same way as the
            // no-story branch of SET, without the party turn.
            case BattleMain.SEQUENCE.SHORT_STORY_END:
                if (Fade.FadeEnd()) 
                {
                    Fade.StartAlphaFade(UnityEngine.Color.black, 1, 1.0f);

                    this.m_BattleShortStory.EndShoortStory();
                    
                    this.EnemyActiveUpdate();
                    this.SetCameraPostion();
                    this.NEXT_SCENE();
                }
                break;
            // Plays quest direction 1. START waits until QuestDirectionIsPlay returns true.
            case BattleMain.SEQUENCE.START_FADE:
                if (Fade.FadeEnd()) 
                {
                    this.m_BattleCommon.QuestDirection(1);
                    this.NEXT_SCENE();
                }
                break;
            // Starts every party unit, enemy and the stage, shows the princess's START line and
            // arms the 1-second leader-skill delay. It then chooses the unfinished main tutorial,
            // one of the four first-chapter tutorials 27-30 not yet finished, or PLAY. NEXT_SCENE
            // from here lands on TUTORIAL.
            case BattleMain.SEQUENCE.START:
                if (m_BattleCommon.QuestDirectionIsPlay())
                {
                    for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
                    {
                        if (null == this.m_CharacterUnit[i]) 
                        {
                            continue;
                        }
                        this.m_CharacterUnit[i].StartBattle();
                    }

                    for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++) 
                    {
                        if (null == this.m_Enemy[i]) 
                        {
                            continue;
                        }
                        this.m_Enemy[i].StartBattle();
                    }
                    this.m_Stage.StartStage();
                    this.m_BattleUI.BattleWindow.SetPrincessWindowData(this.m_PrincessSpeech.GetWord(BattleSpeech.TYPE.START));
                    this.m_BattleUI.gameObject.SetActive(true);
                    // No post-cut-in gap yet, so the first leader skill waits only for this start
                    // delay.
                    this.m_StartLeaderSkillWaitTime = 1.0f;
                    this.m_DoubleLeaderSkillWaitTime = 0.0f;
                    MstQuest quest = MstQuest.FindByCode(BattleData.GetBattleInfo().QuestCode);

                    if (!TutorialProgress.IsFinished)
                    {
                        this.TutoRialInit();
                        this.NEXT_SCENE();
                    }
                    else if (quest.Chapter == 1 && quest.SubSection == 2)
                    {
                        // 1-2-バトル開始
                        string code = "Tutorial27_01_Battle";
                        if (!string.IsNullOrEmpty(code)
                            &&
                            !TutorialStatus.IsFinished(code)) {
                            this.m_TutorialFlag = 27;
                            this.TutoRialInit();
                            this.NEXT_SCENE();
                        }
                        else
                        {
                            this.m_Sequence = BattleMain.SEQUENCE.PLAY;
                        }
                    }
                    else if (quest.Chapter == 1 && quest.SubSection == 3)
                    {
                        // 1-3-バトル開始
                        string code = "Tutorial28_01_Battle";
                        if (!string.IsNullOrEmpty(code)
                            &&
                            !TutorialStatus.IsFinished(code))
                        {
                            this.m_TutorialFlag = 28;
                            this.TutoRialInit();
                            this.NEXT_SCENE();
                        }
                        else
                        {
                            this.m_Sequence = BattleMain.SEQUENCE.PLAY;
                        }
                    }
                    else if (quest.Chapter == 1 && quest.SubSection == 4)
                    {
                        // 1-4-バトル開始
                        string code = "Tutorial29_01_Battle";
                        if (!string.IsNullOrEmpty(code)
                            &&
                            !TutorialStatus.IsFinished(code))
                        {
                            this.m_TutorialFlag = 29;
                            this.TutoRialInit();
                            this.NEXT_SCENE();
                        }
                        else
                        {
                            this.m_Sequence = BattleMain.SEQUENCE.PLAY;
                        }
                    }
                    else if (quest.Chapter == 2 && quest.SubSection == 1)
                    {
                        // 2-1-バトル開始
                        string code = "Tutorial30_01_Battle";
                        if (!string.IsNullOrEmpty(code)
                            &&
                            !TutorialStatus.IsFinished(code))
                        {
                            this.m_TutorialFlag = 30;
                            this.TutoRialInit();
                            this.NEXT_SCENE();
                        }
                        else
                        {
                            this.m_Sequence = BattleMain.SEQUENCE.PLAY;
                        }
                    }
                    else 
                    {
                        this.m_Sequence = BattleMain.SEQUENCE.PLAY;
                    }
                }
                break;
            // TutorialSequence runs the current step and returns the state to use next. It keeps
            // returning TUTORIAL while the step is still running.
            case BattleMain.SEQUENCE.TUTORIAL:
                this.m_Sequence = this.TutorialSequence();
                break;
            // Main tutorial phase 3. Units fight, but touch orders, auto orders, leader skills and
            // bless are off. TutorialCheck sends the machine back to TUTORIAL when the next step's
            // event happens; otherwise clear is checked and, unless paused, SP panels, time,
            // enemies and speech advance.
            case BattleMain.SEQUENCE.TUTORIAL_PLAY1:
                if (TutorialCheck())
                {
                    this.m_Sequence = BattleMain.SEQUENCE.TUTORIAL;
                }
                else
                {
                    if (Clear())
                    {
                        this.m_Sequence = BattleMain.SEQUENCE.CLEAR_WAIT;
                    }
                    else
                    {
                        if (this.m_Pause)
                        {
                            return;
                        }

                        this.PanelUpdate();

                        this.TimeUpdate();

                        this.EnemyActiveUpdate();

                        this.PrincessWordUpDate();

                        this.m_BattleUI.BattleWindow.DispUpdate(this.DeltaTime());

                    }
                }
                break;
            // Tutorial phase 8 play: the same as PLAY without bless charging, failure checks or
            // TutorialCheck.
            case BattleMain.SEQUENCE.TUTORIAL_PLAY2:
                if (Clear())
                {
                    this.m_Sequence = BattleMain.SEQUENCE.CLEAR_WAIT;
                }
                else
                {
                    if (this.m_Pause)
                    {
                        return;
                    }

                    this.CharacterUnitTouch();

                    this.PanelUpdate();

                    this.TimeUpdate();

                    this.EnemyActiveUpdate();

                    this.PrincessWordUpDate();

                    this.OrderUpdate();

                    m_BattleSkillDataList.DataUpdate(this.DeltaTime());

                    if (!StartSetLeaderSkill())
                    {
                        this.StartSetHelperLeaderSkill();
                    }

                    this.m_BattleUI.BattleWindow.DispUpdate(this.DeltaTime());
                }
                break;
            // Tutorial phase 17 play: full play with bless charging but no failure checks.
            // TutorialCheck returns to TUTORIAL once the gauge is full.
            case BattleMain.SEQUENCE.TUTORIAL_PLAY3:
                if (TutorialCheck())
                {
                    this.m_Sequence = BattleMain.SEQUENCE.TUTORIAL;
                }
                else
                {
                    if (Clear())
                    {
                        this.m_Sequence = BattleMain.SEQUENCE.CLEAR_WAIT;
                    }
                    else
                    {
                        // Called before the pause check because it must run while paused: it is
                        // the code that ends the bless motion and resumes play.
                        this.BlessGaugeUpdate();

                        if (this.m_Pause)
                        {
                            return;
                        }

                        this.CharacterUnitTouch();

                        this.PanelUpdate();

                        this.TimeUpdate();

                        this.EnemyActiveUpdate();

                        this.PrincessWordUpDate();

                        this.OrderUpdate();

                        m_BattleSkillDataList.DataUpdate(this.DeltaTime());

                        if (!this.StartSetLeaderSkill())
                        {
                            this.StartSetHelperLeaderSkill();
                        }

                    
                        this.m_BattleUI.BattleWindow.DispUpdate(this.DeltaTime());
                    }
                }
                break;
            // Normal play. Clear is checked first. If not cleared, bless runs even while paused,
            // and the rest runs only when unpaused, in this order: touch, SP panels, timer, enemy
            // activation, princess lines, auto orders, skill list, leader skills, speech windows.
            // Failure is checked last.
            case BattleMain.SEQUENCE.PLAY:
                if (Clear())
                {
                    this.m_Sequence = BattleMain.SEQUENCE.CLEAR_WAIT;
                }
                else
                {
                    this.BlessGaugeUpdate();

                    if (this.m_Pause)
                    {
                        return;
                    }

                    this.CharacterUnitTouch();

                    this.PanelUpdate();

                    this.TimeUpdate();

                    this.EnemyActiveUpdate();

                    this.PrincessWordUpDate();

                    this.OrderUpdate();

                    m_BattleSkillDataList.DataUpdate(this.DeltaTime());

                    // The helper's leader skill is tried only when the party leader's did not
                    // start this frame, so at most one cut-in begins per frame.
                    if (!this.StartSetLeaderSkill())
                    {
                        this.StartSetHelperLeaderSkill();
                    }

                    
                    this.m_BattleUI.BattleWindow.DispUpdate(this.DeltaTime());

                    // Every party unit is down: speed goes back to 1x, the UI hides, direction 3
                    // plays and everything pauses. FAILED then opens the continue window.
                    if (Failed())
                    {
                        BattleSpeedUp(false);
                        this.m_BattleUI.ActiveOff();
                        this.m_BattleCommon.QuestDirection(3);
                        Pause();
                        this.m_Sequence = BattleMain.SEQUENCE.FAILED;
                    }
                    else if (FailedTimeUp())
                    {
                        // Time ran out: direction 5 plays. Clear type 7 then goes to the result as
                        // a loss, and any other type goes to the continue flow.
                        BattleSpeedUp(false);
                        this.m_BattleUI.ActiveOff();
                        this.m_BattleCommon.QuestDirection(5);
                        Pause();

                        // タイムアップによって コンティニュー画面を出さずに
                        // 結果に飛ばすバトル
                        if (BattleData.GetBattleInfo().ClearType == 7) {
                            this.m_Sequence = BattleMain.SEQUENCE.TIME_UP_FAILED;
                        } else {
                            this.m_Sequence = BattleMain.SEQUENCE.FAILED;
                        }                        
                    }

                }
                break;
            // ConcentrateUpdate resumes play by itself when its time runs out. This then returns
            // to the play state of the active tutorial phase, 8 or 17, or else to PLAY.
            case BattleMain.SEQUENCE.CONCENTRATE:
                if (this.ConcentrateUpdate()) 
                {
                    if (8 == TutorialProgress.CurrentPhaseNo.Value)
                    {
                        m_Sequence = BattleMain.SEQUENCE.TUTORIAL_PLAY2;
                    }
                    else if (17 == TutorialProgress.CurrentPhaseNo.Value) 
                    {
                        m_Sequence = BattleMain.SEQUENCE.TUTORIAL_PLAY3;
                    }
                    else
                    {
                        this.m_Sequence = BattleMain.SEQUENCE.PLAY;
                    }
                }
                break;
            // Same return rule as CONCENTRATE, once CutInUpdate reports that a cut-in ended.
            case BattleMain.SEQUENCE.CUTIN:
                if (this.CutInUpdate()) 
                {
                    if (8 == TutorialProgress.CurrentPhaseNo.Value)
                    {
                        m_Sequence = BattleMain.SEQUENCE.TUTORIAL_PLAY2;
                    }
                    else if (17 == TutorialProgress.CurrentPhaseNo.Value)
                    {
                        m_Sequence = BattleMain.SEQUENCE.TUTORIAL_PLAY3;
                    }
                    else
                    {
                        this.m_Sequence = BattleMain.SEQUENCE.PLAY;
                    }
                }
                break;
            case BattleMain.SEQUENCE.FAILED:
                // Once QuestDirectionIsPlay returns true, clears the direction, shows the continue
                // window and moves to CONTINUE. The battle is still paused from the failure.
                if (m_BattleCommon.QuestDirectionIsPlay())
                {
                    m_BattleCommon.QuestDirection(0);
                    this.m_BattleUI.ActiveOff();
                    this.m_BattleUIPause.gameObject.SetActive(true);
                    this.m_BattleUIPause.DispContinueWindow();
                
                    this.NEXT_SCENE();
                }
                break;
            case BattleMain.SEQUENCE.CONTINUE:
                // When the window reports a continue, Pause() toggles back the pause set on
                // failure, the window hides and every party unit is revived.
                if (this.m_BattleUIPause.ReturnContinue()) 
                {
                    Pause();
                    this.m_BattleUIPause.gameObject.SetActive(false);
                    this.SetRevial();

                    this.NEXT_SCENE();
                }
                break;
            case BattleMain.SEQUENCE.CONTINUE_WAIT:
                // Waits until no party unit is in bad state 9, then restores the full battle time.
                // It also marks the battle as continued, which rules out the speed bonus in Clear.
                if (this.ContinueWait()) 
                {
                    this.m_BattleUI.gameObject.SetActive(true);
                    BattleData.GetBattleInfo().BattleTime = BattleData.GetBattleInfo().Time;
                    BattleData.GetBattleInfo().IsContinue = true;
                    this.m_Sequence = BattleMain.SEQUENCE.PLAY;
                }
                break;
            case BattleMain.SEQUENCE.CLEAR_WAIT:
                // Speech windows keep updating while ClearWait runs its real-time countdown and
                // its per-type finish check.
                this.m_BattleUI.BattleWindow.DispUpdate(this.DeltaTime());

                if (this.ClearWait()) 
                {
                    // On success the BGM stops, SE_06 and quest direction 2 play and speed returns
                    // to 1x.
                    SoundManager.Instance.StopBGM();
                    SoundManager.Instance.PlaySE(SoundManager.SE_06);
                    BattleSpeedUp(false);
                    this.m_BattleCommon.QuestDirection(2);
                    this.m_BattleUI.ActiveOff();
                    this.m_Sequence = BattleMain.SEQUENCE.CLEAR;
                }
                break;
            case BattleMain.SEQUENCE.CLEAR:
                // Once direction 2 is playing, starts a mode-0 fade. Without an after-battle story
                // the fade ends in END. Otherwise the callback loads the story, moves the camera
                // rig, destroys every enemy object, prepares the party and goes to
                // AFTER_SHORT_STORY.
                if (m_BattleCommon.QuestDirectionIsPlay())
                {
                    if (null == BattleData.GetBattleInfo().AfterBattleShortStoryCode)
                    {
                        Fade.StartAlphaFade(UnityEngine.Color.black, 0, 1.0f, 0.0f, () =>
                        {
                            this.m_Sequence = BattleMain.SEQUENCE.END;
                        });
                    }
                    else 
                    {
                        Fade.StartAlphaFade(UnityEngine.Color.black, 0, 1.0f, 0.0f, () => 
                        {
                            SoundManager.Instance.PlayBGM(SoundManager.BGM_09_RESULT, true);
                            MstShortStory shortStory = MstShortStory.FindByCode(BattleData.GetBattleInfo().AfterBattleShortStoryCode);
                            this.m_BattleShortStory = PersistentAssetLoader.GetShortStory<BattleShortStory>(shortStory.BundleName);
                            this.m_BattleShortStory.gameObject.SetActive(true);
                            this.m_BattleShortStory.StartShortShory(this.m_CharacterUnit);
                            // Same rig position as the MIDDLE camera mode.
                            UnityEngine.Camera.main.transform.parent.transform.localPosition = new UnityEngine.Vector3(0.0f, 8.3f, -26.0f);

                            foreach (UnitMain enemy in m_Enemy) 
                            {
                                if (null == enemy) 
                                {
                                    continue;
                                }
                                UnityEngine.Object.Destroy(enemy.gameObject);
                            }

                            foreach (UnitMain cUnit in m_CharacterUnit) 
                            {
                                if (null == cUnit) 
                                {
                                    continue;
                                }
                                cUnit.InitAfterShortStory();
                            }
                            this.m_Sequence = BattleMain.SEQUENCE.AFTER_SHORT_STORY;
                        });
                    }
                    // Parks the machine in NONE right away, so this case does not start a second
                    // fade on the next frame. The fade callback sets the real next state.
                    this.m_Sequence = BattleMain.SEQUENCE.NONE;
                }
                break;
            case BattleMain.SEQUENCE.AFTER_SHORT_STORY:
                // Same handshake as FADE, for the after-battle story.
                if (m_BattleShortStory.GetSetEnd())
                {
                    m_BattleShortStory.MotionPlay(BattleData.GetPtincessNumber() + 1);
                    this.NEXT_SCENE();
                }
                break;
            case BattleMain.SEQUENCE.AFTER_SHORT_STORY_END:
                // Unlike SHORT_STORY, this closes the story as soon as IsPlaying returns true and
                // goes to END, which waits for the fade.
                if (m_BattleShortStory.IsPlaying())
                {
                    Fade.StartAlphaFade(UnityEngine.Color.black, 0, 1.0f);
                    this.m_BattleShortStory.EndShoortStory();
                    this.m_Sequence = BattleMain.SEQUENCE.END;
                }
                break;
            case BattleMain.SEQUENCE.TIME_UP_FAILED:
                // Reached only for clear type 7. It records a loss that is not a retire and loads
                // Result without calling SetResultData.
                if (m_BattleCommon.QuestDirectionIsPlay())
                {
                    m_BattleCommon.QuestDirection(0);

                    BattleData.GetResultData().Retire = false;
                    BattleData.GetResultData().Lose = true;

                    SysLoad.SceneLoad("Result");
                }
                break;
            case BattleMain.SEQUENCE.END:
                // Once the last fade ends, copies the battle info into the result data and then
                // loads Result.
                if (Fade.FadeEnd()) 
                {
                    BattleData.GetResultData().SetResultData(BattleData.GetBattleInfo());

                    SysLoad.SceneLoad("Result");
                }
                break;

            case BattleMain.SEQUENCE.RESET:
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Spawns a copy of BattleCommon's finish effect prefab and plays its particle at the clear
    /// enemy's position. Does nothing when no clear enemy was set.
    /// </summary>
    private void FinishEffect()
    {
        if (null == this.m_ClearEnemy) 
        {
            return;
        }

        UnityEngine.GameObject effectObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.m_BattleCommon.FinishEffect);
        effectObj.SetActive(true);

        effectObj.GetComponentInChildren<BattleParticle>().Play(this.m_ClearEnemy.GetPos());
    }

    /// <summary>
    /// Returns true in the frame the clear condition is first met and sets up the clear: 0.2x
    /// slow-down, finish effect, goal state for every unit and the bonus flags. Every caller
    /// switches away from the state that calls it as soon as it returns true, so these effects run
    /// once.
    /// </summary>
    private bool Clear()
    {
        //クリアチェック
        if (this.ClearCheck()) 
        {
            //クリア条件を満たした時の演出
            this.BalllespeedDown();
            this.FinishEffect();

            // The no-death bonus starts true and is dropped if any party unit has bad state 9.
            BattleData.GetBattleInfo().BonusNoDie = true;

            for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++)
            {
                if (null == this.m_CharacterUnit[i])
                {
                    continue;
                }
                this.m_CharacterUnit[i].SetGoal();
                if (this.m_CharacterUnit[i].Unit.NowStatus.GetBadState(9)) 
                {
                    BattleData.GetBattleInfo().BonusNoDie = false;
                }
            }

            // Counts null enemy slots among the stage's enemy indices.
            int nonEnemyCount = 0;

            for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++) 
            {
                if (null == this.m_Enemy[i]) 
                {
                    nonEnemyCount++;
                    continue;
                }
                this.m_Enemy[i].SetGoal();
            }

            // The mass-defeat threshold is 90% of the stage enemy count, truncated. With 25
            // enemies it is 22.5, so 22 null slots earn the bonus.
            int massDefeatBonusNum = (int)(BattleData.GetStageData().GetEnemyMax() * 0.9f);

            if (nonEnemyCount >= massDefeatBonusNum) 
            {
                BattleData.GetBattleInfo().BonusMassDefeat = true;
            }

            // コンティニューしていない かつ 所要時間バトル時間の75％内で決着がついている場合はボーナス獲得
            if (!BattleData.GetBattleInfo().IsContinue 
                &&
                BattleData.GetBattleInfo().BattleTime > BattleData.GetBattleInfo().Time * 0.25f)
            {
                BattleData.GetBattleInfo().BonusSpeed = true;
            }

            // ClearWait counts this down in real seconds before it applies its finish check.
            this.m_ClaerWaitTime = 2.0f;
            
            this.m_BattleUI.SetClearActive();

            
            this.m_Stage.Goal = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clear test for each clear type. Types 3, 5, 7 and unknown types never clear here, so those
    /// battles end only through failure or time-up.
    /// </summary>
    private bool ClearCheck()
    {
        //クリアタイプ別　クリア判定
        switch (BattleData.GetBattleInfo().ClearType) 
        {
            case 1 ://全滅
                // Every present enemy must be kind 9 or have bad state 9. With no enemies at all,
                // this returns true.
                foreach (UnitMain enemyUnit in m_Enemy) {
                    if (null == enemyUnit) {
                        continue;
                    }
                    if (enemyUnit.Unit.Attribute.Kind != 9 &&
                        !enemyUnit.Unit.NowStatus.GetBadState(9)) {
                        return false;
                    }
                }
                return true;
            case 2 ://a匹以上倒す
                // ClearValue is truncated to an int before the comparison, so 4.9 needs 4 defeats.
                if (BattleData.GetBattleInfo().ClearEnemyCount >= (int)BattleData.GetBattleInfo().ClearValue) 
                {
                    return true;
                }
                break;
            case 3 ://固定時間生存 ※現状未使用
                break;
            case 4 ://ギミック a個壊す
                if (BattleData.GetBattleInfo().ClearGimmickCount >= (int)BattleData.GetBattleInfo().ClearValue)
                {
                    return true;
                }
                break;
            case 5 ://敵を連れてきて大砲を当てる ※現状未使用
                break;
            case 6 ://ゴールにたどり着く
                if (this.m_ClaerGoal)
                {
                    return true;
                }
                break;
            case 7 :
                break;
            default:
                break;
        }

        return false;
    }
    /// <summary>
    /// First phase: counts m_ClaerWaitTime down with unscaled Time.deltaTime, so the 0.2 slow-down
    /// does not stretch it. In the frame it goes below zero it restores 1x speed and sets the goal
    /// state again. Later calls apply the per-type finish condition.
    /// </summary>
    private bool ClearWait()
    {
        if (0.0f < this.m_ClaerWaitTime)
        {
            this.m_ClaerWaitTime -= UnityEngine.Time.deltaTime;

            if (0.0f > this.m_ClaerWaitTime)
            {
                BattleSpeedUp(false);
                for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++)
                {
                    if (null == this.m_CharacterUnit[i])
                    {
                        continue;
                    }
                    this.m_CharacterUnit[i].SetGoal();
                }

                for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++)
                {
                    if (null == this.m_Enemy[i])
                    {
                        continue;
                    }
                    this.m_Enemy[i].SetGoal();
                }
            }
            return false;
        }

        //クリアタイプ別　クリア判定
        switch (BattleData.GetBattleInfo().ClearType)
        {
            case 1://全滅
            case 2://a匹以上倒す
            case 4://ギミック
                // Waits until the clear enemy reference has been cleared from outside.
                if (null == this.m_ClearEnemy)
                {
                    return true;
                }
                break;
            case 3://固定時間生存 ※現状未使用
                break;
            case 5://敵を連れてきて大砲を当てる ※現状未使用
                break;
            case 6://ゴールにたどり着く
                if (m_ClaerGoal)
                {
                    return true;
                }
                break;
            case 7:
                break;
            default:
                break;
        }

        return false;
    }

    public int TutorialTrigger
    {
        set { m_TutorialTrigger = value; }
    }

    /// <summary>
    /// Prepares the UI for the tutorial chosen in START and resets the step index. TutorialProgress
    /// phases 3, 8 and 17 take priority over m_TutorialFlag 27-30.
    /// </summary>
    private void TutoRialInit()
    {
        if (3 == TutorialProgress.CurrentPhaseNo.Value)
        {
            m_BattleUI.gameObject.SetActive(true);
            m_BattleUI.SetClearActive();
            m_TutoSeq = 0;
            // Phase 3 starts with the SP panels frozen until Tutorial3_6_Battle turns them back
            // on.
            m_TutorialSpGaugeOFF = true;
        }
        else if (8 == TutorialProgress.CurrentPhaseNo.Value)
        {
            m_BattleUI.gameObject.SetActive(true);
            m_BattleUI.DispTutorial08();
            m_TutoSeq = 0;
        }
        else if (17 == TutorialProgress.CurrentPhaseNo.Value)
        {
            m_BattleUI.gameObject.SetActive(true);
            m_BattleUI.DispTutorial17();
            // An auto charge of 1.0 per target frame fills the bless gauge from 0 in a little over
            // 100 frames, about 1.7 s at 60 fps and 1x speed.
            BattleData.GetBattleInfo().BattleSkill.BlessGaugeAutoCharge = 1.0f;
            m_TutoSeq = 0;
        }
        // 1-2
        else if (27 == m_TutorialFlag) {
            m_BattleUI.gameObject.SetActive(true);
            m_TutoSeq = 0;
        }
        // 1-3
        else if (28 == m_TutorialFlag) {
            m_BattleUI.gameObject.SetActive(true);
            m_TutoSeq = 0;
        }
        // 1-4
        else if (29 == m_TutorialFlag) {
            m_BattleUI.gameObject.SetActive(true);
            m_TutoSeq = 0;
        }
        // 2-1
        else if (30 == m_TutorialFlag) {
            m_BattleUI.gameObject.SetActive(true);
            m_TutoSeq = 0;
        }
    }

    //バトル開始
    private bool Tutorial3_1_Battle()
    {
        // Pattern shared by the step methods: flow 0 pauses and opens the dialog, flow -1 waits
        // for its close callback, later flows wait for the player or a timer, and the step returns
        // true with the flow back at 0. Here the callback's second Pause() resumes play, and the
        // step ends after 3 battle seconds.
        if (0 == this.m_TutorialFlow)
        {
            this.m_TutorialFlow = -1;
            Pause();
            TutorialController.ShowTutorial("Tutorial03_01_Battle", () => 
            {
                this.m_TutorialFlow = 1;

                this.m_TutorialTime = 3.0f;

                this.Pause();
            });
        }
        else if (1 == this.m_TutorialFlow)
        {
            this.m_TutorialTime -= this.DeltaTime();
            if (0 > this.m_TutorialTime)
            {
                this.m_TutorialFlow = 0;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Move lesson with unit 1. The dialog callback hands unit 1 and the stage to BattleTutorial
    /// and shows the hand over it. Touching it selects it, touching the cursor sends it to the
    /// touched ground point, and the step ends once that run finishes.
    /// </summary>
    private bool Tutorial3_2_Battle()
    {
        if (0 == this.m_TutorialFlow)
        {
            this.m_TutorialFlow = -1;
            Pause();
            TutorialController.ShowTutorial("Tutorial03_02_Battle", () =>
            {
                UnitMain[] unit = new UnitMain[1];
                unit[0] = this.m_CharacterUnit[1];

                this.m_BattleTutorial.SetData(unit, this.m_Stage);

                // The hand sits at the unit's x and z, raised to its box collider height.
                this.m_BattleTutorial.DispHand(new UnityEngine.Vector3(this.m_CharacterUnit[1].GetPos().x,
                                                                       this.m_CharacterUnit[1].GetComponent<UnityEngine.BoxCollider>().size.y,
                                                                       this.m_CharacterUnit[1].GetPos().z),
                                               1);


                this.m_TutorialFlow = 1;
            });
        }
        else if (1 == this.m_TutorialFlow)
        {
            // Polls for a touch on unit 1's MainData/Touch child each frame.
            UnityEngine.GameObject obj = this.m_CharacterUnit[1].transform.FindChild("MainData/Touch").gameObject;

            if (GameTouch.ObjectTouch(obj, 0))
            {
                this.m_LockOnUnitObj = obj;
                this.m_LockOnUnitMain = this.m_CharacterUnit[1];
                this.m_LockOnUnitMain.LockOnAttachObject(this.m_LockOnObj);

                // Fixed lesson destination: the cursor on the ground and the hand just above it.
                this.m_BattleTutorial.DispCursor(new UnityEngine.Vector3(16.5f, 0.0f, -4.5f));
                this.m_BattleTutorial.DispHand(new UnityEngine.Vector3(16.5f, 0.7f, -4.5f), 1);
                
                this.m_TutorialFlow = 2;
                SoundManager.Instance.PlaySE(SoundManager.SE_01);
            }
        }
        else if (2 == this.m_TutorialFlow)
        {
            if (this.m_BattleTutorial.GetTouchCursor())
            {
                UnityEngine.Vector3 pos = new UnityEngine.Vector3();
                // Keeps waiting until GameTouch.GetTouchworldPos returns true.
                if (GameTouch.GetTouchworldPos(ref pos, 1, null))
                {
                    // Releases only this unit; the rest of the battle stays paused while it runs.
                    this.m_LockOnUnitMain.PauseRelese();
                    this.m_LockOnUnitMain.SetApointRun(pos);

                    this.LockOnTargetStart(pos);

                    this.m_BattleTutorial.DispOffCursor();
                    this.m_BattleTutorial.DispOffHand();
                    SoundManager.Instance.PlaySE(SoundManager.SE_01);
                    this.m_TutorialFlow = 3;
                }
            }
        }
        else if (3 == this.m_TutorialFlow)
        {
            // The tutorial camera follows the stage camera position while the unit runs.
            this.m_BattleTutorial.CameraScroll(this.m_Stage.GetCameraPos());

            if (this.m_LockOnUnitMain.GetActionEnd(UnitMain.ACTION_KIND.APOINT_RUN_WAIT))
            {
                this.m_BattleTutorial.ReturnData();
                // The battle is still paused from the start of the step, so this toggle resumes
                // it.
                Pause();

                this.m_LockOnTargetObj.SetActive(false);
                this.m_LockOnUnitMain.LockOnDetachObject();
                
                
                this.m_TutorialFlow = 0;
                return true;

            }
        }
        return false;
    }
    /// <summary>
    /// Flick lesson with unit 1. After the touch on the unit, a flick orders SetRunWait from the
    /// flick result and the current touch point in world space. If flick mode ends without a flick,
    /// or GameTouch.GetTouch(0) reports true, the step goes back to waiting for the touch on the
    /// unit.
    /// </summary>
    private bool Tutorial3_3_Battle()
    {
        if (0 == this.m_TutorialFlow)
        {
            this.m_TutorialFlow = -1;
            Pause();
            TutorialController.ShowTutorial("Tutorial03_03_Battle", () =>
            {
                UnitMain[] unit = new UnitMain[1];
                unit[0] = this.m_CharacterUnit[1];
                this.m_LockOnUnitMain = this.m_CharacterUnit[1];

                this.m_BattleTutorial.SetData(unit, this.m_Stage);

                this.m_BattleTutorial.DispHand(new UnityEngine.Vector3(this.m_LockOnUnitMain.GetPos().x,
                                                                       this.m_LockOnUnitMain.GetComponent<UnityEngine.BoxCollider>().size.y,
                                                                       this.m_LockOnUnitMain.GetPos().z),
                                               2);

                this.m_TutorialFlow = 1;
            });
        }
        else if (1 == this.m_TutorialFlow)
        {
            UnityEngine.GameObject obj = this.m_LockOnUnitMain.transform.FindChild("MainData/Touch").gameObject;

            if (GameTouch.ObjectTouch(obj, 0))
            {
                GameTouch.TouchStart();

                this.m_TutorialFlow = 2;
            }
        }
        else if (2 == this.m_TutorialFlow)
        {
            UnityEngine.Vector3 pos = new UnityEngine.Vector3();
            if (GameTouch.Flick(ref pos))
            {
                UnityEngine.Vector3 pos2 = GameTouch.InputPosition;
                GameTouch.ChangeTouchworldPos(ref pos2);

                this.m_LockOnUnitMain.PauseRelese();
                // As in the move lesson, only this unit is released while the others stay paused.
                this.m_LockOnUnitMain.SetRunWait(pos, pos2);

                this.m_BattleTutorial.DispOffHand();
                
                this.m_TutorialFlow = 3;
                SoundManager.Instance.PlaySE(SoundManager.SE_01);
            }
            else if (false == GameTouch.FlickMode)
            {
                this.m_TutorialFlow = 1;
            }
            else if (GameTouch.GetTouch(0))
            {
                this.m_TutorialFlow = 1;
            }
        }
        else if (3 == this.m_TutorialFlow)
        {
            if (this.m_LockOnUnitMain.GetActionEnd(UnitMain.ACTION_KIND.RUN_WAIT))
            {
                // This toggle resumes the battle that has stayed paused since the step began.
                this.Pause();
                this.m_BattleTutorial.ReturnData();
                this.m_TutorialFlow = 0;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Dialog-only step: the second Pause() resumes play.
    /// </summary>
    private bool Tutorial3_4_Battle()
    {
        if (0 == this.m_TutorialFlow)
        {
            this.m_TutorialFlow = -1;
            Pause();
            TutorialController.ShowTutorial("Tutorial03_04_Battle", () =>
            {
                this.m_TutorialFlow = 1;
            });
        }
        else if (1 == this.m_TutorialFlow)
        {
            this.Pause();
            this.m_TutorialFlow = 0;
            return true;
        }
        return false;
    }
    private bool Tutorial3_5_Battle()
    {
        if (0 == this.m_TutorialFlow)
        {
            this.m_TutorialFlow = -1;
            Pause();
            TutorialController.ShowTutorial("Tutorial03_05_Battle", () =>
            {
                this.m_TutorialFlow = 1;
            });
        }
        else if (1 == this.m_TutorialFlow)
        {
            this.Pause();
            this.m_TutorialFlow = 0;
            return true;
        }
        return false;
    }
    /// <summary>
    /// The dialog callback sets up the SP lesson. Unit 0 gets an empty gauge and unit 1 gets 80
    /// with no stock, the SP panels are re-enabled and the trigger cleared, so PanelUpdate sets the
    /// trigger once unit 1's panel fills.
    /// </summary>
    private bool Tutorial3_6_Battle()
    {
        if (0 == this.m_TutorialFlow)
        {
            this.m_TutorialFlow = -1;
            Pause();
            TutorialController.ShowTutorial("Tutorial03_06_Battle", () =>
            {
                this.m_CharacterUnit[0].Unit.NowStatus.SpGauge = 0.0f;
                this.m_CharacterUnit[0].Unit.NowStatus.SpStock = 0;

                this.m_CharacterUnit[1].Unit.NowStatus.SpGauge = 80.0f;
                this.m_CharacterUnit[1].Unit.NowStatus.SpStock = 0;

                this.m_BattleUI.DispTutorial03();

                this.m_TutorialTrigger = 0;

                this.m_TutorialSpGaugeOFF = false;

                this.m_TutorialFlow = 1;
            });
        }
        else if (1 == this.m_TutorialFlow)
        {
            this.Pause();
            this.m_TutorialFlow = 0;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Points a hand at the SP panel and waits for the trigger, then unit 1 uses its special skill.
    /// Play stays paused until ConcentrateUpdate finishes, and its own Pause() resumes it. The
    /// countdown runs only after m_ConcentrateTime has been set positive.
    /// </summary>
    private bool Tutorial3_7_Battle()
    {
        if (0 == this.m_TutorialFlow)
        {
            this.m_TutorialFlow = 1;
            Pause();
            this.m_BattleUI.DispTutorialHand(new UnityEngine.Vector3(-250.0f, -58.0f, 0.0f), 180.0f);
            this.m_TutorialTrigger = 0;
        }
        else if (1 == this.m_TutorialFlow)
        {
            if (0 < this.m_TutorialTrigger)
            {
                this.m_CharacterUnit[1].TutorialSpecialSkill();
                this.m_BattleUI.DispTutorialOffHand();
                this.m_TutorialFlow = 2;
            }
        }
        else if (2 == this.m_TutorialFlow)
        {
            if (this.ConcentrateUpdate())
            {
                this.m_BattleUI.gameObject.SetActive(true);
                this.m_BattleUI.DispTutorial03();
                this.m_TutorialFlow = 0;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Reached after Clear() returned true in TutorialCheck. It waits for ClearWait, shows the last
    /// dialog and then resumes. TutorialSequence then returns CLEAR_WAIT, where ClearWait passes
    /// again at once because its countdown is already spent.
    /// </summary>
    private bool Tutorial3_8_Battle()
    {
        if (0 == this.m_TutorialFlow)
        {
            if (ClearWait())
            {
                this.m_TutorialFlow = 1;
            }
        }
        else if (1 == this.m_TutorialFlow)
        {
            this.m_TutorialFlow = -1;
            Pause();
            TutorialController.ShowTutorial("Tutorial03_08_Battle", () =>
            {
                this.m_TutorialFlow = 2;
            });
        }
        else if (2 == this.m_TutorialFlow)
        {
            this.Pause();
            this.m_TutorialFlow = 0;
            return true;
        }
        return false;
    }

    //バトルハイライト終了
    private bool Tutorial8_1_Battle()
    {
        // Dialog-only step for phase 8; play then continues in TUTORIAL_PLAY2.
        if (0 == this.m_TutorialFlow)
        {
            this.m_TutorialFlow = -1;
            Pause();
            TutorialController.ShowTutorial("Tutorial08_01_Battle", () =>
            {
                this.m_TutorialFlow = 1;
            });
        }
        else if (1 == this.m_TutorialFlow)
        {
            this.Pause();
            this.m_TutorialFlow = 0;
            return true;
        }
        return false;
    }

    //ゲージコンプリート
    //バトル開始
    private bool Tutorial17_1_Battle()
    {
        // Pauses, shows a hand and a cover and waits for the trigger. It then resumes and starts
        // the bless at once, which pauses again until BlessGaugeUpdate sees the motion end. SE_26
        // is stopped here after BlessGaugeUpdate started it when the gauge filled.
        if (0 == this.m_TutorialFlow)
        {
            this.m_TutorialFlow = 1;
            Pause();
            this.m_BattleUI.DispTutorialHand(new UnityEngine.Vector3(-484.0f, 100.0f, 0.0f), 0.0f);
            this.m_BattleUI.DispTutorialCover(true);
            this.m_TutorialTrigger = 0;
        }
        else if (1 == this.m_TutorialFlow)
        {
            if (0 < this.m_TutorialTrigger)
            {
                Pause();
                this.m_TutorialFlow = 0;
                this.m_BattleUI.DispTutorialOffHand();
                this.m_BattleUI.DispTutorialCover(false);
                BlessStart();
                SoundManager.Instance.PlaySE(SoundManager.SE_01);
                SoundManager.Instance.StopSE(SoundManager.SE_26);
                return true;
            }
        }
        return false;
    }

    // 1-2のチュートリアル
    private bool Tutorial27_01_Battle()
    {
        // The callback shows the 1-2 UI. A trigger of 1 calls SetRun(false) on every party unit
        // and a trigger of 2 calls SetRun(true); then play resumes.
        if (0 == this.m_TutorialFlow)
        {
            this.m_TutorialFlow = -1;
            Pause();
            TutorialController.ShowTutorial("Tutorial27_01_Battle", () =>
            {
                this.m_BattleUI.DispTutorial27(true);
                this.m_TutorialTrigger = 0;
                this.m_TutorialFlow = 1;

            }, isBattle:true);
        }
        else if (1 == this.m_TutorialFlow)
        {
            if (0 < this.m_TutorialTrigger)
            {
                foreach (UnitMain cUnit in m_CharacterUnit) 
                {
                    if (null == cUnit)
                    {
                        continue;
                    }
                    if (1 == m_TutorialTrigger) 
                    {
                        cUnit.SetRun(false);
                    }
                    else if (2 == m_TutorialTrigger)
                    {
                        cUnit.SetRun(true);
                    }
                }
                this.m_BattleUI.DispTutorial27(false);
                Pause();
                this.m_TutorialFlow = 0;
                return true;
            }
        }
        return false;
    }

    // 1-3のチュートリアル
    private bool Tutorial28_01_Battle()
    {
        // Dialog-only step shown with isBattle; it resumes play once the dialog closes.
        if (0 == this.m_TutorialFlow)
        {
            this.m_TutorialFlow = -1;
            Pause();
            TutorialController.ShowTutorial("Tutorial28_01_Battle", () =>
            {
                this.m_TutorialFlow = 1;
                
            }, isBattle: true);
        }
        else if (1 == this.m_TutorialFlow)
        {
            Pause();
            this.m_TutorialFlow = 0;
            return true;
        }
        return false;
    }

    // 1-4のチュートリアル
    private bool Tutorial29_01_Battle()
    {
        // Dialog-only step shown with isBattle, like the 1-3 step.
        if (0 == this.m_TutorialFlow)
        {
            this.m_TutorialFlow = -1;
            Pause();
            TutorialController.ShowTutorial("Tutorial29_01_Battle", () =>
            {
                this.m_TutorialFlow = 1;

            }, isBattle: true);
        }
        else if (1 == this.m_TutorialFlow)
        {
            Pause();
            this.m_TutorialFlow = 0;
            return true;
        }
        return false;
    }
    
    // 2-1のチュートリアル
    private bool Tutorial30_01_Battle()
    {
        // Dialog-only step shown with isBattle, like the 1-3 step.
        if (0 == this.m_TutorialFlow)
        {
            this.m_TutorialFlow = -1;
            Pause();
            TutorialController.ShowTutorial("Tutorial30_01_Battle", () =>
            {
                this.m_TutorialFlow = 1;

            }, isBattle: true);
        }
        else if (1 == this.m_TutorialFlow)
        {
            Pause();
            this.m_TutorialFlow = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs step m_TutoSeq of the active tutorial and returns Update's next state. After each
    /// finished step it returns the phase's play state: TUTORIAL_PLAY1 for phase 3, TUTORIAL_PLAY2
    /// for 8, TUTORIAL_PLAY3 for 17 and PLAY for 27-30. After the last phase-3 step it returns
    /// CLEAR_WAIT, and otherwise it returns TUTORIAL.
    /// </summary>
    private BattleMain.SEQUENCE TutorialSequence()
    {
        if (3 == TutorialProgress.CurrentPhaseNo.Value)
        {
            switch (this.m_TutoSeq)
            {
                case 0:
                    if (this.Tutorial3_1_Battle())
                    {
                        this.m_TutoSeq++;
                        return BattleMain.SEQUENCE.TUTORIAL_PLAY1;
                    }
                    break;
                case 1:
                    if (this.Tutorial3_2_Battle())
                    {
                        this.m_TutoSeq++;
                        return BattleMain.SEQUENCE.TUTORIAL_PLAY1;
                    }
                    break;
                case 2:
                    if (this.Tutorial3_3_Battle())
                    {
                        this.m_TutoSeq++;
                        return BattleMain.SEQUENCE.TUTORIAL_PLAY1;
                    }
                    break;
                case 3:
                    if (this.Tutorial3_4_Battle())
                    {
                        this.m_TutoSeq++;
                        return BattleMain.SEQUENCE.TUTORIAL_PLAY1;
                    }
                    break;
                case 4:
                    if (this.Tutorial3_5_Battle())
                    {
                        this.m_TutoSeq++;
                        return BattleMain.SEQUENCE.TUTORIAL_PLAY1;
                    }
                    break;
                case 5:
                    if (this.Tutorial3_6_Battle())
                    {
                        this.m_TutoSeq++;
                        return BattleMain.SEQUENCE.TUTORIAL_PLAY1;
                    }
                    break;
                case 6:
                    if (this.Tutorial3_7_Battle())
                    {
                        this.m_TutoSeq++;
                        return BattleMain.SEQUENCE.TUTORIAL_PLAY1;
                    }
                    break;
                case 7:
                    if (this.Tutorial3_8_Battle())
                    {
                        return BattleMain.SEQUENCE.CLEAR_WAIT;
                    }
                    break;
            }
        }
        else if(8 == TutorialProgress.CurrentPhaseNo.Value)
        {
            switch (this.m_TutoSeq)
            {
                case 0:
                    if (this.Tutorial8_1_Battle())
                    {
                        this.m_TutoSeq++;
                        return BattleMain.SEQUENCE.TUTORIAL_PLAY2;
                    }
                    break;
            }
        }
        else if (17 == TutorialProgress.CurrentPhaseNo.Value)
        {
            // Phase 17 step 0 does nothing and goes straight to play. Step 1 runs only after
            // TutorialCheck sees the full gauge.
            switch (this.m_TutoSeq)
            {
                case 0:
                    this.m_TutoSeq++;
                    return BattleMain.SEQUENCE.TUTORIAL_PLAY3;
                case 1:
                    if (this.Tutorial17_1_Battle())
                    {
                        this.m_TutoSeq++;
                        return BattleMain.SEQUENCE.TUTORIAL_PLAY3;
                    }
                    break;
            }
        }
        // 1-2
        else if (27 == m_TutorialFlag)
        {
            switch (this.m_TutoSeq)
            {
                case 0:
                    if (this.Tutorial27_01_Battle())
                    {
                        this.m_TutoSeq++;
                        return BattleMain.SEQUENCE.PLAY;
                    }
                    break;
            }
        }
        // 1-3
        else if (28 == m_TutorialFlag)
        {
            switch (this.m_TutoSeq)
            {
                case 0:
                    if (this.Tutorial28_01_Battle())
                    {
                        this.m_TutoSeq++;
                        return BattleMain.SEQUENCE.PLAY;
                    }
                    break;
            }
        }
        // 1-4
        else if (29 == m_TutorialFlag)
        {
            switch (this.m_TutoSeq)
            {
                case 0:
                    if (this.Tutorial29_01_Battle())
                    {
                        this.m_TutoSeq++;
                        return BattleMain.SEQUENCE.PLAY;
                    }
                    break;
            }
        }
        // 2-1
        else if (30 == m_TutorialFlag)
        {
            switch (this.m_TutoSeq)
            {
                case 0:
                    if (this.Tutorial30_01_Battle())
                    {
                        this.m_TutoSeq++;
                        return BattleMain.SEQUENCE.PLAY;
                    }
                    break;
            }
        }
        return BattleMain.SEQUENCE.TUTORIAL;
    }

    /// <summary>
    /// Gate for the next tutorial step, called from the play states; true sends Update back to
    /// TUTORIAL to run step m_TutoSeq. In phase 3 each case waits for the event its step is about,
    /// and phase 17 waits for a full bless gauge. Other phases never return true.
    /// </summary>
    private bool TutorialCheck()
    {
        if (3 == TutorialProgress.CurrentPhaseNo.Value)
        {
            switch (this.m_TutoSeq)
            {
                // Steps 0 and 1 follow each other without waiting.
                case 0:
                    return true;
                case 1:
                    return true;
                case 2:
                    // Step 2 waits until some enemy is inside the horizontal view.
                    if (!this.EnemyViewOutside())
                    {
                        return true;
                    }
                    break;
                case 3:
                    // Step 3 waits until unit 1 reports an attack.
                    if (this.m_CharacterUnit[1].GetAttack())
                    {
                        return true;
                    }
                    break;
                case 4:
                    // Step 4 waits for the first defeated enemy.
                    if (0 < BattleData.GetBattleInfo().ClearEnemyCount)
                    {
                        return true;
                    }
                    break;
                case 5:
                    // Step 5 waits until an enemy of attribute type 2 comes into view.
                    if (!this.EnemyMidBossViewOutside())
                    {
                        return true;
                    }
                    break;
                case 6:
                    // Step 6 waits until PanelUpdate or the TutorialTrigger property sets the
                    // trigger.
                    if (0 < this.m_TutorialTrigger)
                    {
                        return true;
                    }
                    break;
                case 7:
                    // Clear() applies the clear effects in the same call that returns true, so
                    // they are not repeated by the TUTORIAL_PLAY1 clear check.
                    if (this.Clear())
                    {
                        return true;
                    }
                    break;
            }
        }
        else if (17 == TutorialProgress.CurrentPhaseNo.Value)
        {
            if (this.m_BlessOK == true)
            {
                return true;
            }
        }
        return false;
    }

    //ロード
    private System.Collections.IEnumerator LoadData()
    {
        // Coroutine that loads everything in a fixed order and yields a frame while each piece is
        // pending: sound manager, the BattleUI and BattleCommon scenes, the BattleTutorial scene
        // while the tutorial is unfinished, the stage, party slots 0-2, the helper, their weapons,
        // enemies and enemy weapons, then speech. Each wait polls a field that only the matching
        // private setter in this class assigns.
        this.m_LoadEnd = false;

        SoundManager sm = SoundManager.Instance;
        while (!sm.IsInitialized)
        {
            yield return null;
        }

        UnityEngine.AsyncOperation async = SysLoad.SceneLoadAdditiveAsync("BattleUI");

        while (!async.isDone) 
        {
            yield return null;
        }
        async = SysLoad.SceneLoadAdditiveAsync("BattleCommon");

        while (!async.isDone) 
        {
            yield return null;
        }

        if (!TutorialProgress.IsFinished)
        {
            async = SysLoad.SceneLoadAdditiveAsync("BattleTutorial");

            while (!async.isDone) 
            {
                yield return null;
            }
        }

        PersistentAssetLoader.GetStage(BattleData.GetStageData().LoadName);

        // The bool cast is Unity's object test, so a destroyed object also counts as not loaded.
        while (!(bool)this.m_Stage) 
        {
            yield return null;
        }
        //キャラユニット
        for (int i = 0; i < 3; i++) 
        {
            // Party slots are loaded one at a time, because the shared m_Unit handoff can hold
            // only one pending unit.
            if (null == BattleData.GetCharacterUnitData(i)) 
            {
                continue;
            }

            PersistentAssetLoader.GetCharacterUnit(BattleData.GetCharacterUnitData(i).LoadName);
            while (!(bool)this.m_Unit) 
            {
                yield return null;
            }
            this.m_CharacterUnit[i] = this.m_Unit;
            this.m_CharacterUnit[i].Unit = BattleData.GetCharacterUnitData(i);
            this.m_CharacterUnit[i].SetPos(BattleData.GetStageData().GetPartyPostion(i));
            this.m_CharacterUnit[i].AIPatten = BattleData.GetAIPattenData(this.m_Unit.Unit.AICode);
            // Cleared so the next wait loop blocks until the next unit arrives.
            this.m_Unit = null; 
        }

        //ヘルパーユニット
        if (null != BattleData.GetHelperUnitData()) 
        {
            // The helper always goes into slot 3.
            PersistentAssetLoader.GetCharacterUnit(BattleData.GetHelperUnitData().LoadName);
            while (!(bool)this.m_Unit) 
            {
                yield return null;
            }
            this.m_CharacterUnit[3] = this.m_Unit;
            this.m_CharacterUnit[3].Unit = BattleData.GetHelperUnitData();
            this.m_CharacterUnit[3].SetPos(BattleData.GetStageData().GetHelperPostion());
            this.m_CharacterUnit[3].AIPatten = BattleData.GetAIPattenData(this.m_Unit.Unit.AICode);
            this.m_Unit = null; 
        }

        //ユニット武器
        for (int i = 0; i < 3; i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            // A weapon loads only for a slot that has a unit and a non-empty weapon code. Party
            // weapons load by the item's bundle name.
            string code = BattleData.GetCharacterUnitData(i).WeaponCode;
            if (null == code || string.Empty == code) 
            {
                continue;
            }
            PersistentAssetLoader.GetWeapon(BattleData.GetCharacterUnitData(i).Weapon.MstItem.BundleName);
            while (!(bool)this.m_Weapon) 
            {
                yield return null;
            }
            this.m_CharacterUnit[i].ChangeWeapon(this.m_Weapon.gameObject);
            this.m_Weapon = null;
        }
        if (null != BattleData.GetHelperUnitData()) 
        {
            string weaponCode = BattleData.GetHelperUnitData().WeaponCode;
            if (null != weaponCode && string.Empty != weaponCode) 
            {
                PersistentAssetLoader.GetWeapon(BattleData.GetHelperUnitData().Weapon.MstItem.BundleName);
                while (!(bool)this.m_Weapon) 
                {
                    yield return null;
                }
                this.m_CharacterUnit[3].ChangeWeapon(this.m_Weapon.gameObject);
                this.m_Weapon = null;
            }
        }
        //エネミーユニット
        for (int i = 0; i < BattleData.GetEnemyData().Length; i++) 
        {
            if (null == BattleData.GetEnemyDataUnit(i)) 
            {
                continue;
            }

            // Enemies keep their data index as their slot index.
            PersistentAssetLoader.GetEnemy(BattleData.GetEnemyDataUnit(i).Code);

            while (!(bool)this.m_Unit) 
            {
                yield return null;
            }
            this.m_Enemy[i] = this.m_Unit;
            this.m_Enemy[i].Unit = BattleData.GetEnemyDataUnit(i);
            // Each stage enemy position gives the ground x and z, and its y is used as the Y
            // rotation; the unit itself is placed at height 0.
            this.m_Enemy[i].SetPos(new UnityEngine.Vector3(BattleData.GetStageData().GetEnemyPostion(i).x, 0.0f, BattleData.GetStageData().GetEnemyPostion(i).z));
            this.m_Enemy[i].SetRotateY(BattleData.GetStageData().GetEnemyPostion(i).y);
            this.m_Enemy[i].AIPatten = BattleData.GetAIPattenData(this.m_Unit.Unit.AICode);
            // Enemies start hidden, and EnemyActiveUpdate shows them as the camera approaches.
            this.m_Enemy[i].gameObject.SetActive(false);
            this.m_Unit = null;
        }

        for (int i = 0; i < BattleData.GetEnemyData().Length; i++)
        {
            if (null == this.m_Enemy[i])
            {
                continue;
            }

            string code = this.m_Enemy[i].Unit.WeaponCode;
            if (null == code || string.Empty == code)
            {
                continue;
            }
            // Enemy weapons load by the weapon's own LoadName rather than by an item bundle.
            PersistentAssetLoader.GetWeapon(this.m_Enemy[i].Unit.Weapon.LoadName);
            while (!(bool)this.m_Weapon)
            {
                yield return null;
            }
            this.m_Enemy[i].ChangeWeapon(this.m_Weapon.gameObject);
            this.m_Weapon = null;
        }


        MstSkill bless = BattleData.GetPrincess().Bless;
        UnityEngine.GameObject tmpobj = PersistentAssetLoader.GetBless(bless.BundleName);

        //信頼ショートストーリー
        if (null != BattleData.GetBattleInfo().BattleShortStoryCode)
        {
            // A pre-battle story is loaded only when the quest names one; SET plays it unless the
            // battle is sand time.
            MstShortStory shortStory = MstShortStory.FindByCode(BattleData.GetBattleInfo().BattleShortStoryCode);
            this.m_BattleShortStory = PersistentAssetLoader.GetShortStory<BattleShortStory>(shortStory.BundleName);
        }

        this.TextLoad();

        this.m_LoadEnd = true;
    }

    /// <summary>
    /// The speech array is sized to the join maximum but filled only for occupied slots, so an
    /// entry is null wherever m_CharacterUnit has no unit.
    /// </summary>
    private void TextLoad() 
    {
        this.m_CharcterUnitSpeech = new BattleSpeech[BattleData.GetCharacterUnitJoinMax()];
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            this.m_CharcterUnitSpeech[i] = new BattleSpeech();
            this.m_CharcterUnitSpeech[i].UnitTextLoad(this.m_CharacterUnit[i].Unit);
        }

        this.m_PrincessSpeech = new BattleSpeech();
        this.m_PrincessSpeech.PrincessTextLoad();
    }

    /// <summary>
    /// Shows a line in the window of the party slot holding this Unit object, matched by reference.
    /// Enemies, units in bad state 9 and units not found in the party show nothing.
    /// </summary>
    public void SetWindowData(Unit unit, BattleSpeech.TYPE word)
    {
        if (Status.TYPE.CHARACTER != unit.NowStatus.Type)
        {
            return;
        }

		if (unit.NowStatus.GetBadState(9))
        {
            return;
        }

        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            if (this.m_CharacterUnit[i].Unit == unit) 
            {
                this.m_BattleUI.BattleWindow.SetWindowData(i, this.m_CharcterUnitSpeech[i].GetWord(word));
                break;
            }
        }
    }

    /// <summary>
    /// Same as above but by slot index. There is no bounds check, so no must lie within the 5
    /// slots.
    /// </summary>
    public void SetWindowData(int no,BattleSpeech.TYPE word)
    {
        if (null == this.m_CharacterUnit[no])
        {
            return;
        }
        if (Status.TYPE.CHARACTER != this.m_CharacterUnit[no].Unit.NowStatus.Type) 
        {
            return;
        }
		if (this.m_CharacterUnit[no].Unit.NowStatus.GetBadState(9))
        {
            return;
        }
        this.m_BattleUI.BattleWindow.SetWindowData(no, this.m_CharcterUnitSpeech[no].GetWord(word));
    }

    /// <summary>
    /// Besides storing the stage, sets its starting camera x from the stage data. LoadData's stage
    /// wait ends once this has run.
    /// </summary>
    private void SetStage (StageMain stage) 
    {
        this.m_Stage = stage;
        this.m_Stage.SetCameraPos(BattleData.GetStageData().GetCameraPosX());
    }
    private void SetUnit(UnitMain unit) 
    {
        this.m_Unit = unit;
    }

    private void SetWeapon(WeaponMain weapon) 
    {
        this.m_Weapon = weapon;
    }

    private void SetBless(Bless bless) 
    {
        this.m_Bless = bless;
    }

    //必殺技
    private void BlessGaugeUpdate() 
    {
        // While a bless plays: once m_Bless.IsMotion() returns true, restores the stage camera, UI
        // and camera animation, ends the motion and toggles off the pause that BlessStart set.
        // Otherwise, unless paused, sand time or already full, it adds BlessGaugeCharge for each
        // party unit whose attack-hit flag is set, plus BlessGaugeAutoCharge scaled by the frame
        // multiplier.
        if (this.m_BlessOn) 
        {
            if (this.m_Bless.IsMotion()) 
            {
                this.m_Stage.GetComponentInChildren<UnityEngine.Camera>().enabled = true;
                this.m_BattleUI.gameObject.SetActive(true);
                this.m_Stage.transform.FindChild("CameraPos/animation").gameObject.SetActive(true);
                this.m_Bless.EndMotion();
                this.m_BlessOn = false;
                this.Pause();
            }
        }
        else
        {
            if (this.m_Pause)
            {
                return;
            }
            if (BattleData.GetBattleInfo().IsSandTime)
            {
                return;
            }

            if (!this.m_BlessOK)
            {
                for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
                {
                    if (null == this.m_CharacterUnit[i]) 
                    {
                        continue;
                    }

                    if (this.m_CharacterUnit[i].GetAttackHitFlag()) 
                    {
                        BattleData.GetBattleInfo().BlessGauge += BattleData.GetBattleInfo().BattleSkill.BlessGaugeCharge;
                    }
                }
                BattleData.GetBattleInfo().BlessGauge += BattleData.GetBattleInfo().BattleSkill.BlessGaugeAutoCharge * this.m_BattleFrameRate;
                // The gauge counts as full only once it exceeds 100. It is then clamped to 100,
                // the effect, princess line and SE_26 start, and charging stops until BlessStart
                // empties it.
                if (100.0f < BattleData.GetBattleInfo().BlessGauge) 
                {
                    BattleData.GetBattleInfo().BlessGauge = 100.0f;
                    this.m_BlessOK = true;
                    this.m_BattleUI.OpartsEffect.SetActive(true);
                    this.m_BattleUI.BattleWindow.SetPrincessWindowData(this.m_PrincessSpeech.GetWord(BattleSpeech.TYPE.BLESS_GAUGE_MAX));
                    SoundManager.Instance.PlaySE(SoundManager.SE_26);
                }
                // Maps a gauge of 0-100 onto a fill of 0.35-1.0: 0 gives 0.35, 50 gives 0.675 and
                // 100 gives 1.0.
                this.m_BattleUI.BlessGaugeSprite.fillAmount = BattleData.GetBattleInfo().BlessGauge * 0.0065f + 0.35f;
            }
        }
    }

    /// <summary>
    /// Does nothing below 100. Pauses the battle, starts the bless motion at the stage CameraPos x,
    /// hides the stage camera, UI and camera animation, and empties the gauge. BlessGaugeUpdate
    /// undoes this when the motion ends.
    /// </summary>
    public void BlessStart() 
    {
        if(100.0f > BattleData.GetBattleInfo().BlessGauge)
        {
            return;
        }
        
        this.Pause();

        this.m_Bless.StartMotion();

        this.m_Bless.transform.position = new UnityEngine.Vector3(this.m_Stage.transform.FindChild("CameraPos").position.x, this.m_Bless.transform.position.y, this.m_Bless.transform.position.z);

        this.m_Stage.GetComponentInChildren<UnityEngine.Camera>().enabled = false;
        this.m_BattleUI.ActiveOff();
        this.m_Stage.transform.FindChild("CameraPos/animation").gameObject.SetActive(false);
        BattleData.GetBattleInfo().BlessGauge = 0.0f;
        this.m_BlessOn = true;
        this.m_BlessOK = false;
        this.m_BattleUI.OpartsEffect.SetActive(false);
    }

    /// <summary>
    /// Switches Update to CUTIN, pauses and hides the UI. CutInUpdate resumes play when either
    /// cut-in motion ends.
    /// </summary>
    private void CutInStart(UnityEngine.Texture tex, string name)
    {
        this.m_BattleCommon.CutInStart(tex,name);

        this.m_Sequence = BattleMain.SEQUENCE.CUTIN;

        this.Pause();
        this.m_BattleUI.ActiveOff();
    }

    /// <summary>
    /// Same as CutInStart but with the helper cut-in in BattleCommon.
    /// </summary>
    private void CutInHelperStart(UnityEngine.Texture tex, string name)
    {
        this.m_BattleCommon.CutInHelperStart(tex, name);

        this.m_Sequence = BattleMain.SEQUENCE.CUTIN;

        this.Pause();
        this.m_BattleUI.ActiveOff();
    }

    /// <summary>
    /// True when either the normal or the helper cut-in motion has ended. The Pause() call resumes
    /// play, and the 1-second gap delays the next leader skill.
    /// </summary>
    private bool CutInUpdate()
    {
        if (this.m_BattleCommon.GetCutInMotionEnd() 
            ||
            this.m_BattleCommon.GetCutInHelperMotionEnd())
        {
            this.m_BattleUI.gameObject.SetActive(true);

            this.Pause();
            m_DoubleLeaderSkillWaitTime = 1.0f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Dims every stage light by 0.4 for 0.75 battle seconds, covers the UI and pauses.
    /// ConcentrateUpdate adds the 0.4 back and resumes, so an intensity of 1.0 goes to 0.6 and back
    /// to 1.0.
    /// </summary>
    public void ConcentrateStart() 
    {
        this.m_Sequence = BattleMain.SEQUENCE.CONCENTRATE;

        this.m_ConcentrateTime = 0.75f;

        UnityEngine.Light[] lights = m_Stage.GetComponentsInChildren<UnityEngine.Light>();
        foreach (UnityEngine.Light l in lights) 
        {
            l.intensity -= 0.4f;
        }

        this.m_BattleUI.DispCover(true);

        this.Pause();
    }

    /// <summary>
    /// Tutorial variant with the same dimming and timer, but it neither changes the sequence nor
    /// pauses. The calling tutorial step owns the pause state.
    /// </summary>
    public void TutorialConcentrateStart()
    {
        this.m_ConcentrateTime = 0.75f;

        UnityEngine.Light[] lights = m_Stage.GetComponentsInChildren<UnityEngine.Light>();
        foreach (UnityEngine.Light l in lights)
        {
            l.intensity -= 0.4f;
        }
        this.m_BattleUI.ActiveOff();
    }

    /// <summary>
    /// Counts down with the battle delta even while paused, because Pause() leaves m_BattleSpeed
    /// unchanged. It returns true once, in the frame the time drops below zero, after restoring the
    /// lights and toggling Pause().
    /// </summary>
    private bool ConcentrateUpdate() 
    {
        if (0.0f < this.m_ConcentrateTime) 
        {
            this.m_ConcentrateTime -= this.DeltaTime();

            if (0.0f > this.m_ConcentrateTime) 
            {
                UnityEngine.Light[] lights = m_Stage.GetComponentsInChildren<UnityEngine.Light>();
                foreach (UnityEngine.Light l in lights)
                {
                    l.intensity += 0.4f;
                }

                this.m_BattleUI.DispCover(false);

                this.Pause();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the largest x among party units that exist, have Unit data and are not in bad state
    /// 9, or -1 when there are none. For example, living units at x 2, 5 and 3 give 5.
    /// </summary>
    public float GetTopCharacterUnitPosX()
    {
        int limitNo = -1;
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            if (null == this.m_CharacterUnit[i].Unit)
            {
                continue;
            }
            if (this.m_CharacterUnit[i].Unit.NowStatus.GetBadState(9))
            {
                continue;
            }

            limitNo = i;
            break;
        }
        if (-1 == limitNo)
        {
            return -1.0f;
        }

        UnitMain status;
        UnitMain chara;
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (limitNo == i)
            {
                continue;
            }
            if (null == this.m_CharacterUnit[i])
            {
                continue;
            }
            if (null == this.m_CharacterUnit[i].Unit)
            {
                continue;
            }
            if (this.m_CharacterUnit[i].Unit.NowStatus.GetBadState(9))
            {
                continue;
            }
            status = this.m_CharacterUnit[limitNo];
            chara = this.m_CharacterUnit[i];

            if (null == status && null == chara) 
            {
                continue;
            }
            else if (null== status) 
            {
                limitNo = i;
                continue;
            }
            else if (null == chara) 
            {
                continue;
            }
        
            if (status.GetPos().x < chara.GetPos().x) 
            {
                limitNo = i;
            }
        }
        return this.m_CharacterUnit[limitNo].GetPos().x;
    }

    /// <summary>
    /// Counts the remaining battle time down by the battle delta, so 3x speed drains it three times
    /// as fast, clamps it at 0, and autosaves every 3 battle seconds with TimeFixed raised for that
    /// frame. The enemy counter shown comes from the previous EnemyActiveUpdate, which runs after
    /// this in the play loop.
    /// </summary>
    private void TimeUpdate() 
    {
        float time = BattleData.GetBattleInfo().BattleTime;

        time -= this.DeltaTime();

        if (0.0f > time) 
        {
            time = 0.0f;
        }

        this.m_BattleTimeFixed -= this.DeltaTime();
        this.m_TimeFixed = false;
        if (0.0f > this.m_BattleTimeFixed) 
        {
            this.m_BattleTimeFixed = 3.0f;
            this.m_TimeFixed = true;

            DataSave();
        }
        this.m_BattleUI.TimeUpdate(time);
        BattleData.GetBattleInfo().BattleTime = time;

        if (1 == BattleData.GetBattleInfo().ClearType) 
        {
            this.m_BattleUI.DispCountEenemy(this.m_EnemyCount);
        }
    }

    /// <summary>
    /// BattlePause later parses this label's text back to an int, so it must keep holding the plain
    /// gold number.
    /// </summary>
    public void DispGoldLabel(int add) 
    {
        BattleData.GetBattleInfo().GoldCount += add;
        
        this.m_BattleUI.GoldLabel.text = BattleData.GetBattleInfo().GoldCount.ToString();
    }

    public void DispTreasureLabel() 
    {
        this.m_BattleUI.TreasureLabel.text = BattleData.GetBattleInfo().GetTreasureBox().ToString();
    }

    /// <summary>
    /// Adds to the gold, silver and copper box counts and refreshes the treasure label.
    /// </summary>
    public void BoxCount(int g, int s, int c) 
    {
        BattleData.GetBattleInfo().GoldBoxCount += g;
        BattleData.GetBattleInfo().SilverBoxCount += s;
        BattleData.GetBattleInfo().CopperBoxCount += c;

        this.DispTreasureLabel();
    }

    /// <summary>
    /// Toggles between 3x and 1x.
    /// </summary>
    public void BattleSpeedUp() 
    {
        if (!this.m_SpeedUp)
        {
            BattleSpeedUp(true);
        }
        else
        {
            BattleSpeedUp(false);
        }
    }

    /// <summary>
    /// Ignored while paused. Sets 3x or 1x, pushes the speed to every unit and updates the speed
    /// panel. Pause() re-applies m_BattleSpeed to units when it resumes.
    /// </summary>
    public void BattleSpeedUp(bool sw) 
    {
        if (this.m_Pause)
        {
            return;
        }
        this.m_SpeedUp = sw;
        
        if (this.m_SpeedUp) 
        {
            this.m_BattleSpeed = 3.0f;
        }
        else 
        {
            this.m_BattleSpeed = 1.0f;
        }

        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            this.m_CharacterUnit[i].SetBattleSpeed(this.m_BattleSpeed);
        }
        for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++) 
        {
            if (null == this.m_Enemy[i])
            {
                continue;
            }
            this.m_Enemy[i].SetBattleSpeed(this.m_BattleSpeed);
        }
        this.m_BattleUI.DispSpeedPanel(this.m_SpeedUp);
    }

    /// <summary>
    /// Clear slow-motion at 0.2x. It leaves m_SpeedUp and the speed panel as they were; ClearWait's
    /// BattleSpeedUp(false) later returns to 1x.
    /// </summary>
    private void BalllespeedDown()
    {
        this.m_BattleSpeed = 0.2f;

        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++)
        {
            if (null == this.m_CharacterUnit[i])
            {
                continue;
            }
            this.m_CharacterUnit[i].SetBattleSpeed(this.m_BattleSpeed);
        }
        for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++)
        {
            if (null == this.m_Enemy[i])
            {
                continue;
            }
            this.m_Enemy[i].SetBattleSpeed(this.m_BattleSpeed);
        }
    }

    /// <summary>
    /// Player pause button, ignored during bless, cut-in and concentrate, which manage the pause
    /// themselves. Opening shows the pause window with box counts, gold parsed from the gold label
    /// and the remaining time; closing shows the battle UI again. Either way Pause() is toggled.
    /// </summary>
    public void BattlePause() 
    {
        if (this.m_BlessOn) 
        {
            return;
        }

        if (BattleMain.SEQUENCE.CUTIN == this.m_Sequence) 
        {
            return;
        }
        if (BattleMain.SEQUENCE.CONCENTRATE == this.m_Sequence) 
        {
            return;
        }


        if (!this.m_Pause) 
        {
            this.m_BattleUI.ActiveOff();

            this.m_BattleUIPause.gameObject.SetActive(true);
            this.m_BattleUIPause.DispPauseWindow(BattleData.GetBattleInfo().GoldBoxCount,
                                                 BattleData.GetBattleInfo().SilverBoxCount, 
                                                 BattleData.GetBattleInfo().CopperBoxCount, 
                                                 int.Parse(this.m_BattleUI.GoldLabel.text), 
                                                 BattleData.GetBattleInfo().BattleTime);
        }
        else 
        {
            this.m_BattleUI.gameObject.SetActive(true);
            this.m_BattleUIPause.gameObject.SetActive(false);
        }
        this.Pause();
    }

    /// <summary>
    /// A toggle, not a setter: each call flips m_Pause and pauses or releases every unit and the
    /// stage, so code that pauses must call it a second time to resume. Resuming also re-applies
    /// the current battle speed to each unit.
    /// </summary>
    private void Pause() 
    {
        if (!this.m_Pause) 
        {
            this.m_Pause = true;
            for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
            {
                if (null == this.m_CharacterUnit[i]) 
                {
                    continue;
                }
                this.m_CharacterUnit[i].Pause();
            }
            for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++) 
            {
                if (null == this.m_Enemy[i]) 
                {
                    continue;
                }
                this.m_Enemy[i].Pause();
            }
            this.m_Stage.Pause();
        }
        else 
        {
            this.m_Pause = false;
            for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
            {
                if (null == this.m_CharacterUnit[i]) 
                {
                    continue;
                }
                this.m_CharacterUnit[i].PauseRelese();
                this.m_CharacterUnit[i].SetBattleSpeed(this.m_BattleSpeed);
            }

            for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++) 
            {
                if (null == this.m_Enemy[i]) 
                {
                    continue;
                }
                this.m_Enemy[i].PauseRelese();
                this.m_Enemy[i].SetBattleSpeed(this.m_BattleSpeed);
            }

            this.m_Stage.PauseRelease();
        }
    }

    /// <summary>
    /// Selects one unit from outside: removes the marker from every party unit, moves it onto this
    /// unit and enters SET, where the next touch decides what happens.
    /// </summary>
    public void SetLockOn(UnitMain unitmain)
    {
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            this.m_CharacterUnit[i].LockOnDetachObject();
        }
        this.m_LockOnUnitObj = unitmain.transform.FindChild("MainData/Touch").gameObject;
        this.m_LockOnUnitMain = unitmain;
        this.m_LockOnUnitMain.LockOnAttachObject(this.m_LockOnObj);
        this.m_LockOnFlag = BattleMain.LOCKON.SET;
    }

    /// <summary>
    /// Toggles group selection. Leaving ALL detaches the marker from every party unit, returns to
    /// WAIT and returns false. Entering attaches it to every party unit not in bad state 9 and
    /// returns true.
    /// </summary>
    public bool SetLockOnAll() 
    {
        if (this.m_LockOnFlag == BattleMain.LOCKON.ALL) 
        {
            for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
            {
                if (null == this.m_CharacterUnit[i]) 
                {
                    continue;
                }
                this.m_CharacterUnit[i].LockOnDetachObject();
            }
            this.m_LockOnFlag = BattleMain.LOCKON.WAIT;
            return false;
        }

        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }

            if (this.m_CharacterUnit[i].Unit.NowStatus.GetBadState(9)) 
            {
                continue;
            }

            this.m_CharacterUnit[i].LockOnAttachObject(this.m_LockOnObj);
        }
        this.m_LockOnFlag = BattleMain.LOCKON.ALL;
        return true;
    }
    
    /// <summary>
    /// Shows the destination marker at pos and restarts all of its particle systems;
    /// CharacterUnitTouch hides it when the runs end.
    /// </summary>
    private void LockOnTargetStart(UnityEngine.Vector3 pos) 
    {
        this.m_LockOnTargetObj.SetActive(true);
        this.m_LockOnTargetObj.transform.position = pos;
        UnityEngine.ParticleSystem[] particles = this.m_LockOnTargetObj.GetComponentsInChildren<UnityEngine.ParticleSystem>();
        foreach (UnityEngine.ParticleSystem p in particles) 
        {
            p.Play();
        }
    }
    //キャラユニットタッチ判定
    private void CharacterUnitTouch() 
    {
        // Touch state machine on m_LockOnFlag. WAIT selects a touched living party unit. PLAY
        // cancels on a UI touch, holds the unit with SetStadyWait on a second touch on it, or
        // orders SetRunWait on a flick. SEACH lets the next touch pick another party unit, an
        // enemy to attack or a ground point. ALL gives the same orders to every unit at once.
        bool flag = false;
        UnityEngine.Vector3 pos = new UnityEngine.Vector3();
        switch (this.m_LockOnFlag) 
        {
            case BattleMain.LOCKON.WAIT:
                for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
                {
                    if (null == this.m_CharacterUnit[i]) 
                    {
                        continue;
                    }
                    
                    if (this.m_CharacterUnit[i].Unit.NowStatus.GetBadState(9)) 
                    {
                        continue;
                    }
                    UnityEngine.GameObject obj = this.m_CharacterUnit[i].TouchObject;
                    // The first living unit touched in slot order wins, and the loop stops there.
                    if (GameTouch.ObjectTouch(obj, 0))
                    {
                        this.m_LockOnUnitObj = obj;
                        this.m_LockOnUnitMain = this.m_CharacterUnit[i];
                        this.m_CharacterUnit[i].LockOnAttachObject(this.m_LockOnObj);

                        GameTouch.TouchStart();
                        this.m_LockOnFlag = BattleMain.LOCKON.PLAY;
                        break;
                    }
                }
                break;
            case BattleMain.LOCKON.PLAY:
                // A touch on the UI layer cancels the selection instead of giving an order.
                if (GameTouch.GetTouchTagSort(this.m_BattleUI.UICamera, "UesrInterface", 2))
                {
                    GameTouch.TouchEnd();
                    this.m_LockOnFlag = BattleMain.LOCKON.WAIT;
                    SoundManager.Instance.PlaySE(SoundManager.SE_01);
                }
                else if (GameTouch.ObjectTouch(this.m_LockOnUnitObj, 1))
                {
                    this.m_LockOnUnitMain.SetStadyWait();
                    this.m_LockOnFlag = BattleMain.LOCKON.SEACH;
                    SoundManager.Instance.PlaySE(SoundManager.SE_01);
                }
                else if (GameTouch.Flick(ref pos))
                {
                    // The flick order uses the flick result together with the current touch point
                    // converted to world space.
                    UnityEngine.Vector3 pos2 = GameTouch.InputPosition;
                    GameTouch.ChangeTouchworldPos(ref pos2);
                    
                    this.m_LockOnUnitMain.SetRunWait(pos, pos2);
                    this.m_LockOnFlag = BattleMain.LOCKON.FLICK_END;
                    SoundManager.Instance.PlaySE(SoundManager.SE_01);
                }
                else if (false == GameTouch.FlickMode)
                {
                    // Without flick mode, GetTouch(1) alone opens SEACH.
                    if (GameTouch.GetTouch(1)) 
                    {
                        this.m_LockOnFlag = BattleMain.LOCKON.SEACH;
                        SoundManager.Instance.PlaySE(SoundManager.SE_01);
                    }
                }
                break;
            case BattleMain.LOCKON.SEACH:
                for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
                {
                    if (null == this.m_CharacterUnit[i]) 
                    {
                        continue;
                    }
                    UnityEngine.GameObject obj = this.m_CharacterUnit[i].TouchObject;
                    if (GameTouch.ObjectTouch(obj, 0))
                    {
                        // Unity's object test: true only for an enemy reference that is still
                        // alive.
                        if(this.m_LockOnEnemyUnitMain) 
                        {
                            this.m_LockOnEnemyUnitMain.LockOnDetachObject();
                        }

                        // Touching the unit that is already selected keeps the marker where it is
                        // and only restarts the touch.
                        if (this.m_LockOnUnitObj != obj) 
                        {
                            this.m_LockOnUnitMain.LockOnDetachObject();
                            this.m_LockOnUnitObj = obj;
                            this.m_LockOnUnitMain = this.m_CharacterUnit[i];
                            this.m_CharacterUnit[i].LockOnAttachObject(this.m_LockOnObj);
                        }

                        GameTouch.TouchStart();
                        this.m_LockOnFlag = BattleMain.LOCKON.PLAY;
                        flag = true;
                        break;
                    }
                }
                if (!flag) 
                {
                    for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++) 
                    {
                        if (null == this.m_Enemy[i]) 
                        {
                            continue;
                        }
                        UnityEngine.GameObject obj = this.m_Enemy[i].TouchObject;
                        if (GameTouch.ObjectTouch(obj, 1)) 
                        {
                            // The attack target handed to the unit is the enemy's MainData child
                            // object.
                            this.m_LockOnUnitMain.SetRunAttack(this.m_Enemy[i].transform.FindChild("MainData").gameObject);

                            if (this.m_LockOnEnemyUnitMain) 
                            {
                                this.m_LockOnEnemyUnitMain.LockOnDetachObject();
                            }
                            this.m_Enemy[i].LockOnEnemyAttachObject(this.m_LockOnEnemyObj);
                            this.m_LockOnEnemyUnitMain = this.m_Enemy[i];
                            flag = true;
                            break;
                        }
                    }
                }
                if (!flag)
                {
                    // A ground order needs a touch on an object tagged TouchStage through the main
                    // camera and a world point from GetTouchworldPos.
                    if (GameTouch.GetTouchTagSort(UnityEngine.Camera.main, "TouchStage", 1))
                    {
                        if (GameTouch.GetTouchworldPos(ref pos, 1, null))
                        {
                            if (this.m_LockOnEnemyUnitMain) 
                            {
                                this.m_LockOnEnemyUnitMain.LockOnDetachObject();
                            }
                            this.m_LockOnUnitMain.SetApointRun(pos);
                            this.LockOnTargetStart(pos);
                        }
                    }
                }
                break;
            case BattleMain.LOCKON.SET:
                // Entered through SetLockOn. Touching the selected unit restarts the touch,
                // touching the UI cancels, and any other touch opens SEACH.
                if (GameTouch.ObjectTouch(this.m_LockOnUnitObj, 0)) 
                {
                    GameTouch.TouchStart();
                    this.m_LockOnFlag = BattleMain.LOCKON.PLAY;
                }
                else if (GameTouch.GetTouchTagSort(this.m_BattleUI.UICamera, "UesrInterface", 0)) 
                {
                    GameTouch.TouchEnd();
                    this.m_LockOnFlag = BattleMain.LOCKON.WAIT;
                }
                else if (GameTouch.GetTouch(0)) 
                {
                    this.m_LockOnFlag = BattleMain.LOCKON.SEACH;
                }
                break;
            case BattleMain.LOCKON.ALL:
                // UI touches are ignored in ALL mode and do not break up the group.
                if (GameTouch.GetTouchTagSort(this.m_BattleUI.UICamera, "UesrInterface", 1)) 
                {
                    break;
                }
                for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
                {
                    if (null == this.m_CharacterUnit[i]) 
                    {
                        continue;
                    }

                    if (this.m_CharacterUnit[i].Unit.NowStatus.GetBadState(9)) 
                    {
                        continue;
                    }

                    UnityEngine.GameObject obj = this.m_CharacterUnit[i].TouchObject;
                    // Touching one living unit leaves ALL and selects only that unit; the markers
                    // on the other units are removed below.
                    if (GameTouch.ObjectTouch(obj, 1))
                    {
                        this.m_LockOnUnitObj = obj;
                        this.m_LockOnUnitMain = this.m_CharacterUnit[i];

                        GameTouch.TouchStart();
                        this.m_LockOnFlag = BattleMain.LOCKON.PLAY;
                        flag = true;
                        break;
                    }
                }
                if (flag)
                {
                    if (this.m_LockOnEnemyUnitMain) 
                    {
                        this.m_LockOnEnemyUnitMain.LockOnDetachObject();
                    }

                    for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
                    {
                        if (null == this.m_CharacterUnit[i]) 
                        {
                            continue;
                        }
                        this.m_CharacterUnit[i].LockOnDetachObject();
                    }
                    this.m_LockOnUnitMain.LockOnAttachObject(this.m_LockOnObj);
                }
                else 
                {
                    flag = false;
                    for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++) 
                    {
                        if (null == this.m_Enemy[i]) 
                        {
                            continue;
                        }
                        UnityEngine.GameObject obj = this.m_Enemy[i].TouchObject;
                        // An enemy touch sends every party unit to attack that enemy.
                        if (GameTouch.ObjectTouch(obj, 1)) 
                        {
                            for (int j = 0; j < BattleData.GetCharacterUnitJoinMax(); j++) 
                            {
                                if (null == this.m_CharacterUnit[j]) 
                                {
                                    continue;
                                }
                                this.m_CharacterUnit[j].SetRunAttack(this.m_Enemy[i].transform.FindChild("MainData").gameObject);
                            }

                            if (this.m_LockOnEnemyUnitMain) 
                            {
                                this.m_LockOnEnemyUnitMain.LockOnDetachObject();
                            }

                            this.m_Enemy[i].LockOnEnemyAttachObject(this.m_LockOnEnemyObj);
                            this.m_LockOnEnemyUnitMain = this.m_Enemy[i];
                            flag = true;
                            break;
                        }
                    }
                    if (!flag) 
                    {
                        if (GameTouch.GetTouchTagSort(UnityEngine.Camera.main, "TouchStage", 1))
                        {
                            if (GameTouch.GetTouchworldPos(ref pos, 1, null))
                            {
                                if (this.m_LockOnEnemyUnitMain) 
                                {
                                    this.m_LockOnEnemyUnitMain.LockOnDetachObject();
                                }
                                for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
                                {
                                    if (null == this.m_CharacterUnit[i]) 
                                    {
                                        continue;
                                    }
                                    this.m_CharacterUnit[i].SetApointRun(pos);
                                }
                                LockOnTargetStart(pos);
                            }
                        }
                    }
                }
                break;
            case BattleMain.LOCKON.FLICK_END:
                if (GameTouch.GetTouch(1)) 
                {
                    this.m_LockOnFlag = BattleMain.LOCKON.SEACH;
                }
                break;
        }

        // Hides the ground marker once no party unit still reports its APOINT_RUN_WAIT action as
        // unfinished.
        if (this.m_LockOnTargetObj.activeSelf)
        {
            flag = false;
            for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
            {
                if (null == this.m_CharacterUnit[i]) 
                {
                    continue;
                }
                if (!this.m_CharacterUnit[i].GetActionEnd(UnitMain.ACTION_KIND.APOINT_RUN_WAIT)) 
                {
                    flag = true;
                }
            }
            if (!flag) 
            {
                this.m_LockOnTargetObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// When BattleUI.PanelUpdate(i) returns true for a slot, plays that slot's SP_GAUGE_MAX line
    /// and SE_23 and sets the tutorial trigger to 1. Slots without a unit are passed to the UI too;
    /// SetWindowData skips them.
    /// </summary>
    private void PanelUpdate()
    {
        if (this.m_TutorialSpGaugeOFF)
        {
            return;
        }
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (this.m_BattleUI.PanelUpdate(i)) 
            {
                this.SetWindowData(i, BattleSpeech.TYPE.SP_GAUGE_MAX);
                SoundManager.Instance.PlaySE(SoundManager.SE_23);
                this.m_TutorialTrigger = 1;
            }
        }
    }
    
    /// <summary>
    /// Moves the main camera's parent rig to the height and depth of the chosen mode while keeping
    /// its x: SHORT (7.5, -23), MIDDLE (8.3, -26), LONG (11, -31.5). The text camera then copies
    /// the rig's position and rotation and the main camera's field of view.
    /// </summary>
    private void SetCameraPostion() 
    {
        if ((int)CAMERA_MODE.SHORT == Options.Battle.CameraView) 
        {
            UnityEngine.Camera.main.transform.parent.transform.localPosition = new UnityEngine.Vector3(UnityEngine.Camera.main.transform.parent.transform.localPosition.x, 7.5f, -23.0f);
        }
        else if ((int)CAMERA_MODE.MIDDLE == Options.Battle.CameraView) 
        {
            UnityEngine.Camera.main.transform.parent.transform.localPosition = new UnityEngine.Vector3(UnityEngine.Camera.main.transform.parent.transform.localPosition.x, 8.3f, -26.0f);
        }
        else if ((int)CAMERA_MODE.LONG == Options.Battle.CameraView) 
        {
            UnityEngine.Camera.main.transform.parent.transform.localPosition = new UnityEngine.Vector3(UnityEngine.Camera.main.transform.parent.transform.localPosition.x, 11.0f, -31.5f);
        }
        this.m_TextCamera.transform.localPosition = UnityEngine.Camera.main.transform.parent.transform.localPosition;
        this.m_TextCamera.transform.localRotation = UnityEngine.Camera.main.transform.parent.transform.localRotation;
        this.m_TextCamera.fieldOfView = UnityEngine.Camera.main.fieldOfView;
    }
    //敵が画面外にいるか
    public bool EnemyViewOutside() 
    {
        // True when no enemy lies strictly between viewport x 0 and 1. Hidden enemies count too,
        // and y and depth are not checked.
        for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++) 
        {
            if (null == this.m_Enemy[i]) 
            {
                continue;
            }
            UnityEngine.Vector3 view = UnityEngine.Camera.main.WorldToViewportPoint(this.m_Enemy[i].transform.position);
            if (0.0f < view.x && 1.0f > view.x) 
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same test, limited to enemies of attribute type 2.
    /// </summary>
    public bool EnemyMidBossViewOutside() 
    {
        for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++) 
        {
            if (null == this.m_Enemy[i]) 
            {
                continue;
            }
            if (this.m_Enemy[i].Unit.Attribute.Type != 2) 
            {
                continue;
            }

            UnityEngine.Vector3 view = UnityEngine.Camera.main.WorldToViewportPoint(this.m_Enemy[i].transform.position);
            if (0.0f < view.x && 1.0f > view.x) 
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the UnitMotion object of the first enemy in slot order, not the nearest one, that is
    /// not in bad state 9, not kind 9 and has a local x below x. Returns null if there is none.
    /// </summary>
    public UnityEngine.GameObject EnemySelfViewLeft(float x) 
    {
        for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++) 
        {
            if (null == this.m_Enemy[i]) 
            {
                continue;
            }
            if (this.m_Enemy[i].Unit.NowStatus.GetBadState(9)) 
            {
                continue;
            }
            if (x > this.m_Enemy[i].transform.localPosition.x && this.m_Enemy[i].Unit.Attribute.Kind != 9) 
            {
                return this.m_Enemy[i].GetComponentInChildren<UnitMotion>().gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// True when every party unit not in bad state 9 has a local x at or beyond x; a party with no
    /// such units also gives true.
    /// </summary>
    public bool GetCharacterUnitRight(float x) 
    {
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            if (this.m_CharacterUnit[i].Unit.NowStatus.GetBadState(9)) 
            {
                continue;
            }
            
            if (x > this.m_CharacterUnit[i].transform.localPosition.x) 
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// True when no enemy that is not in bad state 9 and not kind 9 has a local x above x.
    /// </summary>
    public bool GetEnemyLeft(float x)
    {
        for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++) 
        {
            if (null == this.m_Enemy[i])
            {
                continue;
            }
            if (this.m_Enemy[i].Unit.NowStatus.GetBadState(9))
            {
                continue;
            }
            if (x < this.m_Enemy[i].transform.localPosition.x && this.m_Enemy[i].Unit.Attribute.Kind != 9)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Recounts enemies on each call and shows hidden enemies as the camera nears them. Ordinary
    /// enemies appear once their viewport x drops below 1.5, half a screen past the right edge.
    /// Attribute type 3 appears below 3.0, but only in PLAY: the first one plays direction 4 and
    /// the PRI_BOSS_ENTER line, and each one switches the BGM for quest types 1 and 3.
    /// </summary>
    private void EnemyActiveUpdate() 
    {
        this.m_EnemyDisp = 0;

        this.m_EnemyCount = 0;
        for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++) 
        {
            if (null == this.m_Enemy[i]) 
            {
                continue;
            }
            if (this.m_Enemy[i].Unit.Attribute.Kind != 9) 
            {
                this.m_EnemyCount++;
            }
            if (!this.m_Enemy[i].gameObject.activeSelf) 
            {
                UnityEngine.Vector3 view = UnityEngine.Camera.main.WorldToViewportPoint(this.m_Enemy[i].transform.position);
                if (1.5f > view.x && this.m_Enemy[i].Unit.Attribute.Type != 3) 
                {
                    this.m_Enemy[i].gameObject.SetActive(true);
                }
                if (3.0f > view.x && this.m_Enemy[i].Unit.Attribute.Type == 3 && this.m_Sequence == BattleMain.SEQUENCE.PLAY) 
                {
                    this.m_Enemy[i].gameObject.SetActive(true);
                    if (!BattleData.GetBattleInfo().IsDangerDirection) 
                    {
                        // The direction callback shows the battle UI again after ActiveOff below
                        // has hidden it.
                        this.m_BattleCommon.QuestDirection(4,
                            () => {
                                this.m_BattleUI.gameObject.SetActive(true);
                            });
                        this.m_BattleUI.ActiveOff();
                        this.m_BattleUI.BattleWindow.SetPrincessWindowData(this.m_PrincessSpeech.GetWord(BattleSpeech.TYPE.PRI_BOSS_ENTER));
                        BattleData.GetBattleInfo().IsDangerDirection = true;
                    }
                    if (BattleData.GetBattleInfo().QuestType == 1) 
                    {
                        SoundManager.Instance.PlayBGM(SoundManager.BGM_13_RUMOR_BOSS, true);
                    }
                    else if (BattleData.GetBattleInfo().QuestType == 3) 
                    {
                        SoundManager.Instance.PlayBGM(SoundManager.BGM_07_EVENT_BOSS, true);
                    }
                }
            }
            else if(this.m_Enemy[i].Unit.Attribute.Kind != 9) 
            {
                this.m_EnemyDisp++;
            }
        }
    }

    /// <summary>
    /// True while more than 5 enemies are active. The SROLL_STOP line plays once per such stretch,
    /// because flag 3 is cleared as soon as 5 or fewer remain.
    /// </summary>
    public bool EnemyDispNumber()
    {
        if (5 < this.m_EnemyDisp) 
        {
            if (!this.m_PriWordFiag[3]) 
            {
                this.m_BattleUI.BattleWindow.SetPrincessWindowData(this.m_PrincessSpeech.GetWord(BattleSpeech.TYPE.SROLL_STOP));
                this.m_PriWordFiag[3] = true;
            }
            return true;
        }
        if (this.m_PriWordFiag[3])
        {
            this.m_PriWordFiag[3] = false;
        }
        return false;
    }

    //プリンセスの発言
    private void PrincessWordUpDate() 
    {
        // Averages the HP ratio over party units not in bad state 9 and plays one line per band:
        // below 0.25, below 0.5, below 0.75. Lower bands' flags are cleared on the way, so a line
        // repeats only after the average has left its band. For example, ratios 0.2, 0.6 and 0.4
        // average 0.4: HP50_ALL plays once and flag 2 is cleared.
        float total = 0.0f;
        int count = 0;
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i])
            {
                continue;
            }
            if (this.m_CharacterUnit[i].Unit.NowStatus.GetBadState(9))
            {
                continue;
            }
            float f = (float)this.m_CharacterUnit[i].Unit.NowStatus.HitPoint / (float)this.m_CharacterUnit[i].Unit.NowStatus.MaxHitPoint;
            total += f;
            count++;
        }
        total /= count;

        if (0.25f> total) 
        {
            if (!this.m_PriWordFiag[2]) 
            { 
                this.m_BattleUI.BattleWindow.SetPrincessWindowData(this.m_PrincessSpeech.GetWord(BattleSpeech.TYPE.HP25_ALL)); 
                this.m_PriWordFiag[2] = true;
            }
            return;
        }
        this.m_PriWordFiag[2] = false;

        if (0.5f > total) 
        {
            if (!this.m_PriWordFiag[1]) 
            {
                this.m_BattleUI.BattleWindow.SetPrincessWindowData(this.m_PrincessSpeech.GetWord(BattleSpeech.TYPE.HP50_ALL)); 
                this.m_PriWordFiag[1] = true;
            }
            return;
        }
        this.m_PriWordFiag[1] = false;

        if (0.75f > total) 
        {
            if (!this.m_PriWordFiag[0]) 
            {
                this.m_BattleUI.BattleWindow.SetPrincessWindowData(this.m_PrincessSpeech.GetWord(BattleSpeech.TYPE.HP75_ALL)); 
                this.m_PriWordFiag[0] = true;
            }
        }
        else 
        {
            this.m_PriWordFiag[0] = false;
        }
    }

    //一番HPが少ないキャラユニット取得
    public UnityEngine.GameObject GetCharacterUnitHitPoint(float hp, UnitMain unitmain) 
    {
        // Among party units other than unitmain and not in bad state 9, takes those whose HP ratio
        // is at or below hp and returns the one with the lowest absolute HitPoint, or null. For
        // example, with hp 0.5, a unit at 300/1000 (0.3) qualifies and one at 200/300 (0.67) does
        // not, so the first is returned.
        int hpWho = -1;
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            if (this.m_CharacterUnit[i].Unit.NowStatus.GetBadState(9)) 
            {
                continue;
            }
            if (unitmain.GetInstanceID() == this.m_CharacterUnit[i].GetInstanceID()) 
            {
                continue;
            }
            float f = (float)this.m_CharacterUnit[i].Unit.NowStatus.HitPoint / (float)this.m_CharacterUnit[i].Unit.NowStatus.MaxHitPoint;
            if (hp >= f) 
            {
                if (0 <= hpWho)
                {
                    if (this.m_CharacterUnit[hpWho].Unit.NowStatus.HitPoint > this.m_CharacterUnit[i].Unit.NowStatus.HitPoint)
                    {
                        hpWho = i;
                    }
                }
                else
                {
                    hpWho = i;

                }
            }
        }
        if (0 <= hpWho) 
        {
            return this.m_CharacterUnit[hpWho].gameObject;
        }
        return null;
    }

    //ある数値いかいの体力を持っているかを取得
    private bool GetPartyHpWho(float hp) 
    {
        // True if any party unit not in bad state 9 has an HP ratio at or below hp; 400/1000
        // against 0.5 gives true.
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            if (this.m_CharacterUnit[i].Unit.NowStatus.GetBadState(9)) 
            {
                continue;
            }
            float f = (float)this.m_CharacterUnit[i].Unit.NowStatus.HitPoint / (float)this.m_CharacterUnit[i].Unit.NowStatus.MaxHitPoint;
            if (hp >= f) 
            {
                return true;
            }
        }
        return false;
    }

    //負けフラグ
    private bool Failed() 
    {
        // True when every present party unit has ActionDownEnd set.
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            if (!this.m_CharacterUnit[i].ActionDownEnd) 
            {
                return false;
            }
        }
        return true; 
    }

    /// <summary>
    /// Polled after SetRevial. It becomes true once no party unit is in bad state 9.
    /// </summary>
    private bool ContinueWait() 
    {
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            if (this.m_CharacterUnit[i].Unit.NowStatus.GetBadState(9)) 
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Time is up when the remaining battle time is 0 or less; TimeUpdate clamps it at 0.
    /// </summary>
    private bool FailedTimeUp() 
    {
        if (0.0f < BattleData.GetBattleInfo().BattleTime) 
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Decides whether a leader skill may fire. ConditionalWho picks the units tested: 1 the
    /// leader, 2 enemies, 3 the party, and any other value passes. For each present unit, p1 is
    /// compared with p2 by ConditionalComp 1-6 (&lt;=, &gt;=, &lt;, &gt;, ==, !=), and the first
    /// unit that passes returns true. Unknown params or comparisons pass at once, and a range with
    /// no units fails.
    /// </summary>
    private bool LeaderSkillConditions(Skill sk, UnitMain leader)
    {
        UnitMain[] range = null;
        float p1 = 0.0f;
        float p2 = 0.0f;

        if (1 == sk.ConditionalWho)
        {
            range = new UnitMain[1];
            range[0] = leader;
        }
        else if (2 == sk.ConditionalWho)
        {
            range = this.m_Enemy;
        }
        else if (3 == sk.ConditionalWho)
        {
            range = this.m_CharacterUnit;
        }
        else
        {
            return true;
        }

        foreach (UnitMain unit in range)
        {
            if (null == unit)
            {
                continue;
            }
            switch (sk.ConditionalParam)
            {
                // HP against a percentage of max HP: a MaxHitPoint of 1000 and a ConditionalNumber
                // of 30 give a p2 of 300, so comparison 1 holds at 300 HP or less.
                case 3:
                    p1 = unit.Unit.NowStatus.HitPoint;
                    p2 = unit.Unit.NowStatus.MaxHitPoint * (sk.ConditionalNumber * 0.01f);
                    break;
                // Params 18-22 compare element levels 1-5 with the unit's max HP.
                case 18:
                    p1 = unit.Unit.NowStatus.GetElementLevel(1);
                    p2 = unit.Unit.NowStatus.MaxHitPoint;
                    break;
                case 19:
                    p1 = unit.Unit.NowStatus.GetElementLevel(2);
                    p2 = unit.Unit.NowStatus.MaxHitPoint;
                    break;
                case 20:
                    p1 = unit.Unit.NowStatus.GetElementLevel(3);
                    p2 = unit.Unit.NowStatus.MaxHitPoint;
                    break;
                case 21:
                    p1 = unit.Unit.NowStatus.GetElementLevel(4);
                    p2 = unit.Unit.NowStatus.MaxHitPoint;
                    break;
                case 22:
                    p1 = unit.Unit.NowStatus.GetElementLevel(5);
                    p2 = unit.Unit.NowStatus.MaxHitPoint;
                    break;
                default:
                    return true;
            }

            if (1 == sk.ConditionalComp)
            {
                if (p1 <= p2)
                {
                    return true;
                }
            }
            else if (2 == sk.ConditionalComp)
            {
                if (p1 >= p2)
                {
                    return true;
                }
            }
            else if (3 == sk.ConditionalComp)
            {
                if (p1 < p2)
                {
                    return true;
                }
            }
            else if (4 == sk.ConditionalComp)
            {
                if (p1 > p2)
                {
                    return true;
                }
            }
            else if (5 == sk.ConditionalComp)
            {
                if (p1 == p2)
                {
                    return true;
                }
            }
            else if (6 == sk.ConditionalComp)
            {
                if (p1 != p2)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Fires the party leader's skill once per battle. It waits out the start delay and any
    /// post-cut-in gap and takes the last slot flagged Leader. When LeaderSkillConditions passes,
    /// target 8 goes to the skill list, target 4 to every party unit and target 0 to the leader. It
    /// then marks the skill used, plays the leader's line and starts the cut-in, which switches to
    /// CUTIN and pauses.
    /// </summary>
    private bool StartSetLeaderSkill()
    {
        if (0.0f < this.m_StartLeaderSkillWaitTime)
        {
            this.m_StartLeaderSkillWaitTime -= this.DeltaTime();
            // When the delay expires, execution falls through and can fire in the same frame.
            if (0.0f > this.m_StartLeaderSkillWaitTime)
            {
                this.m_StartLeaderSkillWaitTime = 0.0f;
            }
            else
            {
                return false;
            }
        }
        if (0.0f < this.m_DoubleLeaderSkillWaitTime)
        {
            this.m_DoubleLeaderSkillWaitTime -= DeltaTime();
            // Unlike the start delay, the frame in which this gap expires still returns false.
            if (0.0f > this.m_DoubleLeaderSkillWaitTime)
            {
                this.m_DoubleLeaderSkillWaitTime = 0.0f;
            }
            return false;
        }

        Skill skill = null;
        UnitMain leaderUnit = null;
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++)
        {
            if (null == this.m_CharacterUnit[i])
            {
                continue;
            }
            if (!this.m_CharacterUnit[i].Unit.Leader)
            {
                continue;
            }

            skill = this.m_CharacterUnit[i].Unit.NowStatus.LeaderSkill;

            leaderUnit = this.m_CharacterUnit[i];

            // A leader skill already used ends this call with false, which lets Update try the
            // helper next.
            if (leaderUnit.Unit.NowStatus.LeaderSkillActivate)
            {
                return false;
            }
        }

        if (null == skill)
        {
            return false;
        }

        if (this.LeaderSkillConditions(skill, leaderUnit))
        {
            if (8 == skill.Target)
            {
                this.m_BattleSkillDataList.SetSkill(skill);
            }
            else if (4 == skill.Target)
            {
                for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++)
                {
                    if (null == this.m_CharacterUnit[i])
                    {
                        continue;
                    }
                    // ActionPattern 2 applies a status change; if max HP rose, HP is refilled to
                    // the new max, so 1000 raised to 1200 sets HP to 1200.
                    if (2 == skill.ActionPattern)
                    {
                        int pre = this.m_CharacterUnit[i].Unit.NowStatus.MaxHitPoint;
                        BattleMath.StatusChange(skill, this.m_CharacterUnit[i].Unit, false);
                        if (pre < this.m_CharacterUnit[i].Unit.NowStatus.MaxHitPoint)
                        {
                            this.m_CharacterUnit[i].Unit.NowStatus.HitPoint = this.m_CharacterUnit[i].Unit.NowStatus.MaxHitPoint;
                        }
                    }
                    else if (4 == skill.ActionPattern)
                    {
                        // ActionPattern 4 applies GoodStatus only when SupportPattern is above
                        // 100.
                        if(100 < skill.SupportPattern)
                            BattleMath.GoodStatus(skill, this.m_CharacterUnit[i].Unit);
                    }
                }
            }
            else if (0 == skill.Target)
            {
                if (2 == skill.ActionPattern)
                {
                    int pre = leaderUnit.Unit.NowStatus.MaxHitPoint;
                    BattleMath.StatusChange(skill, leaderUnit.Unit, false);
                    if (pre < leaderUnit.Unit.NowStatus.MaxHitPoint)
                    {
                        leaderUnit.Unit.NowStatus.HitPoint = leaderUnit.Unit.NowStatus.MaxHitPoint;
                    }
                }
                else if (4 == skill.ActionPattern)
                {

                    if (100 < skill.SupportPattern)
                        BattleMath.GoodStatus(skill, leaderUnit.Unit);
                }
            }
            leaderUnit.Unit.NowStatus.LeaderSkillActivate = true;
            this.SetWindowData(leaderUnit.Unit, BattleSpeech.TYPE.LEADER_SKILL);
            this.CutInStart(leaderUnit.CutInTextrue,skill.Name);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same flow for the slot flagged both Helper and Friend, using the helper cut-in. It does not
    /// count the delays down itself; StartSetLeaderSkill, which Update calls first each frame, does
    /// that. Its target 0 branch handles ActionPattern 2 only.
    /// </summary>
    private bool StartSetHelperLeaderSkill()
    {
        if (0.0f < this.m_StartLeaderSkillWaitTime)
        {
            return false;
        }

        if (0.0f < this.m_DoubleLeaderSkillWaitTime)
        {
            return false;
        }

        Skill skill = null;
        UnitMain leaderUnit = null;
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++)
        {
            if (null == this.m_CharacterUnit[i])
            {
                continue;
            }
            if (!this.m_CharacterUnit[i].Unit.Helper)
            {
                continue;
            }
            if (!this.m_CharacterUnit[i].Unit.Friend) 
            {
                continue;
            }

            skill = this.m_CharacterUnit[i].Unit.NowStatus.LeaderSkill;

            leaderUnit = this.m_CharacterUnit[i];

            if (leaderUnit.Unit.NowStatus.LeaderSkillActivate)
            {
                return false;
            }
        }

        if (null == skill)
        {
            return false;
        }

        if (this.LeaderSkillConditions(skill, leaderUnit))
        {
            if (8 == skill.Target)
            {
                this.m_BattleSkillDataList.SetSkill(skill);
            }
            else if (4 == skill.Target)
            {
                for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++)
                {
                    if (null == this.m_CharacterUnit[i])
                    {
                        continue;
                    }
                    if (2 == skill.ActionPattern)
                    {
                        int pre = this.m_CharacterUnit[i].Unit.NowStatus.MaxHitPoint;
                        BattleMath.StatusChange(skill, this.m_CharacterUnit[i].Unit, false);
                        if (pre < this.m_CharacterUnit[i].Unit.NowStatus.MaxHitPoint)
                        {
                            this.m_CharacterUnit[i].Unit.NowStatus.HitPoint = this.m_CharacterUnit[i].Unit.NowStatus.MaxHitPoint;
                        }
                    }
                    else if (4 == skill.ActionPattern)
                    {
                        if (100 < skill.SupportPattern)
                            BattleMath.GoodStatus(skill, this.m_CharacterUnit[i].Unit);
                    }
                }
            }
            else if (0 == skill.Target)
            {
                if (2 == skill.ActionPattern)
                {
                    int pre = leaderUnit.Unit.NowStatus.MaxHitPoint;
                    BattleMath.StatusChange(skill, leaderUnit.Unit, false);
                    if (pre < leaderUnit.Unit.NowStatus.MaxHitPoint)
                    {
                        leaderUnit.Unit.NowStatus.HitPoint = leaderUnit.Unit.NowStatus.MaxHitPoint;
                    }
                }
            }
            leaderUnit.Unit.NowStatus.LeaderSkillActivate = true;
            this.SetWindowData(leaderUnit.Unit, BattleSpeech.TYPE.LEADER_SKILL);
            this.CutInHelperStart(leaderUnit.CutInTextrue, skill.Name);
            return true;
        }

        return false;
    }    

    /// <summary>
    /// Item effects go to every occupied party slot, including units in bad state 9.
    /// </summary>
    public void ItemHeal() 
    {
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            this.m_CharacterUnit[i].CompelHeal();
        }
    }

    public void ItemMedical() 
    {
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            this.m_CharacterUnit[i].CompelMedical();
        }
    }

    public void ItemSpGauge() 
    { 
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            // Adds 50 to each party unit's SP gauge through BattleMath.
            BattleMath.SpecialSkillGaugeAdd(this.m_CharacterUnit[i].Unit, 50.0f);
        }
    }

    public void ItemBlessGauge() 
    {
        // Not clamped here. BlessGaugeUpdate caps the gauge at 100 on its next charge step, but if
        // the gauge is already full no charge step runs and the extra stays until BlessStart
        // empties it.
        BattleData.GetBattleInfo().BlessGauge += 20.0f;
    }

    private void SetRevial() 
    {
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            this.m_CharacterUnit[i].SetRevial();
        }
    }

    //ボス必殺技発言
    private void SetWordBossSkill() 
    {
        // Asks every slot; SetWindowData drops enemies and units in bad state 9.
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            this.SetWindowData(this.m_CharacterUnit[i].Unit, BattleSpeech.TYPE.BOSS_SP_SKILL);
        }
    }

    //データセーブ
    private void DataSave() {
        // Builds an autosave from the live state: party units 0-2 with their world positions, the
        // helper in slot 3, every enemy slot, and the stage data updated with those positions and
        // the current camera x, then writes it through m_BattleSave. Empty slots stay as default
        // entries in the arrays.
        UnityEngine.Vector3[] characterpostion = new UnityEngine.Vector3[3];
        Unit[] characterUnit = new Unit[3];
        for (int i = 0; i < 3; i++) {
            if (null == this.m_CharacterUnit[i]) {
                continue;
            }
            characterpostion[i] = this.m_CharacterUnit[i].transform.position;
            characterUnit[i] = this.m_CharacterUnit[i].Unit;
        }

        UnityEngine.Vector3[] enemypostion = new UnityEngine.Vector3[BattleData.GetStageData().GetEnemyMax()];
        Unit[] enemyUnit = new Unit[BattleData.GetStageData().GetEnemyMax()];
        for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++) {
            if (null == this.m_Enemy[i]) {
                continue;
            }
            enemypostion[i] = this.m_Enemy[i].transform.position;
            enemyUnit[i] = this.m_Enemy[i].Unit;
        }

        Stage s = BattleData.GetStageData();
        s.SetUnitPostion(characterpostion, this.m_CharacterUnit[3].transform.position, enemypostion);
        s.SetCameraPos(this.m_Stage.GetCameraPos());

        BattleSaveData saveData = new BattleSaveData(BattleData.GetBattleInfo(), characterUnit, 
                                                     this.m_CharacterUnit[3].Unit, enemyUnit, s);

        this.m_BattleSave.DataSave(saveData);
    }

    /// <summary>
    /// Finds a unit by Unit.ID, party first and then enemies, and returns its UnitMotion child
    /// object, or null if nothing matches.
    /// </summary>
    public UnityEngine.GameObject GetSeachObject(int id) 
    {
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            if (this.m_CharacterUnit[i].Unit.ID == id) 
            {
                return this.m_CharacterUnit[i].GetComponentInChildren<UnitMotion>().gameObject;
            }
        }
        for (int i = 0; i < BattleData.GetStageData().GetEnemyMax(); i++) 
        {
            if (null == this.m_Enemy[i]) 
            {
                continue;
            }
            if (this.m_Enemy[i].Unit.ID == id) 
            {
                return this.m_Enemy[i].GetComponentInChildren<UnitMotion>().gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Automatic special skills under the battle's order setting. For HEAL and ALL it first notes
    /// whether any living unit is at 50% HP or less, and whether any unit has both bad state 9 and
    /// GetHitBadStatus(). Each unit's AISpSkillTime cooldown is counted down first. Once it is 0
    /// and the unit holds SP stock, the order decides which action patterns fire.
    /// </summary>
    public void OrderUpdate() 
    {
        if (BattleInfo.ORDER_TYPE.NON == BattleData.GetBattleInfo().Order) 
        {
            return;
        }

        bool partyHpFlag = false;
        bool badStatus = false;

        if (BattleInfo.ORDER_TYPE.HEAL == BattleData.GetBattleInfo().Order ||
            BattleInfo.ORDER_TYPE.ALL == BattleData.GetBattleInfo().Order) 
        {

            if (this.GetPartyHpWho(0.5f)) //50%
            {
                partyHpFlag = true;
            }
            //状態異常チェック
            for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
            {
                if (null == this.m_CharacterUnit[i]) 
                {
                    continue;
                }
                if (this.m_CharacterUnit[i].Unit.NowStatus.GetBadState(9) &&
                    this.m_CharacterUnit[i].Unit.NowStatus.GetHitBadStatus()) 
                {
                    badStatus = true;
                    break;
                }
            }
            
        }
        
        for (int i = 0; i < BattleData.GetCharacterUnitJoinMax(); i++) 
        {
            if (null == this.m_CharacterUnit[i]) 
            {
                continue;
            }
            if (0.0f < this.m_CharacterUnit[i].AISpSkillTime) 
            {
                this.m_CharacterUnit[i].AISpSkillTime -= this.DeltaTime();

                if (0.0f > this.m_CharacterUnit[i].AISpSkillTime) 
                {
                    this.m_CharacterUnit[i].AISpSkillTime = 0.0f;
                }
            }
            else 
            {
                if (0 == this.m_CharacterUnit[i].Unit.NowStatus.SpStock) 
                {
                    continue;
                }

                // ALL fires patterns 0, 5 and 3 only with an ApointObject target, 4 and 2 at once,
                // 7 when a bad status was found and 6 when party HP is low. ATTACK fires only
                // pattern 0, SUPPORT fires 5, 3, 4 and 2, and HEAL fires 7 and 6.
                switch (BattleData.GetBattleInfo().Order) 
                {
                    case BattleInfo.ORDER_TYPE.ALL:
                        if (0 == this.m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern) 
                        {
                            if (null != this.m_CharacterUnit[i].ApointObject) 
                            {
                                this.m_CharacterUnit[i].SetSpecialSkill(0);
                            }
                        }
                        else if (5 == this.m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern) 
                        {
                            if (null != this.m_CharacterUnit[i].ApointObject) 
                            {
                                this.m_CharacterUnit[i].SetSpecialSkill(5);
                            }
                        }
                        else if (3 == this.m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern) 
                        {
                            if (null != this.m_CharacterUnit[i].ApointObject) 
                            {
                                this.m_CharacterUnit[i].SetSpecialSkill(3);
                            }
                        }
                        else if (4 == this.m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern) 
                        {
                            this.m_CharacterUnit[i].SetSpecialSkill(4);
                        }
                        else if (2 == this.m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern) 
                        {
                            this.m_CharacterUnit[i].SetSpecialSkill(2);
                        }
                        else if (7 == this.m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern) 
                        {
                            if (badStatus) 
                            {
                                this.m_CharacterUnit[i].SetSpecialSkill(7);
                            }
                        }
                        else if (6 == this.m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern)
                        {
                            if (partyHpFlag) 
                            {
                                this.m_CharacterUnit[i].SetSpecialSkill(6);
                            }
                        }
                        break;
                    case BattleInfo.ORDER_TYPE.ATTACK:
                        if (BattleInfo.ORDER_TYPE.ATTACK == BattleData.GetBattleInfo().Order) 
                        {
                            if (0 == this.m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern) 
                            {
                                if (null != this.m_CharacterUnit[i].ApointObject) 
                                {
                                    this.m_CharacterUnit[i].SetSpecialSkill(0);
                                }
                            }
                        }
                        break;
                    case BattleInfo.ORDER_TYPE.SUPPORT:
                        if (5 == this.m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern) 
                        {
                            if (null != this.m_CharacterUnit[i].ApointObject) 
                            {
                                this.m_CharacterUnit[i].SetSpecialSkill(5);
                            }
                        }
                        else if (3 == this.m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern) 
                        {
                            if (null != this.m_CharacterUnit[i].ApointObject)
                            {
                                this.m_CharacterUnit[i].SetSpecialSkill(3);
                            }
                        }
                        else if (4 == this.m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern) 
                        {
                            this.m_CharacterUnit[i].SetSpecialSkill(4);
                        }
                        else if (2 == this.m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern) 
                        {
                            this.m_CharacterUnit[i].SetSpecialSkill(2);
                        }
                        break;
                    case BattleInfo.ORDER_TYPE.HEAL:
                        if (7 == this.m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern) 
                        {
                            if (badStatus) 
                            {
                                this.m_CharacterUnit[i].SetSpecialSkill(7);
                            }
                        }
                        else if (6 == this.m_CharacterUnit[i].Unit.NowStatus.SpecialSkill.ActionPattern) 
                        {
                            if (partyHpFlag) 
                            {
                                this.m_CharacterUnit[i].SetSpecialSkill(6);
                            }
                        }
                        break;
                }
            }
        }
    }

    public void ScrollStop() 
    {
        m_Stage.SetScrollStop();
    }

    public void ScrollStopOff()
    {
        m_Stage.SetScrollStopOFF();
    }

    /// <summary>
    /// When the app goes to the background mid-battle, opens the pause window through BattlePause.
    /// It does nothing while the battle UI is hidden or already paused, or during an unfinished
    /// tutorial while the speed panel is hidden.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (false == pauseStatus)
        {
            return;
        }
        if (null == this.m_BattleUI)
        {
            return;
        }
        if (!this.m_BattleUI.gameObject.activeSelf)
        {
            return;
        }
        if (!this.m_BattleUI.BattleSpeedPanel.activeSelf &&
            !TutorialProgress.IsFinished)
        {
            return;
        }

        if (this.m_Pause)
        {
            return;
        }

        this.BattlePause();
    }
}
