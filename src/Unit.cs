/*
 * Describes one unit: its names, codes, entry skills, parameters, attribute data, lock flag and
 * level limits, along with the Status it fights with. SetParam links the two: it resets that
 * Status and fills it from the parameters, the attribute type and kind, the entry skills looked up
 * through BattleData, and the equipped weapon's skill and element. Master data is found by code on
 * first use through MstUnit and cached; it supplies the icons, job, level calculation and retire
 * values. Override replaces the definition data but leaves the Status alone, so SetParam has to
 * run again after it.
 */
using System;
using UnityEngine;

public class Unit : IEnhanceable, IIconSource, IIconTexture, ISortable
{
    // SetParam types (bosses are Status.TYPE.ENEMY too) and the AttributeData values the battle compares.
    public static class UNIT { public const int PLAYER = (int)Status.TYPE.PLAYER, ENEMY = (int)Status.TYPE.ENEMY, BOSS = ENEMY; }
    public static class ENEMY_TYPE { public const int BOSS = (int)AttributeData.ENEMY_TYPE.BOSS; }
    public static class ATTRIBUTE
    {
        public const int ENEMY = (int)AttributeData.ENEMY_TYPE.NORMAL, BOSS = (int)AttributeData.ENEMY_TYPE.MID_BOSS, BOSS2 = (int)AttributeData.ENEMY_TYPE.BOSS;
    }
    public static class JOB { public const int SHIORI = (int)DefineList.JOB_LIST.ARCHER; }
    /// <summary>
    /// OBJECT is 9, the same Kind value that SetParam checks to set resistance to 99999.
    /// </summary>
    public enum KIND { OBJECT = 9 }
    public static class KIND_MAX { public const int PC = 0; }
    public static class RACE_MAX { public const int NORMAL = 0; }
    public static class JOB_MAX { public const int NONE = 0; }
    public static class RARE { public const int NULL = 0; }

    /// <summary>
    /// This constructor and the next one set no names or entry skills and leave m_NowStatus at its
    /// null initializer, so a Status has to be assigned through NowStatus before SetParam is
    /// called.
    /// </summary>
    public Unit(int id, string code, int element, int rare, int lv = 1)
    {
        m_ID        = id;
        m_Code      = code;
        m_Parameter = new Parameter(lv, 0, 0, 0, 0, 0.0f, 0.0f);
        m_Attribute = new AttributeData(0, 0, 0, rare, element, 1, 0);
    }
    public Unit(int id, string code, int element, int rare, int lv, int atk, int hp)
    {
        m_ID        = id;
        m_Code      = code;
        m_Parameter = new Parameter(lv, 0, atk, 0, hp, 0.0f, 0.0f);
        m_Attribute = new AttributeData(0, 0, 0, rare, element, 1, 0);
    }
    /// <summary>
    /// Names, codes, lock flag and level limits are taken over. Entry skill, parameter and
    /// attribute objects are built through their own constructors from the source's, and a fresh
    /// Status is made. Weapon, exp, party data, leader and helper flags, placement code and
    /// creation time keep their field defaults.
    /// </summary>
    public Unit(Unit unit)
    {
        m_FirstName     = unit.m_FirstName;     // 固有名称.
        m_LastName      = unit.m_LastName;      // 俗称.
        m_LoadName      = unit.m_LoadName;      // 対象となるモデルまたはプレハブファイル名.
        m_Code          = unit.m_Code;          // 検索用に使われるコード.
        m_AICode        = unit.m_AICode;        // AI設定用コード.
        m_Locked        = unit.Locked;
        m_LevelMax      = unit.LevelMax;
        m_ExtLevelCount = unit.ExtLevelCount;
        m_EntrySkill    = new EntrySkill( unit.EntrySkill );         // エントリースキル.
        m_Parameter     = new Parameter ( unit.Parameter     );     // キャラクターパラメータ(レベルやHP、攻撃力、防御力).
        m_Attribute     = new AttributeData( unit.Attribute );       // キャラクター属性(属性、レア度、タイプなど).
        m_NowStatus     = new Status();                              // 現在のステータス(戦闘中の情報はこちらに詰め込む).
        m_Friend        = false;
        // The ID is not taken from the source; the new unit gets 0.
        m_ID            = 0;
    }

