/*
 * Builds battle objects either from a quest response sent by the server or from a saved battle
 * snapshot, and stores them through BattleData. Each public entry first sets BattleData.Restart.
 * It then builds the party units, the helper, the enemies, the stage and the BattleInfo, and
 * passes them in one call to SetSData (new or reset quest) or RestartSetData (resume). The enemy
 * units, BattleInfo.DropItem and the stage's enemy codes and positions are all filled from
 * data.Enemies in the same order, so one index refers to one placed enemy across them. Party and
 * helper spawn points are fixed vectors, not server data.
 */
using UnityEngine;

public class BattleDataLoader:MonoBehaviour
{
    /// <summary>
    /// Three fixed party spawn points handed to every Stage built from a response;
    /// HelperUnitPostion is passed beside them, and every y is 0.
    /// </summary>
    private static Vector3[] PartyUnitPostion = new Vector3[]{
        new Vector3(1.7f,0f,-1.3f),
        new Vector3(-0.75f,0f,-5.0f),
        new Vector3(-2.7f,0f,0.5f)
    };
    private static Vector3 HelperUnitPostion = new Vector3(-4.7f,0f,-2.7f);

    /// <summary>
    /// Starts a new quest. Restart is cleared first, then the helpers build the party, the helper,
    /// the enemies, the stage and the info, all from the same response data. A null party throws
    /// ApplicationError from the party loader, but only when the response lists at least one
    /// member.
    /// </summary>
    public static void LoardData(Party party, Belrador.System.API.QuestStartResponse response)
    {
        Belrador.System.API.QuestStartResponse.ResponseData data = response.Data;
        BattleData.Restart = false;

        // キャラクターデータの生成
        Unit[] charaUnit = LoadBattlePartyUnitData(party, data);

        // 助っ人ユニットデータの生成
        Unit helperUnit = LoadBattleReinforcementUnitData(data);

        // エネミーデータの生成
        Unit[] enemy = LoadBattleEnemyData(data);

        // ステージデータの作成
        Stage stage = LoadBattleStageData(data);

        // プリンセスデータの作成
        Princess princess = data.Princess;

        // バトルインフォデータの作成
        BattleInfo info = LoadBattelInfo(data);

        // 全データの格納
        BattleData.SetSData(stage, charaUnit, helperUnit, enemy, princess, info);
    }

    /// <summary>
    /// Reset variant of the load. Its QuestsResetResponse data goes to helpers declared for
    /// QuestStartResponse.ResponseData, so it must convert to that type. The only difference from a
    /// new quest is that IsSandTime is set true after LoadBattelInfo sets it false.
    /// </summary>
    public static void LoardData(Party party, Belrador.System.API.QuestsResetResponse response)
    {
        Belrador.System.API.QuestsResetResponse.ResponseData data = response.Data;
        BattleData.Restart = false;

        // キャラクターデータの生成
        Unit[] charaUnit = LoadBattlePartyUnitData(party, data);

        // 助っ人ユニットデータの生成
        Unit helperUnit = LoadBattleReinforcementUnitData(data);

        // エネミーデータの生成
        Unit[] enemy = LoadBattleEnemyData(data);

        // ステージデータの作成
        Stage stage = LoadBattleStageData(data);

        // プリンセスデータの作成
        Princess princess = data.Princess;

        // バトルインフォデータの作成
        BattleInfo info = LoadBattelInfo(data);

        // 砂時計の有無
        info.IsSandTime = true;

        // 全データの格納
        BattleData.SetSData(stage, charaUnit, helperUnit, enemy, princess, info);
    }
    
