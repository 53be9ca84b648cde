/*
 * Holds one unit's battle state: current stats, six element levels, timed good and bad condition
 * flags, a 30-slot table of temporary stat changes, and the skills and facing it fights with.
 * DataInit returns everything to zero or null, and Unit.SetParam then fills in the real values.
 * SetStatusChangeAdd applies a change to its stat at once and records the supporter number, change
 * number, time and value in the first free slot. ResetStatusChange later subtracts that stored
 * value and frees the slot. ResetBadStatus, ResetStatus and GetHitBadStatus sweep the flag arrays
 * and the slots, sparing bad-state index 9 and any entry whose time is negative.
 */
using System;

[System.Serializable]
public class Status
{
    /// <summary>
    /// Facing of the unit; DataInit puts it back to LEFT.
    /// </summary>
    public enum LOOK
    {
        LEFT,
        RIGHT,
    }

    /// <summary>
    /// PLAYER and CHARACTER are aliases of CHARACTER_UNIT, so all three share the value 0 and
    /// compare equal; ENEMY is 1 and GIMMICK 2. Unit.SetParam casts a plain int to this enum
    /// without checking it.
    /// </summary>
    public enum TYPE
    {
        CHARACTER_UNIT,
        ENEMY,
        GIMMICK,
        PLAYER = CHARACTER_UNIT,
        CHARACTER = CHARACTER_UNIT,
    }

    // Indices of m_BadState / m_GoodState, as DefineList.BAD_STATE_LIST and GOOD_STATE_LIST.
    public enum BADDTATUS { POIZON = 1, STUN, PARALYSIS, SLEEP, STOP, FREEZ, INVERSION, FRICT_LOW, DOWN, ANGER, SLOW }
    /// <summary>
    /// Both condition enums start at 1, so index 0 of each flag array has no name here; WING is 9,
    /// so entries 10 to 13 of the 14-long good arrays are not named either.
    /// </summary>
    public enum GOODDTATUS { REGEN = 1, RIES, SP_GAIN, STRONGBODY, SP_HOLY, HAPPINESS, REVENGEBLADE, ABSORPTION, WING }
    /// <summary>
    /// STEALTH has the value 9, the same as BADDTATUS.DOWN, which is the bad-state index that the
    /// reset and check loops below skip.
    /// </summary>
    public enum UNIT_STATUS_FLAG { STEALTH = BADDTATUS.DOWN }

    /// <summary>
    /// Length of each of the four parallel status-change arrays; SetStatusChangeAdd returns false
    /// once all of these slots are taken.
    /// </summary>
    public const int     STATUS_CHNAGE_MAX =   30;