    //
    // Constructor
    //    

    public Unit(
         string first
        ,string last
        ,string loadname
        ,string code
        ,string eq
        ,string ai
        ,EntrySkill entry
        ,Parameter para
        ,AttributeData attr
        ,string placementCode
        ,bool locked = false
        ,int levelMax = 0
        ,int extLevelCount = 0
    ) : this(
        first
        ,last
        ,loadname
        ,code
        ,eq
        ,ai
        ,entry
        ,para
        ,attr
        ,-1
        ,locked
        ,levelMax
        ,extLevelCount
        ) {
        // Chains with id -1, so every unit built this way has ID -1 as well as a placement code.
        m_placementCode = placementCode;
    }

    public Unit(
         string first
        ,string last
        ,string loadname
        ,string code
        ,string eq
        ,string ai
        ,EntrySkill entry
        ,Parameter  para
        ,AttributeData attr
        ,int id
        ,bool locked = false
        ,int levelMax = 0
        ,int extLevelCount = 0
        )
    {
        m_FirstName     = first;
        m_LastName      = last;
        m_LoadName      = loadname;
        m_Code          = code;
        m_AICode        = ai;
        m_EntrySkill    = entry;
        m_Parameter     = para;
        m_Attribute     = attr;
        m_ID            = id;
        // Each unit built here gets its own empty Status; it is filled by SetParam.
        m_NowStatus     = new Status();
        m_Friend        = false;
        m_Locked        = locked;
        m_LevelMax      = levelMax;
        m_ExtLevelCount = extLevelCount;
    }

    // Constant Data
    public static readonly Unit NULL_UNIT = new Unit(
        "????"
        , "????"
        , string.Empty
        , string.Empty
        , string.Empty
        , string.Empty
        , new EntrySkill(
            string.Empty
            , string.Empty
            , string.Empty
            , string.Empty
            , string.Empty
            , string.Empty
            , string.Empty
            )    // キャラクターエントリー.
        , new Parameter(0, 0, 0, 0, 0, 0.0f, 0.0f)    // キャラクターパラメータ.
        , new AttributeData(0, 0, 0, 0, 0, 0, 0)       // キャラクター属性.
        , 0
        , false
        , 0
        , 0
        );

    //
    // Method
    //
    
    // 名前取得.
    public string GetName()
    {
        // With first name X and last name Y this returns "X = Y".
        return string.Format( "{0} = {1}", m_FirstName, m_LastName );
    }