    /// <summary>
    /// Time and BattleTime both start at the quest time limit. DefeatedEnemies is sized to the
    /// enemy count with every entry null, BlessGauge starts at 0, and IsSandTime and IsContinue
    /// start false. QuestName joins the name and mode with one space, so "Cave" and "Hard" give
    /// "Cave Hard".
    /// </summary>
    private static BattleInfo LoadBattelInfo(Belrador.System.API.QuestStartResponse.ResponseData data)
    {
        BattleInfo info = new BattleInfo();

        info.ID = data.BattleHistoryId;
        info.Time = data.MstQuest.TimeLimit;
        info.BattleTime = data.MstQuest.TimeLimit;
        info.ClearType = data.MstQuest.ClearConditionType;
        info.ClearValue = (float)data.MstQuest.ClearConditionValue;
        info.QuestType = data.MstQuest.QuestType;
        info.QuestCode = data.MstQuestCode;
        info.ClearLabel = data.MstQuest.ClearConditionString;

        // Holds one drop record per enemy, in data.Enemies order, so DropItem[i] belongs to the
        // enemy unit at index i.
        info.DropItem = new BattleInfo.Drop[data.Enemies.Length];
        for(var i=0;i<data.Enemies.Length;++i)
        {
            info.DropItem[i] = new BattleInfo.Drop();
            info.DropItem[i].PlacementCode = data.Enemies[i].PlacementCode;
            info.DropItem[i].DropType = data.Enemies[i].Drops.DropType;
            info.DropItem[i].DropStatusItem = data.Enemies[i].Drops.DropStatusItem;
            info.DropItem[i].DropGold = data.Enemies[i].Drops.DropGold;
        }

        info.QuestName = string.Format("{0} {1}", data.MstQuest.Name, data.MstQuest.ModeName);
        info.BattleShortStoryCode = data.MstQuest.BattleShortStoryCode;
        info.ShortStoryCode = data.MstQuest.UIShortStoryCode;

        info.AfterBattleShortStoryCode = data.MstQuest.AfterBattleShortStoryCode;
        info.AfterShortStoryCode = data.MstQuest.AfterUIShortStoryCode;

        info.HelperUserID = data.Reinforcement.UserId;
        info.BlessGauge = 0;
        info.DefeatedEnemies = new string[data.Enemies.Length];
        info.IsSandTime = false;
        info.IsContinue = false;
        info.BattleSkill = new BattleSkill();

        return info;
    }

    // パーティデータの作成
    private static Unit[] LoadBattlePartyUnitData(Party party, Belrador.System.API.QuestStartResponse.ResponseData data)
    {
        // The array has one slot per member, but each unit goes to slot PartyOrder - 1, not slot
        // i. PartyOrder 1..N fills slots 0..N-1. A repeated order overwrites the earlier unit and
        // leaves another slot null, and an order above N throws IndexOutOfRangeException.
        Unit[] unit = new Unit[data.PartyMembers.Length];

        for (int i = 0; i < data.PartyMembers.Length; i++)
        {

            Belrador.System.API.Common.UnitInfo unitInfo = data.PartyMembers[i].Unit;

            int partyOrder = data.PartyMembers[i].PartyOrder - 1;

            //アビリティデータ
            EntrySkill entryskill = new EntrySkill(
                unitInfo.MstUnit.AttackSkillCodes.Default,
                unitInfo.MstUnit.AttackSkillCodes.Combo,
                unitInfo.MstUnit.AttackSkillCodes.Run,
                unitInfo.MstUnit.DefenseSkillCodes.Default,
                unitInfo.MstUnit.DefenseSkillCodes.Cure,
                unitInfo.JobSkillCode,
                unitInfo.LeaderSkillCode);

            //パラメータデータ
            Parameter param = new Parameter(unitInfo.Lv,
                unitInfo.MstUnit.Cost,
                unitInfo.Attack,
                unitInfo.Defense,
                unitInfo.Hp,
                unitInfo.Speed,
                unitInfo.MstUnit.SpGauge);

            //属性データ
            AttributeData attr = new AttributeData(
                unitInfo.MstUnit.MstJob.Id,
                Unit.KIND_MAX.PC,
                Unit.RACE_MAX.NORMAL,
                unitInfo.MstUnit.Rarity,
                unitInfo.MstUnit.ElementType,
                unitInfo.ElementLv,
                (int)BattleUtility.UNIT_TYPE.NORMAL);

            // The null party check sits inside the loop, so it throws only when the response lists
            // at least one member; with no members an empty array is returned.
            if (party != null)
            {
                // The unit is taken from the party by id rather than built anew like the helper
                // and enemies. If GetMemberById returned null, the Override call below would throw
                // NullReferenceException.
                unit[partyOrder] = party.GetMemberById(unitInfo.Id);

                // 渡されたPartyが参照しているデータを使って渡されたidのデータをoverrideする。
                unit[partyOrder].Override(
                    unitInfo.MstUnit.FirstName,
                    unitInfo.MstUnit.LastName,
                    unitInfo.MstUnit.BundleName,
                    unitInfo.MstUnitCode,
                    unitInfo.MstUnit.BattleAICode,
                    entryskill,
                    attr,
                    param);
            }
            else
            {
                throw new Belrador.System.Exception.ApplicationError("クエスト開始に必要なパーティ情報がnullです。");
            }

            // Weapon is set from the response only when it carries an item code.
            if (unitInfo.WeaponInfo.MstItemCode != null)
            {
                unit[partyOrder].Weapon = unitInfo.WeaponInfo.ToWeapon();
            }

            // Only the member with PartyOrder 1 is marked leader, and that member always lands in
            // slot 0.
            if (data.PartyMembers[i].PartyOrder == 1)
            {
                unit[partyOrder].Leader = true;
            }

            Debug.Log("*** units[" + partyOrder + "] = " + unit[partyOrder]);
        }


        return unit;
    }