    private int   m_MaxHitPoint;        // 最大ヒットポイント.
    private int   m_HitPoint;           // ヒットポイント.
    private int   m_Attack;             // 攻撃力.
    private int   m_Defense;            // 防御力.
    /// <summary>
    /// Unit.SetParam stores twice the parameter move speed here.
    /// </summary>
    private float m_MoveSpeed;          // 移動力.
    private float m_ActionSpeed;        // 行動力.
    /// <summary>
    /// Unit.SetParam does not set this gauge, so it starts each battle at the 0 that DataInit
    /// leaves.
    /// </summary>
    private float m_SpGauge;            // スペシャルゲージ.
    private int   m_SpStock;            // スペシャル残り回数.
    private float m_SpGaugecharge;      // スペシャルゲージチャージ.
    private float m_Resistance;         // 状態異常耐性.
    private float m_DamageCut;          // ダメージ軽減.
    private float m_SpDamage;           // スペシャルアビリティダメージ増減.
    private float m_Critical;           // クリティカル
    private float m_CriticalDamage;     // クリティカルダメージ増減.
    private float m_UnitSize;           // ユニット大きさ.
    private float m_ColliderRadius;     // ユニット作成半径.
    private float m_ColliderHeight;     // ユニット作成高さ.
    /// <summary>
    /// Indexed by element number 0 to 5; an index outside that range throws, and the element cases
    /// of SetStatusChangeAdd only touch 1 to 5.
    /// </summary>
    private int[] m_ElementLevel = new int[ 6 ];    // 属性レベル.
    /// <summary>
    /// Index with the int value of GOODDTATUS or BADDTATUS; each flag array has a time array of the
    /// same length.
    /// </summary>
    private bool [] m_GoodState = new bool[ 14 ];           // 良い状態.
    private bool [] m_BadState = new bool[ 12 ];           // 悪い状態.
    /// <summary>
    /// A negative time marks an entry that ResetBadStatus and ResetStatus leave untouched.
    /// </summary>
    private float[] m_GoodStateTime = new float[ 14 ];          // 良い状態時間.
    private float[] m_BadStateTime = new float[ 12 ];          // 悪い状態時間.
    /// <summary>
    /// Slot i is made of entry i of these four arrays; it counts as taken while m_StatusChange[i]
    /// is above 0. GetStatusChangeNumber looks a slot up by its supporter number together with its
    /// change number.
    /// </summary>
    private int[  ] m_StatusSupprtNo = new int  [ STATUS_CHNAGE_MAX ];      // ステータス変化のサポートスキル番号.
    private int[  ] m_StatusChange = new int  [ STATUS_CHNAGE_MAX ];      // ステータス変化番号.
    /// <summary>
    /// A negative slot time keeps ResetStatusChange from reverting that slot.
    /// </summary>
    private float[] m_StatusChangeTime = new float[ STATUS_CHNAGE_MAX ];      // ステータス変化時間.
    /// <summary>
    /// Stored with its sign; a negative value is what ResetBadStatus and GetHitBadStatus treat as a
    /// harmful change.
    /// </summary>
    private float[] m_StatusChangeValue = new float[ STATUS_CHNAGE_MAX ];     // ステータス変化値.
    private int   m_RegenHp;            // リジェネレーション回復.
    private int   m_HolyHp;             // ホーリー回復.
    private int   m_HappinessHp;        // ハピネス回復.
    private int   m_PosionHp;           // 毒ダメージ.
    private float m_RevengeDamage;      // 復讐ダメージ.
    private float m_RiesHp;             // 吸収した%ダメージ + HP回復.
    private float m_GainSp;             // ゲインスペシャル.
    private int   m_RevengeTatalHp;     // 合計被ダメージ.
    private bool  m_Gard;               // ガード.
    private int   m_HateTegetObjectID;  // ヘイトのターゲットオブジェクトID.

    private TYPE  m_Type;               // キャラクターかエネミーかギミックか.
    private Skill m_AttackSkill;        // 攻撃スキル.
    private Skill m_ComboSkill;         // コンボスキル.
    private Skill m_RunAttackSkill;     // ランアタックスキル.
    private Skill m_GardSkill;          // ガードスキル.
    private Skill m_HealSkill;          // ヒールスキル.
    private Skill m_SpecialSkill;       // スペシャルスキル.
    private Skill m_LeaderSkill;        // リーダースキル.
    private Skill m_WeaponSkill;        // 武器スキル
    /// <summary>
    /// Set by callers during battle; DataInit clears it to null.
    /// </summary>
    private Skill m_NowSkill;           // 現在の行動スキル.
    private bool  m_LeaderSkillActivate;// リーダースキル発動.
    private LOOK  m_Look;               // 見る方向.