    // バトルデータに設定.
    public void SetParam(int type)
    {
        // 初期化値かリージョン値.
        m_NowStatus.DataInit();
        // DataInit must come first: it zeroes element levels, slots and flags, so the
        // AddElementLevel calls below start from 0 rather than adding to an earlier battle's
        // values.
        m_NowStatus.Attack          = m_Parameter.Attack;
        m_NowStatus.Defense         = m_Parameter.Defense;
        // The battle starts at full HP.
        m_NowStatus.HitPoint        = m_Parameter.MaxHitPoint;
        m_NowStatus.MaxHitPoint     = m_Parameter.MaxHitPoint;
        // A parameter move speed of 3.5 gives 7.0 in battle.
        m_NowStatus.MoveSpeed       = m_Parameter.MoveSpeed * 2.0f;    //バトルシーンが2倍遅かった
        // Action speed always starts at 1.0, whatever the parameters hold.
        m_NowStatus.ActionSpeed     = 1.0f;
        m_NowStatus.Type            = ( Status.TYPE )type;    // キャラクターかエネミーかギミックか.
        // スペシャルゲージ.
        m_NowStatus.SpGaugecharge   = m_Parameter.SpGauge;
        // キャラクターのタイプで状態異常耐性が相違する.
        if( 2 == m_Attribute.Type )
        {   // オフェンス型.
            // Attribute type 2 gives 40, type 3 gives 90, and any other type gives 0.
            m_NowStatus.Resistance  = 40.0f;
        }
        else if( 3 == m_Attribute.Type )
        {   // ディフェンス型.
            m_NowStatus.Resistance  = 90.0f;
        }
        else { m_NowStatus.Resistance = 0.0f; }

        // キャラクターの種類で状態異常耐性が相違する.
        if( 9 == m_Attribute.Kind )
        {   // 聖獣型.
            // Kind 9 replaces whatever the type check above chose.
            m_NowStatus.Resistance  = 99999.0f;
        }

        // ダメージ低下.
        m_NowStatus.DamageCut       = 0.0f;
        // スペシャル攻撃.
        m_NowStatus.SpDamage        = 1.0f;
        // クリティカル率および、クリティカルダメージ.
        m_NowStatus.Critical        =  0.0f;
        // SpDamage and CriticalDamage start at 1.0, unlike the other fields, which stay at
        // DataInit's 0; the RegenHp and PosionHp writes only repeat DataInit's zeroes.
        m_NowStatus.CriticalDamage  =  1.0f;
        m_NowStatus.RegenHp         =   0;
        m_NowStatus.PosionHp        =   0;
        // 各スキルを設定する.
        m_NowStatus.AttackSkill     = BattleData.GetSkillData( m_EntrySkill.GetEntrySkill( 0 ) );
        m_NowStatus.ComboSkill      = BattleData.GetSkillData( m_EntrySkill.GetEntrySkill( 1 ) );
        m_NowStatus.RunAttackSkill  = BattleData.GetSkillData( m_EntrySkill.GetEntrySkill( 2 ) );
        m_NowStatus.GardSkill       = BattleData.GetSkillData( m_EntrySkill.GetEntrySkill( 3 ) );
        m_NowStatus.HealSkill       = BattleData.GetSkillData( m_EntrySkill.GetEntrySkill( 4 ) );
        m_NowStatus.SpecialSkill    = BattleData.GetSkillData( m_EntrySkill.GetEntrySkill( 5 ) );
        m_NowStatus.LeaderSkill     = BattleData.GetSkillData( m_EntrySkill.GetEntrySkill( 6 ) );

        // SkillType is set to the same slot index only when the lookup returned a skill; a missing
        // skill stays null.
        if( null != m_NowStatus.AttackSkill     )
        {   m_NowStatus.AttackSkill.SkillType    = 0;  }
        if( null != m_NowStatus.ComboSkill      )
        {   m_NowStatus.ComboSkill.SkillType     = 1;  }
        if( null != m_NowStatus.RunAttackSkill  )
        {   m_NowStatus.RunAttackSkill.SkillType = 2;  }
        if( null != m_NowStatus.GardSkill       )
        {   m_NowStatus.GardSkill.SkillType      = 3;  }
        if( null != m_NowStatus.HealSkill       )
        {   m_NowStatus.HealSkill.SkillType      = 4;  }
        if( null != m_NowStatus.SpecialSkill    )
        {   m_NowStatus.SpecialSkill.SkillType   = 5;  }
        if( null != m_NowStatus.LeaderSkill     )
        {   m_NowStatus.LeaderSkill.SkillType    = 6;  }

        // 属性値を設定する.
        m_NowStatus.AddElementLevel(m_Attribute.Element, m_Attribute.ElementLevel);

        // The unit's own element level is added first and the weapon's is added on top. Element 2
        // at level 3 plus a weapon of element 2 at level 1 gives 4 at index 2, while different
        // elements fill separate entries. With no weapon, WeaponSkill stays null.
        var w = Weapon;
        if (w != null) {
            // プレイヤーの武器No取得.
            m_NowStatus.WeaponSkill = BattleData.GetSkillData(w.Skill);
            m_NowStatus.AddElementLevel(w.Element, w.ElementLevel);
        }
    }