    // 助っ人ユニットのデータ生成
    private static Unit LoadBattleReinforcementUnitData(Belrador.System.API.QuestStartResponse.ResponseData data)
    {
        Unit unit;

        Reinforcement s_r = data.Reinforcement;

        //アビリティデータ
        EntrySkill entryskill = new EntrySkill(
            s_r.MstUnit.AttackSkillCodes.Default,
            s_r.MstUnit.AttackSkillCodes.Combo,
            s_r.MstUnit.AttackSkillCodes.Run,
            s_r.MstUnit.DefenseSkillCodes.Default,
            s_r.MstUnit.DefenseSkillCodes.Cure,
            s_r.JobSkillCode,
            s_r.LeaderSkillCode);

        //パラメータデータ
        Parameter param = new Parameter(s_r.UnitLv,
                                        s_r.MstUnit.Cost,
                                        s_r.Attack,
                                        s_r.Defense,
                                        s_r.Hp,
                                        (float)s_r.Speed,
                                        s_r.MstUnit.SpGauge);

        //属性データ
        AttributeData attr = new AttributeData(
            s_r.MstUnit.MstJob.Id, 
            Unit.KIND_MAX.PC,
            Unit.RACE_MAX.NORMAL,
            s_r.MstUnit.Rarity, 
            s_r.MstUnit.ElementType, 
            s_r.ElementLv,
            (int)BattleUtility.UNIT_TYPE.NORMAL);

        // Unlike party units, the helper is a new Unit. The weapon item code goes to the
        // constructor even when null, and the Weapon object is attached below only for a non-null
        // code.
        unit = new Unit(s_r.MstUnit.FirstName, s_r.MstUnit.LastName,
            s_r.MstUnit.BundleName, s_r.MstUnitCode,
            s_r.WeaponInfo.MstItemCode,
            s_r.MstUnit.BattleAICode,
            entryskill, param, attr,
            s_r.UnitId);

        //装備武器は、アイテムコードが存在する場合のみ装着
        if (s_r.WeaponInfo.MstItemCode != null)
        {
            unit.Weapon = s_r.WeaponInfo.ToWeapon();
        }

        // Marks the unit as the reinforcement; Friend is copied from the response.
        unit.Helper = true;

        unit.Friend = s_r.Friend;

        Debug.Log("*** reinforcement unit = " + unit);

        return unit;
    }