    //! データ初期化.
    public void DataInit()
    {
        // The arrays are cleared in place, not replaced, so any reference handed out through
        // StatusChange, GoodState or BadState stays valid. Any field that SetParam does not write
        // afterwards keeps the value set here.
        m_MaxHitPoint       = 0;
        m_HitPoint          = 0;
        m_Attack            = 0;
        m_Defense           = 0;
        m_MoveSpeed         = 0.0f; 
        m_ActionSpeed       = 0.0f;
        m_SpGauge           = 0.0f;
        m_SpStock           =   0;
        m_SpGaugecharge     = 0.0f;
        m_Resistance        = 0.0f;
        m_DamageCut         = 0.0f;
        m_SpDamage          = 0.0f;
        m_Critical          = 0.0f;
        m_CriticalDamage    = 0.0f;
        m_UnitSize          = 0.0f;
        m_ColliderRadius    = 0.0f;
        m_ColliderHeight    = 0.0f;
        // These loop bounds are written out and must match the array lengths in the field
        // declarations; if a length changes, change both.
        for( int i = 0; i < 6; i++ )
        {
            m_ElementLevel[i] = 0;
        }
        for( int i = 0; i < 12; i++ )
        {
            m_BadStateTime[i] = 0.0f;
            m_BadState    [i] = false;
        }
        for( int i = 0; i < 14; i++ )
        {
            m_GoodState    [i] = false;
            m_GoodStateTime[i] = 0.0f;
        }
        for( int i = 0; i < STATUS_CHNAGE_MAX; i++ )
        {
            m_StatusSupprtNo  [i] = 0;
            // A change number of 0 is what marks the slot free for SetStatusChangeAdd.
            m_StatusChange    [i] =   0;
            m_StatusChangeTime[i] = 0.0f;
            m_StatusChangeValue[i] = 0.0f;
        }
        m_RegenHp           = 0;
        m_HolyHp            = 0;
        m_HappinessHp       = 0;
        m_PosionHp          = 0;
        m_RevengeDamage     = 0;
        m_RiesHp            = 0;
        m_GainSp            = 0;
        m_RevengeTatalHp    = 0;
        m_Gard              = false;
        m_HateTegetObjectID = 0;
        // Type goes back to 0, which is also PLAYER and CHARACTER.
        m_Type              = TYPE.CHARACTER_UNIT;
        m_AttackSkill       = null;
        m_ComboSkill        = null;
        m_RunAttackSkill    = null;
        m_GardSkill         = null;
        m_HealSkill         = null;
        m_SpecialSkill      = null;
        m_LeaderSkill       = null;
        m_WeaponSkill       = null;
        m_NowSkill          = null;
        m_LeaderSkillActivate = false;
        m_Look = LOOK.LEFT;
    }

    //! 最大ヒットポイント設定.
    public int MaxHitPoint { get { return m_MaxHitPoint; } set { m_MaxHitPoint = value; } }

    //! ヒットポイント設定.
    public int HitPoint { get { return m_HitPoint; } set { m_HitPoint = value; } }

    //! 攻撃力設定.
    public int Attack { get { return m_Attack; } set { m_Attack = value; } }

    //! 防御力設定.
    public int Defense { get { return m_Defense; } set { m_Defense = value; } }

    //! 行動力設定.
    public float ActionSpeed { get { return m_ActionSpeed; } set { m_ActionSpeed = value; } }

    //! 移動力設定.
    public float MoveSpeed { get { return m_MoveSpeed; } set { m_MoveSpeed = value; } }

    //! スペシャルゲージ設定.
    public float SpGauge { get { return m_SpGauge; } set { m_SpGauge = value; } }

    //! スペシャル残り回数設定.
    public int SpStock { get { return m_SpStock; } set { m_SpStock = value; } }

    //! スペシャルゲージチャージ設定.
    public float SpGaugecharge { get { return m_SpGaugecharge; } set { m_SpGaugecharge = value; } }

    //! 状態異常耐性.
    public float Resistance { get { return m_Resistance; } set { m_Resistance = value; } }

    //! ダメージ軽減.
    public float DamageCut { get { return m_DamageCut; } set { m_DamageCut = value; } }

    //! クリティカル.
    public float Critical { get { return m_Critical; } set { m_Critical = value; } }

    //! クリティカルダメージ.
    public float CriticalDamage { get { return m_CriticalDamage; } set { m_CriticalDamage = value; } }

    //! ユニット大きさ.
    public float UnitSize { get { return m_UnitSize; } set { m_UnitSize = value; } }

    //! ユニット作成半径設定.
    public float ColliderRadius { get { return m_ColliderRadius; } set { m_ColliderRadius = value; } }

