/*
 * Holds the current battle's setup in static fields shared by the whole game: the stage, up to
 * three party units, one helper, the enemies, the princess, the battle info and one reused result
 * record. SetSData or RestartSetData must run before any getter, because every getter reads those
 * fields and the princess getters read members of m_Princess. Both setters copy the party into a
 * fixed three-slot array, put the helper in a fourth result slot and hand that set to ResultData.
 * Only SetSData also gives player, enemy and boss parameters to the units. Skill and special data
 * are built by parsing master-data parameter strings into value and type pairs.
 */
using UnityEngine;

public class BattleData:MonoBehaviour
{
    /// <summary>
    /// Shorthand for the left-facing look value, the same value the restart loader forces on
    /// restored party and helper units.
    /// </summary>
    public static class LOOK_DIRECTION { public const Status.LOOK LEFT = Status.LOOK.LEFT; }

    /// <summary>
    /// Counts player-side slots including the helper. It stays at the int default 0 until a setter
    /// assigns 4, so GetCharacterUnitJoinMax returns 0 before any battle is loaded.
    /// </summary>
    private static int m_CharacterUnitJoinMax;
    /// <summary>
    /// Stored and returned unchanged by FrameSecond; nothing in this class reads it.
    /// </summary>
    private static float m_FrameSecond;
    /// <summary>
    /// BattleDataLoader sets this false before a new or reset quest is stored and true before a
    /// saved battle is restored through RestartSetData.
    /// </summary>
    private static bool m_Restart;

    public static float FrameSecond { get { return m_FrameSecond; } set { m_FrameSecond = value; } }
    public static bool Restart { get { return m_Restart; } set { m_Restart = value; } }

    /// <summary>
    /// None of the constants from here down is read inside this class. Counts are ints, while gauge
    /// and time values are floats.
    /// </summary>
    public const int ENEMY_MAX = 30;
    public const int SEACH_OBJECT_MAX = 10;
    public const float BATTLE_SPEED_UP = 3f;
    public const float HIT_BIND_TIME = .5f;
    public const float HIT_BIND_START = .05f;
    public const float BIND_TIME = .5f;
    public const int HIT_SAME_MAX = 5;
    public const float SP_GAUGE_MAX = 100;
    public const int SP_GAUGE_STOCK_MAX = 3;
    public const float SP_GAUGE_TIME_ADD = .03f;
    public const float BLESS_GAUGE_TIME_ADD = .02f;

    /***** バトル関連データ *****/
    public static bool DebugMode = false;   //ゲーム中のデバッグ画面を表示するか否か
    public const int MAGIC_BALL_MAX = 10;
    public const int FIRE_BALL_MAX = 3;
    public const int HYDRO_MAX = 3;
    public const int ARROW_MAX = 5;
    public const int FEATHER_MAX = 6;
    public const int SEED_MAX = 3;
    public const float BLESS_GAUGE_MAX = 100;
    public const float BLESS_GAUGE_DAMEGE_ADD = 1.0f;
    public const float LONG_ATTACK_LIFETIME = 3f;
    public const float TIME_FIXED = 3f;
    public const float AI_WAIT_TIME = 5f;

    //表示する攻撃エフェクト基準値
    public const int ENEMY_DISP_MAX = 5;

    //必殺技パラメ数
    public const int SPECIAL_MAX = 5;

    //攻撃待ち時間
    public const float RUN_ATTACK_WAIT = 1.5f;

    //ダンジョンの分岐のある階層で入れる分岐の数を示す定数
    public const int CAVE_COUNT = 32;

    /// <summary>
    /// Assigned by both setters and returned as-is by GetStageData; null until the first setter
    /// call.
    /// </summary>
    private static Stage m_Stage;

    //パーティに参加してるキャラクターのデータ
    private static Unit[] m_CharacterUnit;

    //助っ人（プレイヤを助けにくる味方）キャラクターのデータ
    private static Unit m_HelperUnit;