    private static Unit[] LoadBattleEnemyData(Belrador.System.API.QuestStartResponse.ResponseData data)
    {
        // Enemies keep response order, which also fixes their index in BattleInfo.DropItem and in
        // the Stage's enemy code and position arrays.
        Unit[] unit = new Unit[data.Enemies.Length];
        for (int i = 0; i < unit.Length; i++)
        {
            Belrador.System.API.QuestStartResponse.ResponseData.Enemy rd_e = data.Enemies[i];

            //アビリティデータ
            EntrySkill entryskill = new EntrySkill(
                rd_e.MstEnemy.AttackSkillCodes.Default,
                rd_e.MstEnemy.AttackSkillCodes.Combo,
                rd_e.MstEnemy.AttackSkillCodes.Run,
                rd_e.MstEnemy.DefenseSkillCode,
                string.Empty,
                rd_e.MstEnemy.MstSkillCode,
                string.Empty);

            //パラメータデータ
            Parameter param = new Parameter(0, 0,
                                            rd_e.EnemyParameters.Attack,
                                            rd_e.EnemyParameters.Defense,
                                            rd_e.EnemyParameters.Hp,
                                            (float)rd_e.EnemyParameters.Speed,
                                            0);

            //属性データ
            AttributeData attr = new AttributeData(
                Unit.JOB_MAX.NONE,
                rd_e.MstEnemy.Family,
                rd_e.MstEnemy.Species,
                Unit.RARE.NULL, 
                rd_e.MstEnemy.ElementType,
                1,
                rd_e.MstEnemy.EnemyType);

            // Enemy level, cost and SP gauge are 0, rarity is NULL and element level is 1. The
            // cure and leader skill slots are empty strings and no weapon code is given. The
            // placement code passed last is the same one stored in the enemy's DropItem entry.
            unit[i] = new Unit(rd_e.MstEnemy.Name, string.Empty,
                rd_e.MstEnemy.BundleName, rd_e.MstEnemyCode, null, rd_e.MstEnemy.BattleAiCode,
                entryskill, param, attr,
                rd_e.PlacementCode);

            // Used only for the log line; spawn positions, including Y, reach the battle through
            // LoadBattleStageData.
            Vector3 posi = new Vector3(rd_e.X, 0, rd_e.Z);

            Debug.Log("*** enemies[" + i + "](" + posi + ":" + rd_e.Y + ") = " + unit[i] );
        }

        return unit;
    }

    private static Stage LoadBattleStageData(Belrador.System.API.QuestStartResponse.ResponseData data)
    {
        Belrador.System.API.QuestStartResponse.ResponseData.Enemy[] rd_enemies = data.Enemies;

        string[] enemy_code = new string[rd_enemies.Length];
        Vector3[] posi = new Vector3[enemy_code.Length];
        // Each enemy code and its X, Y, Z placement share the data.Enemies index, so enemy 2's
        // code and position both sit at index 2.
        for (int e = 0; e < rd_enemies.Length; ++e)
        {
            enemy_code[e] = rd_enemies[e].MstEnemyCode;
            posi[e] = new Vector3(rd_enemies[e].X, rd_enemies[e].Y, rd_enemies[e].Z);
        }

        // The stage record is looked up by code and its fields are read at once, with no null
        // check.
        MstStage mst_stage = MstStage.FindByCode( data.MstStageCode );
        Stage stage = new Stage(mst_stage.Name, mst_stage.BundleName, mst_stage.Code,
                                         mst_stage.TimelineType, mst_stage.Weather_type, enemy_code,
                                         posi, PartyUnitPostion, HelperUnitPostion, 0);
        Debug.Log("*** stage: " + stage );

        return stage;
    }

    /// <summary>
    /// Resumes a saved battle. Restart is set true, the units are rebuilt from the save, and the
    /// stage and BattleInfo objects come straight from the save. The princess is taken from the
    /// current user through DataManager rather than from the save.
    /// </summary>
    public static void RestartLoardData(BattleSaveData data)
    {
        BattleData.Restart = true;

        //キャラクターデータの生成
        Unit[] charaUnit = RestartLoadBattlePartyUnitData(data);

        //助っ人ユニットデータの生成
        Unit helperUnit = RestartLoadBattleReinforcementUnitData(data);

        //エネミーデータの生成
        Unit[] enemy = RestartLoadBattleEnemyData(data);

        //ステージデータの作成
        Stage stage = data.StageData;

        //プリンセスデータの作成
        Princess princess = DataManager.Instance.User.Princess;

        //バトルインフォデータの作成
        BattleInfo info = data.InfoData;
        // Both short-story codes are cleared on the restored info, so the resumed battle carries
        // neither.
        info.BattleShortStoryCode = null;
        info.ShortStoryCode = null;


        //全データの格納
        BattleData.RestartSetData(stage, charaUnit, helperUnit, enemy, princess, info);
    }