    //! ユニット作成高さ設定.
    public float ColliderHeight { get { return m_ColliderHeight; } set { m_ColliderHeight = value; } }

    //! スペシャルアビリティダメージ.
    public float SpDamage { get { return m_SpDamage; } set { m_SpDamage = value; } }

    //! リジェネレーション回復設定.
    public int RegenHp { get { return m_RegenHp; } set { m_RegenHp = value; } }

    //! ホーリー回復設定.
    public int HolyHp { get { return m_HolyHp; } set { m_HolyHp = value; } }

    //! ハピネス回復設定.
    public int HappinessHp { get { return m_HappinessHp; } set { m_HappinessHp = value; } }

    //! 毒ダメージ設定.
    public int PosionHp { get { return m_PosionHp; } set { m_PosionHp = value; } }

    //! 復讐ダメージ.
    public float RevengeDamage { get { return m_RevengeDamage; } set { m_RevengeDamage = value; } }

    //! 吸収した%ダメージ + HP回復.
    public float RiesHp { get { return m_RiesHp; } set { m_RiesHp = value; } }

    //! 吸収した%スペシャル増加.
    public float GainSp { get { return m_GainSp; } set { m_GainSp = value; } }

    //! 合計被ダメージ.
    public int RevengeTatalHp { get { return m_RevengeTatalHp; } set { m_RevengeTatalHp = value; } }
    
    //! ガード.
    public bool Gard { get { return m_Gard; } set { m_Gard = value; } }

    //! ヘイトのターゲットオブジェクトID.
    public int HateTegetObjectID { get { return m_HateTegetObjectID; } set { m_HateTegetObjectID = value; } }

    //! キャラクターかエネミーかギミックか.
    public TYPE Type { get { return m_Type; } set { m_Type = value; } }

    //! 属性レベル取得.
    public int GetElementLevel(int no) { return m_ElementLevel[no]; }

    //! 属性レベル加算.
    public void AddElementLevel(int no, int add)
    {
        // Adds rather than sets, so several sources stack on one element, and a negative add takes
        // a level away; no is not range-checked.
        m_ElementLevel[no] += add;
    }

    // ステータス変化取得(どの状態変化を割り振ったか).
    // 引数  : st サポート状態がどれか, no 状態.
    // 返り値: 枠番号, 無ければ-1.
    public int GetStatusChangeNumber(int st, int no)
    {
        // Scans the slots in order and returns the first one holding both this change number and
        // this supporter number; for example, if slot 4 holds st 2 and no 1, the call (2, 1)
        // returns 4. Free slots hold 0 and 0, so the call (0, 0) returns the first free slot.
        int num = -1;
        for( int i = 0; i < STATUS_CHNAGE_MAX; i++ )
        {
            if( no != m_StatusChange[i] )
            {   // 状態違い.
                continue;
            }
            if( st != m_StatusSupprtNo[i] )
            {   // サポートスキル違い.
                continue;
            }
            // Only the first match counts; a later slot with the same pair is never returned.
            num = i;    // 変化状態がどのサポートスキルから来たか.
            break;
        }

        return num;
    }