    //出現するエネミーのデータ
    private static Unit[] m_Enemy;

    // プリンセスのデータ
    private static Princess m_Princess;

    //バトルでの共通データ
    private static BattleInfo m_BattleInfo;

    /// <summary>
    /// Created once with the class. Each setter calls SetData on this same instance rather than
    /// creating a new one, so a reference taken from GetResultData points at the object that later
    /// loads update.
    /// </summary>
    private static ResultData m_ResultData = new ResultData();

    /// <summary>
    /// Fills all static battle state for a new battle and prepares the units for play. chara may be
    /// any length: slots 0..2 take chara[0..2], missing ones become null and extra entries are
    /// ignored. Example: two party units give m_CharacterUnit {A, B, null} and resultUnit {A, B,
    /// null, helper}. A null chara, helper or enemy array throws NullReferenceException when it is
    /// read.
    /// </summary>
    public static void SetSData(Stage stage, Unit[] chara, Unit helper, Unit[] enemy, Princess princess, BattleInfo info)
    {
        m_Stage = stage;

        //ユニットの格納（キャラクターは配列）
        m_HelperUnit = helper;
        m_Enemy = enemy;
        m_Princess = princess;
        m_BattleInfo = info;

        // プレイヤーキャラ表示数
        m_CharacterUnitJoinMax = 4;

        // Three party slots only; the fourth player-side slot, index m_CharacterUnitJoinMax-1 = 3,
        // exists only in resultUnit and holds the helper.
        m_CharacterUnit = new Unit[m_CharacterUnitJoinMax-1];
        Unit[] resultUnit = new Unit[m_CharacterUnitJoinMax];

        // set advances for every slot, null or not, so each party unit keeps the same index in
        // resultUnit as in m_CharacterUnit instead of being packed forward.
        int set = 0;
        for (int i = 0; i < m_CharacterUnitJoinMax-1; i++)
        {
            if (i >= chara.Length)
            {
                m_CharacterUnit[i] = null;
            }
            else
            {
                m_CharacterUnit[i] = chara[i];
            }
        }

        // Only non-null party units get player parameters; null slots stay null in resultUnit.
        foreach (Unit unit in m_CharacterUnit)
        {
            if (unit != null)
            {
                unit.SetParam(Unit.UNIT.PLAYER);
                resultUnit[set] = unit;
            }

            set++;
        }

        // The helper is prepared as a player unit too but is kept out of m_CharacterUnit, so
        // GetCharacterUnitData never returns it.
        m_HelperUnit.SetParam(Unit.UNIT.PLAYER);
        resultUnit[m_CharacterUnitJoinMax-1] = m_HelperUnit;

        // Null enemy entries are skipped. An enemy whose Attribute.Type is BOSS gets BOSS
        // parameters, and every other enemy gets ENEMY parameters.
        foreach (Unit unit in m_Enemy)
        {
            if (unit != null)
            {
                if (unit.Attribute.Type == Unit.ENEMY_TYPE.BOSS)
                {
                    unit.SetParam(Unit.UNIT.BOSS);
                }
                else
                {
                    unit.SetParam(Unit.UNIT.ENEMY);
                }
            }
        }

        //リザルトデータに格納
        m_ResultData.SetData(m_BattleInfo.ID, resultUnit, m_Enemy.Length, m_BattleInfo.QuestName);


        // Each loaded battle starts with the debug screen flag off, whatever a previous battle
        // left.
        DebugMode = false;

    }