    //-----一時停止からの再開の時に使う
    private static Unit[] RestartLoadBattlePartyUnitData(BattleSaveData data)
    {
        // Null save entries are skipped and leave null at the same index, which RestartSetData
        // stores as an empty party slot.
        Unit[] unit = new Unit[data.PartyUnitData.Length];

        for (int i = 0; i < data.PartyUnitData.Length; i++)
        {

            if (data.PartyUnitData[i] == null) continue;

            BattleSaveData.UnitData data_party = data.PartyUnitData[i];

            //アビリティデータ
            EntrySkill entryskill = new EntrySkill(
                data_party.EntrySkill[BattleSaveData.ENTRY_SKILL.ATTACK],
                data_party.EntrySkill[BattleSaveData.ENTRY_SKILL.ATTACK_COMBO],
                data_party.EntrySkill[BattleSaveData.ENTRY_SKILL.ATTACK_RUN],
                data_party.EntrySkill[BattleSaveData.ENTRY_SKILL.DEFENSE],
                data_party.EntrySkill[BattleSaveData.ENTRY_SKILL.DEFENSERECOVER],
                data_party.EntrySkill[BattleSaveData.ENTRY_SKILL.JOB],
                data_party.EntrySkill[BattleSaveData.ENTRY_SKILL.LEADER]);

            //パラメータデータ
            Parameter param = new Parameter(data_party.Level, data_party.Cost,
                                            data_party.Attack, data_party.Defense,
                                            data_party.MaxHitPoint, data_party.MoveSpeed, data_party.SpGauge);

            //属性データ
            AttributeData attr = new AttributeData(
                data_party.Job, Unit.KIND_MAX.PC,
                Unit.RACE_MAX.NORMAL, data_party.RareRank, 
                data_party.Element,
                data_party.ElementLevel, (int)BattleUtility.UNIT_TYPE.NORMAL);

            // Beyond the unit id, this passes false and LevelMax, which the helper and enemy
            // rebuilds do not pass.
            unit[i] = new Unit(data_party.FirstName, data_party.LastName,
                data_party.LoadName, data_party.Code,
                null, data_party.AICode,
                entryskill, param, attr,
                data_party.ID, false, data_party.LevelMax);

            //武器はアイテムがついてた場合以外つけない
            if (data_party.Weapon_Data != null)
            {
                BattleSaveData.UnitData.WeaponData weapon = data_party.Weapon_Data;

                // The weapon is rebuilt from saved fields alone. The two null arguments and the
                // trailing zeros are the same for every restored weapon.
                unit[i].Weapon = new Weapon(weapon.Id, null,
                    null, weapon.Code, weapon.Element, weapon.ElementLevel, weapon.Level,
                    weapon.Attack, weapon.Skill, 0, 0, 0, 0, 0);
            }

            unit[i].Helper = data_party.Helper;
            unit[i].Friend = data_party.Friend;
            unit[i].Leader = data_party.Leader;
            // The saved current status is restored as a whole. The next line then forces its Look
            // to LEFT, so the saved facing is not kept.
            unit[i].NowStatus = data_party.NowStatus;
            unit[i].NowStatus.Look = Status.LOOK.LEFT;
            // Exp is restored only for party units, not for the helper or enemies.
            unit[i].Exp = data_party.Exp;

            Debug.Log("*** restart party unit = " + unit[i].GetName() + "," + unit[i].NowStatus.HitPoint);
        }

        return unit;
    }