    // ステータス変化 増減.
    // 引数  : st サポート状態がどれか, no 状態, time 時間, val 増減値.
    // 返り値: 増減できたか.
    public bool SetStatusChangeAdd(int st, int no, float time, float val)
    {
        // Takes the first slot whose change number is not above 0. No existing slot with the same
        // st and no is looked for, so repeating a call stacks a second change in a new slot.
        for( int i = 0; i < STATUS_CHNAGE_MAX; i++ )
        {
            if( 0 < m_StatusChange[i] )
            {   // 使用中の枠.
                continue;
            }

            // 増減させる.
            switch( no )
            {
            // The value is added to the stat at once. Int stats get (int)val, cut toward zero:
            // Attack 100 with val -20.7 becomes 80. ResetStatusChange uses the same cast, so the
            // two calls cancel exactly.
            case 3:                                 //!< 状態異常 最大HP減少.
                MaxHitPoint += ( int )val;
                break;
            case 1:                                 //!< 状態異常 攻撃力減少.
                Attack      += ( int )val;
                break;
            case 2:                                 //!< 状態異常 防御力減少.
                Defense     += ( int )val;
                break;
            case 5:                                 //!< 状態異常 移動速度減少.
                MoveSpeed   += val;
                break;
            case 6:                                 //!< 状態異常 行動速度減少.
                ActionSpeed += val;
                break;
            case 17:                                //!< 状態異常 ダメージ低下.
                DamageCut   += val;
                break;
            case 24:                                //!< 状態異常 状態異常耐性減少.
                Resistance  += val;
                break;
            case 25:                                //!< 状態異常 サイズ減少.
                UnitSize    += val;
                break;
            case 13:                                //!< 状態異常 スペシャルゲイン.
                SpGaugecharge   +=  val;
                break;
            case 15:                                //!< 状態異常 スペシャルダメージ.
                SpDamage        +=  val;
                break;
            // Change number 10 alters no stat but still takes a slot.
            case 10:
                break;
            case 11:                                //!< 状態異常 クリティカル率低下.
                Critical        +=  val;
                break;
            case 12:                                //!< 状態異常 クリティカルダメージ低下.
                CriticalDamage  +=  val;
                break;
            // Number 28 adds to Attack just as number 1 does; each has its own slot and is undone
            // on its own.
            case 28:                                //!< ステータス変化 サポートスキル デバフアタック.
                Attack += (int)val;
                break;
            case 27:                                //!< ステータス変化 サポートスキル 復讐攻撃.
                RevengeDamage += val;
                break;
            case 29:                                //!< ステータス変化 サポートスキル ポイズン攻撃.
                PosionHp += (int)val;
                break;
            case 30:                                //!< ステータス変化 サポートスキル リジェネレーション攻撃.
                RegenHp += (int)val;
                break;
            case 31:                                //!< ステータス変化 サポートスキル ホーリー攻撃.
                HolyHp += (int)val;
                break;
            case 32:                                //!< ステータス変化 サポートスキル ハピネス攻撃.
                HappinessHp += (int)val;
                break;
            case 33:                                //!< ステータス変化 サポートスキル 吸収.
                RiesHp += val;
                break;
            case 34:                                //!< ステータス変化 サポートスキル ゲインスペシャル.
                GainSp += val;
                break;
            // Change numbers 18 to 22 map to element indices 1 to 5 in order.
            case 18:                                //!< ステータス変化 属性.
                AddElementLevel(1, (int)val );
                break;
            case 19:                                //!< ステータス変化 属性.
                AddElementLevel(2, (int)val );
                break;
            case 20:                                //!< ステータス変化 属性.
                AddElementLevel(3, (int)val);
                break;
            case 21:                                //!< ステータス変化 属性.
                AddElementLevel(4, (int)val);
                break;
            case 22:                                //!< ステータス変化 属性.
                AddElementLevel(5, (int)val);
                break;
            // An unknown number changes no stat but is still recorded. A number of 0 or below is
            // recorded too, yet that slot still counts as free to the next call.
            default:
                break;
            }

            // The slot is written after the stat has been changed, so the stored val is exactly
            // what ResetStatusChange will subtract.
            m_StatusSupprtNo  [i] = st;         // 状態変化のサポートNoは使われる状態変化の枠番号.
            m_StatusChange    [i] = no;         // 状態変化がどの状態異常に使われているかの番号.
            m_StatusChangeTime[i] = time;       // 状態変化時間.
            m_StatusChangeValue[i] = val;       // 状態変化値.
            return true;    // 正常に増減できた.
        }

        // All 30 slots are taken, so no stat has been touched.
        return false;   // 増減枠が無かった.
    }