    /// <summary>
    /// Does the same storage and result setup as SetSData but is used when resuming from saved
    /// data. It calls SetParam on no unit, so units keep the state the restart loader restored into
    /// them.
    /// </summary>
    public static void RestartSetData(Stage stage, Unit[] chara, Unit helper, Unit[] enemy, Princess princess, BattleInfo info)
    {
        m_Stage = stage;

        //ユニットの格納（キャラクターは配列）
        m_HelperUnit = helper;
        m_Enemy = enemy;
        m_Princess = princess;
        m_BattleInfo = info;

        // プレイヤーキャラ表示数
        m_CharacterUnitJoinMax = 4;

        // Fixed at 3, the same size SetSData gets from m_CharacterUnitJoinMax-1.
        m_CharacterUnit = new Unit[3];
        Unit[] resultUnit = new Unit[m_CharacterUnitJoinMax];

        int set = 0;
        for (int i = 0; i < m_CharacterUnitJoinMax-1; i++)
        {
            if (i >= chara.Length)
            {
                m_CharacterUnit[i] = null;
            }
            else
            {
                m_CharacterUnit[i] = chara[i];
            }
        }

        foreach (Unit unit in m_CharacterUnit)
        {
            if (unit != null)
            {
                resultUnit[set] = unit;
            }

            set++;
        }

        resultUnit[m_CharacterUnitJoinMax-1] = m_HelperUnit;

        //リザルトデータに格納
        m_ResultData.SetData(m_BattleInfo.ID, resultUnit, m_Enemy.Length, m_BattleInfo.QuestName);


        DebugMode = false;

    }


    /// <summary>
    /// ステータス補正値MAX
    /// </summary>
    private static float[] StatusChangeMax = { 
                                                        0.0f,
                                                        3.0f,   //ProcAttackChange
                                                        3.0f,   //ProcDefenseChange
                                                        2.5f,   //ProcMoveSpeedChange
                                                        2.5f,    //ProcComboChange
												        2.5f,   //ProcAttackRange
                                                        2.0f,   //ProcJumpTime
                                                        2.5f,   //ProcBarrier
                                                        2.5f,   //ProcGuard
                                                        2.5f,   //RateAttackChange
                                                        2.5f,   //RateDefenseChange
                                                        1.0f,   //StateChange
                                                        2.5f,     //RateMoveSpeedChange
                                                        5.0f,   //ProcRecoverHoly
                                                        10.0f,   //ProcRecoverHp
                                                        2.5f,     //RateAttackRange
                                                        2.5f,   //RateMoveChange
												        100f,     //RateMoveTimeChange
                                                        20.0f,     //DamageHoly
                                                        20.0f,     //DamageHp
                                                        20.0f,     //DamageHolyNoRegeneHp
                                                        20.0f,     //DamageHpNoRegeneHoly
                                                        20.0f,     //DamageHolyOrHp
                                                        20.0f,     //DamageHolyAndHp
                                                        999.0f,     //ConfusionMove
                                                        2.5f,     //RegeneHoly
                                                        2.5f,     //RegeneHp
                                                        2.0f,     //NoAttackAndDefense
                                                        3.0f,     //ScaleChange
                                                        0.2f,     //RateHp
                                                        0.3f,     //RateHolyGauge
                                                        0.2f,     //RateHpNoRegeneHoly
                                                        0.2f,     //RateHolyNoRegene
                                                        0.2f,     //MirrorMagicDamegeRate
                                                        20.0f,    //NotStateGuardHolyDameage                                                                          
                                                        2.5f,      //ProcRegeneCriticalHp
                                                        2.5f,      //ProcRegeneCriticalHoly
                                                        2.5f,      //RateRegeneCriticalHp
                                                        2.5f,      //RateRegeneCriticalHoly
                                                        2.5f,      //RateCriticalFixed
                                                        2.5f,
                                                        2.5f,      //ProcToKeepHp
                                                        5.0f,      //RateToKeepHp
                                                        10.0f      //RateToKeepHoly
                                                        };