    private static Unit RestartLoadBattleReinforcementUnitData(BattleSaveData data)
    {
        Unit unit;

        // HelperUnitData is read directly, so a null entry throws NullReferenceException at the
        // first field access.
        BattleSaveData.UnitData unit_data = data.HelperUnitData;

        //アビリティデータ
        EntrySkill entryskill = new EntrySkill(
            unit_data.EntrySkill[BattleSaveData.ENTRY_SKILL.ATTACK],
            unit_data.EntrySkill[BattleSaveData.ENTRY_SKILL.ATTACK_COMBO],
            unit_data.EntrySkill[BattleSaveData.ENTRY_SKILL.ATTACK_RUN],
            unit_data.EntrySkill[BattleSaveData.ENTRY_SKILL.DEFENSE],
            unit_data.EntrySkill[BattleSaveData.ENTRY_SKILL.DEFENSERECOVER],
            unit_data.EntrySkill[BattleSaveData.ENTRY_SKILL.JOB],
            unit_data.EntrySkill[BattleSaveData.ENTRY_SKILL.LEADER]);

        //パラメータデータ
        Parameter param = new Parameter(unit_data.Level, unit_data.Cost,
                                        unit_data.Attack, unit_data.Defense,
                                        unit_data.MaxHitPoint, unit_data.MoveSpeed, unit_data.SpGauge);

        //属性データ
        AttributeData attr = new AttributeData(
            unit_data.Job, Unit.KIND_MAX.PC,
            Unit.RACE_MAX.NORMAL, unit_data.RareRank, 
            unit_data.Element,
            unit_data.ElementLevel, (int)BattleUtility.UNIT_TYPE.NORMAL);

        // Built with the shorter constructor, so no LevelMax is passed, and Exp is not restored
        // afterward.
        unit = new Unit(unit_data.FirstName, unit_data.LastName,
            unit_data.LoadName, unit_data.Code,
            null, unit_data.AICode,
            entryskill, param, attr,
            unit_data.ID);

        //武器はアイテムがついてた場合以外つけない
        if (unit_data.Weapon_Data != null)
        {
            BattleSaveData.UnitData.WeaponData weapon = unit_data.Weapon_Data;

            unit.Weapon = new Weapon(weapon.Id, null,
                null, weapon.Code, weapon.Element, weapon.ElementLevel, weapon.Level,
                weapon.Attack, weapon.Skill, 0, 0, 0, 0, 0);
        }

        unit.Helper = unit_data.Helper;
        unit.Friend = unit_data.Friend;
        unit.Leader = unit_data.Leader;
        // Restores the status and then faces the helper LEFT, as with party units.
        unit.NowStatus = unit_data.NowStatus;
        unit.NowStatus.Look = Status.LOOK.LEFT;

        Debug.Log("*** restart reinforcement unit = " + unit.GetName());

        return unit;
    }

    private static Unit[] RestartLoadBattleEnemyData(BattleSaveData data)
    {
        // Null save entries stay null at their index, which SetParam-free RestartSetData keeps
        // as-is in its enemy array.
        Unit[] unit = new Unit[data.EnemyUnitData.Length];
        for (int i = 0; i < unit.Length; i++)
        {
            BattleSaveData.UnitData unit_data = data.EnemyUnitData[i];

            //データがnullの場合はだめです
            if (unit_data == null) continue; 

            //アビリティデータ
            EntrySkill entryskill = new EntrySkill(
                unit_data.EntrySkill[BattleSaveData.ENTRY_SKILL.ATTACK],
                unit_data.EntrySkill[BattleSaveData.ENTRY_SKILL.ATTACK_COMBO],
                unit_data.EntrySkill[BattleSaveData.ENTRY_SKILL.ATTACK_RUN],
                unit_data.EntrySkill[BattleSaveData.ENTRY_SKILL.DEFENSE],
                unit_data.EntrySkill[BattleSaveData.ENTRY_SKILL.DEFENSERECOVER],
                unit_data.EntrySkill[BattleSaveData.ENTRY_SKILL.JOB],
                unit_data.EntrySkill[BattleSaveData.ENTRY_SKILL.LEADER]);

            //パラメータデータ
            Parameter param = new Parameter(unit_data.Level, unit_data.Cost,
                                            unit_data.Attack, unit_data.Defense,
                                            unit_data.MaxHitPoint, unit_data.MoveSpeed, unit_data.SpGauge);

            //属性データ
            AttributeData attr = new AttributeData(
                unit_data.Job, unit_data.Kind,
                unit_data.Race, unit_data.RareRank, 
                unit_data.Element,
                unit_data.ElementLevel, unit_data.Type);

            // Kind, Race and Type come from the save, and the placement code identifies the unit
            // as in a fresh load.
            unit[i] = new Unit(unit_data.FirstName, unit_data.LastName,
                unit_data.LoadName, unit_data.Code,
                null, unit_data.AICode,
                entryskill, param, attr,
                unit_data.placementCode);

            unit[i].NowStatus = unit_data.NowStatus;
            // Restored enemies face RIGHT, opposite to the restored party and helper.
            unit[i].NowStatus.Look = Status.LOOK.RIGHT;

            Debug.Log("*** enemies[" + i + "] = " + unit[i].GetName());
        }

        return unit;
    }
}