    public void ResetStatusChange(int no)
    {
        // no here is a slot index, not a change number. A slot with a negative time keeps both its
        // stat effect and its record.
        if( 0.0f > m_StatusChangeTime[no] )
        {
            return;
        }

        // Mirrors SetStatusChangeAdd case by case and subtracts the stored value: Attack 80 with a
        // stored -20 goes back to 100. Changes made to the stat from other places in the meantime
        // stay.
        switch( m_StatusChange[no] )
        {
        case 3:                                 //!< 状態異常 最大HP減少.
            MaxHitPoint -= ( int )m_StatusChangeValue[no];
            break;
        case 1:                                 //!< 状態異常 攻撃力減少.
            Attack -= ( int )m_StatusChangeValue[no];
            break;
        case 2:                                 //!< 状態異常 防御力減少.
            Defense     -= ( int )m_StatusChangeValue[no];
            break;
        case 5:                                 //!< 状態異常 移動速度減少.
            MoveSpeed   -= m_StatusChangeValue[no];
            break;
        case 6:                                 //!< 状態異常 行動速度減少.
            ActionSpeed -= m_StatusChangeValue[no];
            break;
        case 17:                                //!< 状態異常 ダメージ低下.
            DamageCut   -= m_StatusChangeValue[no];
            break;
        case 24:                                //!< 状態異常 状態異常耐性減少.
            Resistance  -= m_StatusChangeValue[no];
            break;
        case 25:                                //!< 状態異常 サイズ減少.
            UnitSize    -= m_StatusChangeValue[no];
            break;
        case 13:                                //!< 状態異常 スペシャルゲイン.
            SpGaugecharge   -=  m_StatusChangeValue[no];
            break;
        case 15:                                //!< 状態異常 スペシャルダメージ.
            SpDamage        -=  m_StatusChangeValue[no];
            break;
        case 10:
            break;
        case 11:                                //!< 状態異常 クリティカル率低下.
            Critical        -=  m_StatusChangeValue[no];
            break;
        case 12:                                //!< 状態異常 クリティカルダメージ低下.
            CriticalDamage  -=  m_StatusChangeValue[no];
            break;
        case 28:                                //!< ステータス変化 サポートスキル デバフアタック.
            Attack -= (int)m_StatusChangeValue[no];
            break;
        case 27:                                //!< ステータス変化 サポートスキル 復讐攻撃.
            RevengeDamage -= m_StatusChangeValue[no];
            break;
        case 29:                                //!< ステータス変化 サポートスキル ポイズン攻撃.
            PosionHp -= (int)m_StatusChangeValue[no];
            break;
        case 30:                                //!< ステータス変化 サポートスキル リジェネレーション攻撃.
            RegenHp -= (int)m_StatusChangeValue[no];
            break;
        case 31:                                //!< ステータス変化 サポートスキル ホーリー攻撃.
            HolyHp -= (int)m_StatusChangeValue[no];
            break;
        case 32:                                //!< ステータス変化 サポートスキル ハピネス攻撃.
            HappinessHp -= (int)m_StatusChangeValue[no];
            break;
        case 33:                                //!< ステータス変化 サポートスキル 吸収.
            RiesHp -= m_StatusChangeValue[no];
            break;
        case 34:                                //!< ステータス変化 サポートスキル ゲインスペシャル.
            GainSp -= m_StatusChangeValue[no];
            break;
        case 18:                                //!< ステータス変化 属性.
            // The element cases add the negated value, because AddElementLevel only adds.
            AddElementLevel(1,  -(int)m_StatusChangeValue[no]);
            break;
        case 19:                                //!< ステータス変化 属性.
            AddElementLevel(2,  -(int)m_StatusChangeValue[no]);
            break;
        case 20:                                //!< ステータス変化 属性.
            AddElementLevel(3,  -(int)m_StatusChangeValue[no]);
            break;
        case 21:                                //!< ステータス変化 属性.
            AddElementLevel(4,  -(int)m_StatusChangeValue[no]);
            break;
        case 22:                                //!< ステータス変化 属性.
            AddElementLevel(5,  -(int)m_StatusChangeValue[no]);
            break;
        default:
            break;
        }

        // Zeroing the change number frees the slot. Calling this on a slot that is already free
        // hits the default case and changes nothing.
        m_StatusSupprtNo  [no] = 0;     // 状態変化のサポートNoは使われる状態変化の枠番号.
        m_StatusChange    [no] = 0;     // 状態変化がどの状態異常に使われているかの番号.
        m_StatusChangeTime[no] = 0.0f;  // 状態変化時間.
        m_StatusChangeValue[no] = 0.0f; // 状態変化値.
    }