    /// <summary>
    /// ステータス補正値MIN
    /// </summary>
    private static float[] StatusChangeMin = { 
                                                         0.0f,
                                                        0.25f,   //ProcAttackChange
                                                        0.25f,   //ProcDefenseChange
                                                        0.25f,   //ProcMoveSpeedChange
                                                        0.25f,   //ProcComboChange
												        0.0f,   //ProcAttackRange
                                                        0.25f,   //ProcJumpTime
                                                        0.25f,    //ProcBarrier
                                                        0.25f,   //ProcGuard
                                                        0.25f,   //RateAttackChange
                                                        0.25f,   //RateDefenseChange
                                                        0.0f,    //StateChange
                                                        1.0f,    //RateMoveSpeedChange
                                                        0.25f,   //ProcRecoverHoly
                                                        0.25f,   //ProcRecoverHp
                                                        0.25f,   //RateAttackRange
                                                        0.25f,   //RateMoveChange
												        0.0f,   //RateMoveTimeChange
                                                        0.0f,    //DamageHoly
                                                        0.0f,    //DamageHp
                                                        0.0f,    //DamageHolyNoRegeneHp
                                                        0.0f,    //DamageHpNoRegeneHoly
                                                        0.0f,    //DamageHolyOrHp
                                                        0.0f,    //DamageHolyAndHp
                                                        0.0f,     //ConfusionMove
                                                        0.25f,    //RegeneHoly
                                                        0.25f,    //RegeneHp
                                                        0.0f,    //NoAttackAndDefense
                                                        0.25f,    //ScaleChange
                                                        0.0f,   //RateHp
                                                        0.0f,     //RateHolyGauge
                                                        0.0f,     //RateHpNoRegeneHoly
                                                        0.0f,     //RateHolyNoRegene
                                                        0.0f,     //MirrorMagicDamegeRate
                                                        0.0f,     //NotStateGuardHolyDameage                                                                          
                                                        0.25f,     //ProcRegeneCriticalHp
                                                        0.25f,     //ProcRegeneCriticalHoly
                                                        0.25f,     //RateRegeneCriticalHp
                                                        0.25f,     //RateRegeneCriticalHoly
                                                        0.25f,     //RateCriticalFixed
                                                        0.25f,
                                                        0.25f,      //ProcToKeepHp
                                                        0.25f,      //RateToKeepHp
                                                        0.25f       //RateToKeepHoly
                                                        };

    /// <summary>
    /// Both tables hold 44 entries, and slot 0 is 0 in each. no is used as the index directly with
    /// no bounds check, so a value outside 0..43 throws IndexOutOfRangeException. Example: no = 1
    /// returns 3.0 here and 0.25 from GetStatusChangeMin.
    /// </summary>
    public static float GetStatusChangeMax(int no)
    {
        return StatusChangeMax[no];
    }
    /// <summary>
    /// Returns the lower bound at the same index as GetStatusChangeMax.
    /// </summary>
    public static float GetStatusChangeMin(int no)
    {
        return StatusChangeMin[no];
    }



    public static Stage GetStageData()
    {
        return m_Stage;
    }

    /// <summary>
    /// Valid num is 0..2. A slot may be null when fewer than three units joined.
    /// </summary>
    public static Unit GetCharacterUnitData(int num)
    {
        return m_CharacterUnit[num];
    }

    /// <summary>
    /// Returns the stored array itself, so writes into it change the shared party state.
    /// </summary>
    public static Unit[] GetCharacterUnitData()
    {
        return m_CharacterUnit;
    }

    public static Unit GetHelperUnitData()
    {
        return m_HelperUnit;
    }

    /// <summary>
    /// Returns 4 after either setter has run, counting three party slots plus the helper.
    /// </summary>
    public static int GetCharacterUnitJoinMax()
    {
        return m_CharacterUnitJoinMax;
    }

    /// <summary>
    /// Hands the code straight to MstBattleAI.GetAIPattern with no check of its own.
    /// </summary>
    public static AIPatten GetAIPattenData( string code)
    {
        return MstBattleAI.GetAIPattern(code);
    }