    /// <summary>
    /// Swaps the definition data in place. The battle status is not rebuilt, so call SetParam
    /// afterwards for the change to apply in battle. The cached m_mstUnit is cleared so it is
    /// looked up again for the new code.
    /// </summary>
    public void Override(
        string firstName, string lastName, string loadName, string code, string aiCode
        , EntrySkill entrySkill
        , AttributeData attribute
        , Parameter parameter)
    {
        m_FirstName = firstName;
        m_LastName = lastName;
        m_LoadName = loadName;
        m_Code = code;
        m_AICode = aiCode;
        m_EntrySkill = entrySkill;
        m_Attribute = attribute;
        m_Parameter = parameter;
        m_mstUnit = null;
    }

    private string m_FirstName;     // 固有名称.
    private string m_LastName;      // 俗称.
    private string m_LoadName;      // 対象となるモデルまたはプレハブファイル名.
    private string m_Code;          // 検索用に使われるコード.
    private string m_AICode;        // AI設定用コード.

    private EntrySkill m_EntrySkill;    // エントリースキル.
    private Parameter m_Parameter;      // キャラクターパラメータ(レベルやHP、攻撃力、防御力).
    private AttributeData m_Attribute;  // キャラクター属性(属性、レア度、タイプなど).

    /// <summary>
    /// Field initializers run before the constructor bodies, so every constructor except the copy
    /// one overwrites this with its own id.
    /// </summary>
    private int  m_ID = 0;              // 固有の番号(敵キャラクターなどが当たる).
    private bool m_Locked;              // 固定フラグ.
    private int  m_LevelMax;            // レベル上限.
    private int  m_ExtLevelCount;       // レベル上限突破回数.

    private System.DateTime m_createdAt;

    //
    // Field
    //
    private MstUnit m_mstUnit;
    /// <summary>
    /// Stays null unless a constructor or the NowStatus setter provides a Status.
    /// </summary>
    private Status m_NowStatus = null;  // 現在のステータス(戦闘中の情報はこちらに詰め込む).

    private bool m_Leader = false;      // リーダーか?
    private bool m_Helper = false;      // ヘルパーか?
    private bool m_Friend = false;      // フレンドか?

    //
    // Property
    //

    //! リーダー属性ゲット/セット.
    public bool Leader { get { return m_Leader; } set { m_Leader = value; } }

    //! ヘルパー属性ゲット/セット.
    public bool Helper { get { return m_Helper; } set { m_Helper = value; } }

    //! フレンド属性ゲット/セット.
    public bool Friend { get { return m_Friend; } set { m_Friend = value; } }

    //! エントリースキルデータ取得.
    public EntrySkill EntrySkill { get { return m_EntrySkill; } }

    //! パラメータ取得.
    public virtual Parameter Parameter
    {
        // SetParam reads m_Parameter directly, so a subclass that overrides this property does not
        // change the battle values.
        get { return m_Parameter; }
    }

    //! 属性データ取得.
    public AttributeData Attribute { get { return m_Attribute; } }

    //! バトルステータスのゲット/セット.
    public Status NowStatus { get { return m_NowStatus; } set { m_NowStatus = value; } }

    //! 固有名詞ゲット.
    public string FirstName { get { return m_FirstName; } }

    //! 俗称ゲット.
    public string LastName { get { return m_LastName; } }

    //! ロードネームゲット.
    public string LoadName { get { return m_LoadName; } }

    //! キャラクタコードゲット.
    public virtual string Code
    {
        // MstUnit looks up by this property, so a subclass that overrides Code also changes which
        // master record is found.
        get { return m_Code; }
    }

    // 配置時キャラクターのコード.
    public string placementCode
    {
        get
        {
            return m_placementCode;
        }
    }

    // 装備アイテム.
    public string WeaponCode { get { return m_weapon != null ? m_weapon.Code : null; } }

    //! AIコードゲット.
    public string AICode { get { return m_AICode; } }

    //! 固有番号のゲット/セット
    public virtual int ID
    {
        get { return m_ID; }
        set { m_ID = value; }
    }