    //! 状態異常時間変更.
    public void SetStatusChangeTime( int no, float time )
    {
        // A negative time protects the slot from every reset method.
        m_StatusChangeTime[no] = time;
    }

    //! ステータス変化の状態異常値取得.
    public int GetStatusChange(int no) { return m_StatusChange[no]; }

    //! ステータス変化の状態異常時間取得.
    public float GetStatusChangeTime(int no) { return m_StatusChangeTime[no]; }

    //! ステータス変化の状態異常値取得.
    public float GetStatusChangeValue(int no) { return m_StatusChangeValue[no]; }
    /// <summary>
    /// Returns the internal array itself, so writing through it changes slot records without the
    /// matching stat change.
    /// </summary>
    public int[] StatusChange {get{ return m_StatusChange;}}

    //! 良い状態設定.
    public void SetGoodState   ( int no, bool   sw   ) { m_GoodState    [no] = sw;   }
    /// <summary>
    /// The int overloads do no range check; an index past the array length throws.
    /// </summary>
    public bool GetGoodState  ( int no           ) { return m_GoodState[no];     }
    /// <summary>
    /// BadState below, like this, returns the internal array itself, and writes through it take
    /// effect at once.
    /// </summary>
    public bool[] GoodState {get{ return m_GoodState;}}

    //! 悪い状態設定.
    public void SetBadState   ( int no, bool   sw   ) { m_BadState    [no] = sw;   }
    public bool GetBadState  ( int no           ) { return m_BadState[no];     }
    public bool[] BadState {get{ return m_BadState;}}

    //! 良い状態時間設定.
    public void SetGoodStateTime   ( int no, float time   ) { m_GoodStateTime    [no] = time;   }
    public float GetGoodStateTime  ( int no           ) { return m_GoodStateTime [no];         }

    //! 悪い状態時間設定.
    public void SetBadStateTime   ( int no, float time   ) { m_BadStateTime    [no] = time;   }
    public float GetBadStateTime  ( int no           ) { return m_BadStateTime [no];         }
    /// <summary>
    /// The enum overloads just cast to int, so GOODDTATUS.REGEN reaches index 1.
    /// </summary>
    public void SetGoodState(GOODDTATUS no, bool sw) { SetGoodState((int)no, sw); }
    public bool GetGoodState(GOODDTATUS no) { return GetGoodState((int)no); }
    public void SetBadState(BADDTATUS no, bool sw) { SetBadState((int)no, sw); }
    public bool GetBadState(BADDTATUS no) { return GetBadState((int)no); }
    public void SetGoodStateTime(GOODDTATUS no, float time) { SetGoodStateTime((int)no, time); }
    public float GetGoodStateTime(GOODDTATUS no) { return GetGoodStateTime((int)no); }
    public void SetBadStateTime(BADDTATUS no, float time) { SetBadStateTime((int)no, time); }
    public float GetBadStateTime(BADDTATUS no) { return GetBadStateTime((int)no); }

    //! ゲーム中の中間の異常回復すべてリセット.
    public void ResetBadStatus()
    {
        // Clears the bad flags and their times, except index 9 and except entries with a negative
        // time; good states are not touched.
        for( int i = 0; i < 12; i++ )
        {
            // Index 9 is BADDTATUS.DOWN, the same value as UNIT_STATUS_FLAG.STEALTH.
            if( 9 == i )
            {   // これは回復しない.
                continue;
            }
            // 現在の時間が-1なら戻さない.
            if( 0.0f > m_BadStateTime[i] )
            {
                continue;
            }
            m_BadStateTime[i]   = 0.0f;
            m_BadState[i]       = false;
        }
        
        // 同時に状態変化もリセットする.
        for( int i = 0; i < STATUS_CHNAGE_MAX; i++ )
        {   // マイナスの状態変化をリセットする.
            // Only slots with a negative value are reverted; slots with a positive value stay.
            // ResetStatusChange still skips a slot with a negative time, so such a change survives
            // this call.
            if( 0.0f > m_StatusChangeValue[i]  )
            {
                ResetStatusChange( i );
            }
        }
    }
    