    /// <summary>
    /// Indexes follow the order BattleDataLoader read the enemies in, which for a new quest is also
    /// the order of BattleInfo.DropItem.
    /// </summary>
    public static Unit GetEnemyDataUnit(int num)
    {
        return m_Enemy[num];
    }

    public static Unit[] GetEnemyData()
    {
        return m_Enemy;
    }

    public static BattleInfo GetBattleInfo()
    {
        return m_BattleInfo;
    }

    /// <summary>
    /// Returns null for an empty or null code. string.Empty == null is false, so a null code passes
    /// the first test and is caught by the second. Otherwise the record from MstSkill.FindByCode is
    /// passed unchecked to the parsing overload.
    /// </summary>
    public static Skill GetSkillData(string code)
    {
        if (string.Empty == code) return null;
        if (code == null) return null;

        MstSkill sq = MstSkill.FindByCode(code);

        return GetSkillData(sq);
    }

    /// <summary>
    /// Turns up to six parameter strings into numbers, each with a kind flag. A '#' marks a fixed
    /// value (type 0), a '%' a rate (type 1) and a '&amp;' a state value (type 2). The markers are
    /// tested in that order, so the first match decides, and only the text before the marker is
    /// parsed. Examples: "25%" gives value 25, type 1; "10" with no marker gives 10, type 0.
    /// </summary>
    public static Skill GetSkillData(MstSkill sk)
    {
        float[] paramValue = new float[Skill.PARAM_MAX];
        int[] paramType = new int[Skill.PARAM_MAX];

        string[] pk = null;
        string val = null;

        for (int i = 0; i < Skill.PARAM_MAX; i++)
        {
            if (i == 0)
            {
                val = sk.ParamValue1;
            }
            else if (i == 1)
            {
                val = sk.ParamValue2;
            }
            else if (i == 2)
            {
                val = sk.ParamValue3;
            }
            else if (i == 3)
            {
                val = sk.ParamValue4;
            }
            else if (i == 4)
            {
                val = sk.ParamValue5;
            }
            else if (i == 5)
            {
                val = sk.ParamValue6;
            }

            // A null parameter string leaves this slot at value 0 and type 0.
            paramValue[i] = 0;
            paramType[i] = 0;

            if (val == null)
            {
                continue;
            }

            // Used when the string has no marker, so the whole string is parsed.
            pk = new string[] { val };
            if (0 <= val.IndexOf('#'))
            {
                // 固定値
                paramType[i] = 0;
                pk = val.Split('#');
            }
            else if (0 <= val.IndexOf('%'))
            {
                // 割合
                paramType[i] = 1;
                pk = val.Split('%');
            }
            else if (0 <= val.IndexOf('&'))
            {
                // 状態（攻撃・防御Lvとか）
                paramType[i] = 2;
                pk = val.Split('&');
            }

            if (pk == null)
            {
                print(sk);
            }
            // float.Parse uses the current culture and throws FormatException for text that is not
            // a number. That includes an empty string, or one that starts with its marker, such as
            // "%5", whose first split part is empty.
            paramValue[i] = float.Parse(pk[0]);
        }

        // The Skill constructor reads paramValue and paramType at indexes 0..5, so Skill.PARAM_MAX
        // must be at least 6.
        Skill sill = new Skill(
            sk.Name,sk.Code,  sk.Description, sk.Level, sk.EffectType,
            sk.AddEffectType,
            sk.MstSkillSpecialCode,
            (float)sk.Duration,
            (float)sk.Probability,
            sk.Target, sk.CondWho, sk.CondWhat, (float)sk.CondValue, sk.CondCompare, 0,

            sk.ParamType1, paramValue[0], paramType[0],
            sk.ParamType2, paramValue[1], paramType[1],
            sk.ParamType3, paramValue[2], paramType[2],
            sk.ParamType4, paramValue[3], paramType[3],
            sk.ParamType5, paramValue[4], paramType[4],
            sk.ParamType6, paramValue[5], paramType[5]);

        return sill;
    }