    //! 固定フラグのゲット/セット
    public bool Locked
    {
        get { return m_Locked; } set { m_Locked = value; }
    }

    //! レベル上限ゲット.
    public int LevelMax { get { return m_LevelMax; } }

    //! レベル上限突破回数ゲット.
    public int ExtLevelCount { get { return m_ExtLevelCount; } }

    //! 作成日時.
    public virtual System.DateTime CreatedAt
    {
        get { return m_createdAt; }
        set { m_createdAt = value; }
    }

    public virtual MstUnit MstUnit
    {
        get
        {
            // Looked up on first access and cached until Override clears it; if FindByCode gives
            // null, the lookup runs again on every access.
            if (m_mstUnit == null)
            {
                m_mstUnit = global::MstUnit.FindByCode(this.Code);
            }
            return m_mstUnit;
        }
    }

    private Weapon m_weapon;
    public Weapon Weapon
    {
        get { return m_weapon; }
        set { m_weapon = value; }
    }

    #region ユニット編集用の処理
    // 配置時保持用キャラクター固有コード
    private string m_placementCode;

    private int m_exp = 0;
    public int Exp
    {
        get { return m_exp; }
        set { m_exp = value; }
    }

    private int m_partyIndex;
    public int PartyIndex
    {
        get { return m_partyIndex; }
        set { m_partyIndex = value; }
    }

    private int m_orderInParty = 0;
    public int OrderInParty
    {
        get { return m_orderInParty; }
        set { m_orderInParty = value; }
    }

    [System.Obsolete("Use MstUnit.FaceIcon")]
    public Texture FaceIcon
    {
        get
        {
            // Gives the same texture as IconTexture.
            return this.MstUnit.FaceIcon;
        }
    }

    public LevelCalc GetLevelCalc()
    {
        // A new LevelCalc is built on each call from the master growth code and the current Exp.
        return new LevelCalc(this.MstUnit.MstGrowthCode, this.Exp);
    }

    public int RetireGold
    {
        get
        {
            // With a master RetireGold of 100, level 5 and a rarity rate of 20, the result is 100
            // + 4 × 20 = 180; at level 1 it is the master value alone.
            return this.MstUnit.RetireGold + (this.Level - 1) * RarityInfo.FindByValue(this.Rarity).RetireGoldRate;
        }
    }

    #endregion

    public override string ToString()
    {
        return string.Format("[Unit: m_FirstName={0}, m_LastName={1}, m_LoadName={2}, m_Code={3}, m_AICode={4}, m_EntrySkill={5}, m_Parameter={6}, m_Attribute={7}, m_ID={8}, m_Locked={9}, m_LevelMax={10}, m_ExtLevelCount={11}, m_createdAt={12}, m_mstUnit={13}, m_NowStatus={14}, m_Leader={15}, m_Helper={16}, m_Firend={17}, m_weapon={18}, m_placementCode={19}, m_exp={20}]", m_FirstName, m_LastName, m_LoadName, m_Code, m_AICode, m_EntrySkill, m_Parameter, m_Attribute, m_ID, m_Locked, m_LevelMax, m_ExtLevelCount, m_createdAt, m_mstUnit, m_NowStatus, m_Leader, m_Helper, m_Friend, m_weapon, m_placementCode, m_exp);
    }

    public virtual int ElementType
    {
        get { return Attribute.Element; }
    }

    public Texture IconTexture
    {
        get { return this.MstUnit.FaceIcon; }
    }

    public int Rarity
    {
        get { return Attribute.RareRank; }
    }

    public virtual int Level
    {
        get
        {
            // Read through the virtual Parameter property, so a subclass override of Parameter
            // changes this value too.
            return Parameter.Level;
        }
    }

    public int Job
    {
        get { return this.MstUnit.MstJob.Id; }
    }

    /// <summary>
    /// Simply mirrors Locked.
    /// </summary>
    public bool IsProtected
    {
        get { return this.Locked; }
    }

    public int RetireExp
    {
        get { return this.MstUnit.RetireExp; }
    }
}