    //! 全ての状態異常初期化.
    public void ResetStatus()
    {
        // Does the same bad-state sweep as ResetBadStatus, then also clears good states and every
        // change slot.
        for( int i = 0; i < 12; i++ )
        {
            if( 9 == i )
            {   // これは回復しない.
                continue;
            }
            // 現在の時間が-1なら戻さない.
            if( 0.0f > m_BadStateTime[i] )
            {
                continue;
            }
            m_BadState[i]       = false;
            m_BadStateTime[i]   = 0.0f;
        }

        // Unlike the bad-state loop, this one makes no exception for index 9.
        for( int i = 0; i < 14; i++ )
        {
            // 現在の時間が-1なら戻さない.
            if( 0.0f > m_GoodStateTime[i] )
            {
                continue;
            }
            m_GoodState    [i] = false;
            m_GoodStateTime[i] = 0.0f;
        }

        // Every slot goes through ResetStatusChange whatever the sign of its value, so only slots
        // with a negative time survive; free slots are just cleared again.
        for( int i = 0; i < STATUS_CHNAGE_MAX; i++ )
        {   // 現在の時間が-1なら戻さない.
            ResetStatusChange( i );
        }
    }

    //! ゲーム中の中間の回復付き状態異常有無.
    public bool GetHitBadStatus()
    {
        // Checks only the flags, not the times, so a bad state kept by a negative time still
        // counts; index 0 is scanned as well.
        for( int i = 0; i < 12; i++ )
        {
            if( 9 == i )
            {   // これは回復しない.
                continue;
            }
            if( m_BadState[i] )
            {
                return true;
            }
        }

        for( int i = 0; i < STATUS_CHNAGE_MAX; i++ )
        {   // マイナスの状態変化があるか.
            // Any negative value counts, including one in a slot with a negative time;
            // ResetBadStatus leaves such a slot, so this can still return true right after it.
            if( 0.0f > m_StatusChangeValue[i]  )
            {
                return true;
            }
        }
        return false;
    }

    //! 攻撃スキルのゲット/セット.
    public Skill AttackSkill { get { return m_AttackSkill; } set { m_AttackSkill = value; } }

    //! コンボスキルのゲット/セット.
    public Skill ComboSkill { get { return m_ComboSkill; } set { m_ComboSkill = value; } }

    //! ランアタックスキルのゲット/セット.
    public Skill RunAttackSkill { get { return m_RunAttackSkill; } set { m_RunAttackSkill = value; } }

    //! ガードスキルのゲット/セット.
    public Skill GardSkill { get { return m_GardSkill; } set { m_GardSkill = value; } }

    //! ヒールスキルのゲット/セット.
    public Skill HealSkill { get { return m_HealSkill; } set { m_HealSkill = value; } }

    //! スペシャルスキルのゲット/セット.
    public Skill SpecialSkill { get { return m_SpecialSkill; } set { m_SpecialSkill = value; } }

    //! リーダースキルのゲット/セット.
    public Skill LeaderSkill { get { return m_LeaderSkill; } set { m_LeaderSkill = value; } }

    //! 武器スキルのゲット/セット.
    public Skill WeaponSkill { get { return m_WeaponSkill; } set { m_WeaponSkill = value; } }

    //! 現在のスキルのゲット/セット.
    public Skill NowSkill { get { return m_NowSkill; } set { m_NowSkill = value; } }

    //! リーダースキル発動設定.
    public bool LeaderSkillActivate { get { return m_LeaderSkillActivate; } set { m_LeaderSkillActivate = value; } }

    //! 見る方向設定.
    public LOOK Look { get { return m_Look; } set { m_Look = value; } }
}