    /// <summary>
    /// 特殊技金額情報を取得する
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public static Special GetSpecialData(string code)
    {
        if (string.Empty == code) return null;
        if (code == null) return null;

        MstSkillSpecial sq = MstSkillSpecial.FindByCode(code);

        return GetSkillSpecialData(sq);
    }

    /// <summary>
    /// 特殊技金額情報を取得する
    /// </summary>
    /// <param name="sk"></param>
    /// <returns></returns>
    public static Special GetSkillSpecialData(MstSkillSpecial sk)
    {
        float[] paramValue = new float[Special.PARAM_MAX];
        int[] paramType = new int[Special.PARAM_MAX];

        string[] pk = null;
        string val = null;

        for (int i = 0; i < Special.PARAM_MAX; i++)
        {
            if (i == 0)
            {
                val = sk.ParamValue1;
            }
            else if (i == 1)
            {
                val = sk.ParamValue2;
            }
            else if (i == 2)
            {
                val = sk.ParamValue3;
            }
            else if (i == 3)
            {
                val = sk.ParamValue4;
            }
            else if (i == 4)
            {
                val = sk.ParamValue5;
            }
            else if (i == 5)
            {
                val = sk.ParamValue6;
            }

            paramValue[i] = 0;
            paramType[i] = 0;

            if (val == null)
            {
                continue;
            }

            pk = new string[] { val };
            if (0 <= val.IndexOf('#'))
            {
                // 固定値
                paramType[i] = 0;
                pk = val.Split('#');
            }
            else if (0 <= val.IndexOf('%'))
            {
                // 割合
                paramType[i] = 1;
                pk = val.Split('%');
            }
            else if (0 <= val.IndexOf('&'))
            {
                // 状態（攻撃・防御Lvとか）
                paramType[i] = 2;
                pk = val.Split('&');
            }
            // Throws FormatException for text that is not a number, just as in GetSkillData.
            paramValue[i] = float.Parse(pk[0]);
        }

        // Indexes 0..5 are read here too, so Special.PARAM_MAX must be at least 6.
        Special sill = new Special(
            sk.Name, sk.Code, sk.Description,sk.AddEffectType,
            sk.InvokeStartAt,
            sk.InvokeEndAt,
            sk.TargetTimelineType,
            sk.TargetEnemyCode,
            sk.TargetEnemyFamily,
            sk.TargetEnemySpecies,
            sk.TargetElementType,
            sk.TargetEffectType,

            sk.ParamType1, paramValue[0], paramType[0],
            sk.ParamType2, paramValue[1], paramType[1],
            sk.ParamType3, paramValue[2], paramType[2],
            sk.ParamType4, paramValue[3], paramType[3],
            sk.ParamType5, paramValue[4], paramType[4],
            sk.ParamType6, paramValue[5], paramType[5]);

        return sill;
    }

    /// <summary>
    /// Returns null until a setter stores a princess. The princess helpers below read its members,
    /// so they throw NullReferenceException in that case.
    /// </summary>
    public static Princess GetPrincess()
    {
        return m_Princess;
    }

    public static string GetPrincessBlessUrl()
    {
        return m_Princess.BlessAssetBundleUrl;
    }


    /// <summary>
    /// Builds a fresh Skill from the princess's Bless through GetSkillData on every call; nothing
    /// is cached.
    /// </summary>
    public static Skill GetPrincessSkill()
    {
        return BattleData.GetSkillData(m_Princess.Bless);
    }


    public static string GetPtincessText()
    {
        return m_Princess.MstPrincess.BattleText;
    }

    public static int GetPtincessNumber()
    {
        return m_Princess.GetPrincessNumber();
    }

    /// <summary>
    /// Returns the single shared ResultData instance, filled by the most recent setter call.
    /// </summary>
    public static ResultData GetResultData()
    {
        return m_ResultData;
    }

}
