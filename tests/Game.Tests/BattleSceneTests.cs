using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Belrador.System.API;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle opened from a quest start, with the packages that the title downloaded. The scenes'
/// own objects (loading screen, battle main, UI, common effects, camera) are built as the host
/// would; the battle logo's animation events are sent as its clip would.
/// </summary>
public class BattleSceneTests : ScreenTests
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static GameObject Child(Component parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent == null ? null : parent.transform;
        return go;
    }

    /// <summary>
    /// The scene's references: each empty serialized object or component field gets an object of
    /// its own below c (holding that component, whose fields are filled the same way; a Motion with
    /// the Animator it drives), unless that type is already being filled further up.
    /// </summary>
    static T Wire<T>(T c) where T : Component
    {
        return (T)Wire(c, new HashSet<Type>());
    }

    static Component Wire(Component c, HashSet<Type> filling)
    {
        filling.Add(c.GetType());
        for (Type t = c.GetType(); t.Assembly == typeof(BattleMain).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) != null)
                {
                    continue;
                }
                if (f.FieldType == typeof(GameObject))
                {
                    f.SetValue(c, Child(c, f.Name));
                }
                else if (typeof(Component).IsAssignableFrom(f.FieldType))
                {
                    GameObject go = Child(c, f.Name);
                    if (typeof(Motion).IsAssignableFrom(f.FieldType))
                    {
                        go.AddComponent<Animator>();
                    }
                    Component part = go.AddComponent(f.FieldType);
                    f.SetValue(c, filling.Contains(f.FieldType) ? part : Wire(part, filling));
                }
            }
        }
        filling.Remove(c.GetType());
        return c;
    }

    static T Scene<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    /// <summary>The battle scene and the scenes it adds (UI, common effects), inactive until all is set.</summary>
    static BattleMain BattleScene()
    {
        BattleMain main = Scene<BattleMain>("BattleMain");
        Camera camera = Child(Child(null, "CameraRig").transform, "Main Camera").AddComponent<Camera>();
        camera.tag = "MainCamera";

        BattleTotalUI total = Scene<BattleTotalUI>("BattleTotalUI");
        BattleUI ui = Child(total, "BattleUI").AddComponent<BattleUI>();
        Host.Set(total, "m_BattleUI", ui);
        Host.Set(total, "m_BattleUIPause", Wire(Child(total, "BattleUIPause").AddComponent<BattleUIPause>()));
        OperationPanel operation = Child(ui, "OperationPanel").AddComponent<OperationPanel>();
        Host.Set(operation, "m_UnitIconPanel", Array.ConvertAll(new int[5], i => Wire(Child(operation, "UnitIconPanel").AddComponent<UnitIconPanel>())));
        Host.Set(ui, "m_OperationPanel", Wire(operation));
        OrderPanel order = Child(ui, "OrderPanel").AddComponent<OrderPanel>();
        Host.Set(order, "m_Commnad", Array.ConvertAll(new int[5], i => Child(order, "Command")));
        Host.Set(order, "m_CommnaSelect", Array.ConvertAll(new int[5], i => Child(order, "CommandSelect")));
        Host.Set(ui, "m_OrderPanel", Wire(order));
        StageIcon stageIcon = Child(ui, "StageIcon").AddComponent<StageIcon>();
        Host.Set(stageIcon, "stagename", new[] { "001", "002" });
        Host.Set(stageIcon, "stageicon", new[] { "stage_001", "stage_002" });
        Host.Set(stageIcon, "stagetimeicon", new[] { "morning", "noon" });
        Host.Set(stageIcon, "stageweathericon", new[] { "fine" });
        Host.Set(ui, "m_StageIcon", Wire(stageIcon));
        Wire(ui);

        BattleCommon common = Scene<BattleCommon>("BattleCommon");
        StatusIcon statusIcon = Child(common, "StatusIcon").AddComponent<StatusIcon>();
        Host.Set(statusIcon, "m_Balloon", Wire(Child(statusIcon, "Balloon").AddComponent<BalloonMotion>()).gameObject);
        Host.Set(common, "m_StatusIcon", statusIcon);
        Host.Set(common, "m_DamageObj", Child(common, "DamageObj").AddComponent<DamageFont>().gameObject);
        // The finish and hit effects are prefabs that the battle clones, not in the scene itself.
        GameObject effect = Child(common, "Effect");
        effect.SetActive(false);
        effect.AddComponent<BattleParticle>();
        Host.Set(common, "m_FinishEffect", effect);
        Host.Set(common, "m_HitEffect", Array.ConvertAll(new int[4], i => effect));
        foreach (string bar in new[] { "HPBar1", "HPBar2", "HPBar3" })
        {
            Child(Child(common, bar).transform, "Gauge");
        }
        Wire(common);

        foreach (Component root in new Component[] { main, total, common })
        {
            root.gameObject.SetActive(true);
        }
        return main;
    }

    /// <summary>
    /// A player as the title leaves one, past the tutorial (an unfinished one plays the battle
    /// tutorial, whose scene is not here), then a quest start of Q_1_1_1 (or the given quest, with
    /// every quest opened) with party 1 and a helper, opened as the party screen and the loading
    /// screen open it, up to the battle's START (or the given step).
    /// </summary>
    static BattleMain OpenBattle(string quest = "Q_1_1_1", string until = "START")
    {
        Host.Player(999);
        Login.Call<DebugOpenAllQuestsResponse>(cb => Server.Instance.DebugOpenAllQuests(1, cb));
        Party party = Login.Call<Party[]>(cb => DataManager.Instance.GetPartyList(cb))[0];
        QuestStartResponse res = Login.Call<QuestStartResponse>(cb => Server.Instance.QuestsStart(quest, 1, 2001, cb, null));
        // What the party screen does with the answer.
        AssetBundleManager.UnloadAll();
        PersistentAssetLoader.DeleteOnDemandUnzipCache();
        BattleDataLoader.LoardData(party, res);
        SysLoad.SceneLoad("Battleloading");
        Login.Wait(() => Application.loadedLevelName == "Battleloading");
        Loading loading = Scene<Loading>("Loading");
        Host.Set(loading, "m_Buck", Child(loading, "Back"));
        loading.gameObject.SetActive(true);
        Login.Wait(() => Application.loadedLevelName == "BattleMain");

        BattleMain main = BattleScene();
        Wait(main, until);
        return main;
    }

    static void Wait(BattleMain main, string sequence)
    {
        Login.Wait(() => Host.Get<object>(main, "m_Sequence").ToString() == sequence);
    }

    /// <summary>The battle logo's clip brings the battle to PLAY.</summary>
    static void Play(BattleMain main)
    {
        Host.Clip(Host.Get<Motion>(UnityEngine.Object.FindObjectOfType<BattleCommon>(), "m_QuestLogoDirection"));
        Wait(main, "PLAY");
    }

    /// <summary>The first enemy on the field.</summary>
    static UnitMain FirstEnemy(BattleMain main)
    {
        return Array.Find(main.GetEnemyUnit(), e => e != null && e.gameObject.activeSelf);
    }

    /// <summary>
    /// The attacker's attack skill, set on its attack line as its attack sets it; the physics host
    /// then hands the line the target's MainData collider that it overlaps.
    /// </summary>
    static void Hit(UnitMain attacker, UnitMain target)
    {
        UnitAttackCollsion line = attacker.transform.Find("MainData/AttackLine").GetComponent<UnitAttackCollsion>();
        attacker.Unit.NowStatus.NowSkill = attacker.Unit.NowStatus.AttackSkill;
        line.SendMessage("SetDamageSkill", attacker.Unit.NowStatus.NowSkill);
        line.SendMessage("OnTriggerStay", target.transform.Find("MainData").GetComponent<Collider>());
    }

    [Fact]
    public void AQuestStartLoadsTheBattleFromTheDownloadedPackagesAndAfterTheLogoTheUnitsMove()
    {
        BattleMain main = OpenBattle();
        UnitMain[] units = main.GetCharacterUnit();
        Assert.Equal(new[] { "UNIT_001", "UNIT_002", "UNIT_004", "UNIT_003" }, Array.ConvertAll(units[..4], u => u.Unit.Code));
        Assert.NotNull(units[0].transform.Find("MainData/Weapon").GetComponentInChildren<WeaponMain>());
        Assert.Null(units[0].transform.Find("MainData/Weapon/WeaponDefault"));
        Assert.Equal(new[] { "ENEMY_001", "ENEMY_002" }, Array.ConvertAll(main.GetEnemyUnit()[..2], u => u.Unit.Code));
        Assert.StartsWith("STAGE_001", main.GetStage.name);
        Assert.NotNull(Host.Get<object>(main, "m_Bless"));
        Assert.Equal("Safe and sound.", Host.Get<BattleSpeech[]>(main, "m_CharcterUnitSpeech")[1].GetWord(BattleSpeech.TYPE.CLAER).Word);
        Assert.Contains("BGM_04", Host.Get<string[]>(SoundManager.Instance, "m_CurrentBGM"));
        Texture face = Host.Get<GameObject[]>(UnityEngine.Object.FindObjectOfType<BattleTotalUI>().BattleUI.BattleWindow, "m_CharacterUnitIcon")[0].GetComponent<UITexture>().mainTexture;
        Assert.NotSame(PersistentAssetLoader.UNKNOWN_ICON, face);
        Assert.Equal("UNIT_001", face.name);

        Play(main);
        Assert.Equal("Let us begin!", Host.Get<UILabel>(UnityEngine.Object.FindObjectOfType<BattleTotalUI>().BattleUI.BattleWindow, "m_WordLabel").text);
        float[] at = Array.ConvertAll(units[..4], u => u.transform.position.x);
        FrameLoop.Run(10);
        for (int i = 0; i < 4; i++)
        {
            Assert.True(units[i].transform.position.x > at[i], units[i].Unit.Code + " did not advance");
        }
    }

    [Fact]
    public void ThePauseWindowShowsThePrincesssLineAndARetireReachesTheResult()
    {
        BattleMain main = OpenBattle();
        BattleUIPause pause = UnityEngine.Object.FindObjectOfType<BattleTotalUI>().BattleUIPause;
        SerifFrame serif = Host.Get<SerifFrame>(pause, "m_SerifFrame");
        TouchLayer touch = Host.Get<TouchLayer>(serif, "m_touchLayerInFrame");
        touch.gameObject.AddComponent<UIWidget>();
        Host.Set(touch, "m_frontPanels", new UIPanel[0]);

        main.BattlePause();
        Assert.True(Host.Get<GameObject>(pause, "m_PauseWindow").activeSelf);
        Login.Wait(() => Host.Get<UILabel>(serif, "m_name").text == BattleData.GetPrincess().Name);
        pause.OnEndQuest();
        Login.Wait(() => Host.Get<GameObject>(pause, "m_RerireWindow").activeSelf);
        pause.OnEndQuestYes();
        EventDelegate.Execute(Host.Get<UIButton>(serif, "m_skipButton").onClick);
        Login.Wait(() => Application.loadedLevelName == "Result");
        Assert.True(BattleData.GetResultData().Retire);
    }

    [Fact]
    public void TheBlessButtonPausesLoadsThePrincessPlaysHerLineAndItsEndHitsTheEnemiesAndResumes()
    {
        BattleMain main = OpenBattle();
        Play(main);
        // The battle shop's gauge items fill it; the next update marks it full.
        for (int i = 0; i < 6; i++)
        {
            main.ItemBlessGauge();
        }
        Login.Wait(() => Host.Get<bool>(main, "m_BlessOK"));
        UnitMain[] enemies = Array.FindAll(main.GetEnemyUnit(), e => e != null && e.gameObject.activeSelf);
        int[] hp = Array.ConvertAll(enemies, e => e.Unit.NowStatus.HitPoint);
        string[] voices = Host.Get<string[]>(SoundManager.Instance, "m_CurrentVoice");
        Array.Clear(voices);

        UnityEngine.Object.FindObjectOfType<BattleTotalUI>().BattleUI.BlessStart();
        Assert.True(main.GetPause);
        Assert.Contains(SoundManager.SE_01, Host.Get<string[]>(SoundManager.Instance, "m_CurrentSe"));
        Bless bless = Host.Get<Bless>(main, "m_Bless");
        Assert.True(bless.gameObject.activeSelf);
        Login.Wait(() => Host.Get<Action>(bless, "m_state") != null);
        Assert.True(bless.GetComponentInChildren<L2DPrincessController>().IsInitialized);
        Assert.Contains("VO_PRI_000", voices);
        UILabel[] frame = bless.transform.Find("Window").GetComponentsInChildren<UILabel>();
        Assert.Equal(new[] { "Rose", "Be blessed!" }, Array.ConvertAll(frame, l => l.text));

        // The bless clip's animation events on its three motions, and her bless motion.
        bless.transform.Find("Princess/Base").SendMessage("PlayMotionBless");
        Assert.Equal((int)MstPrincess.Motions.Bless, bless.GetComponentInChildren<L2DPrincessController>().Live2DModel.CurrentMotionIndex);
        foreach (string motion in new[] { "Base", "Camera", "Princess/Base" })
        {
            Host.Clip(bless.transform.Find(motion));
        }
        Login.Wait(() => !main.GetPause);
        Assert.False(bless.gameObject.activeSelf);
        Assert.NotEmpty(enemies);
        Login.Wait(() => Array.TrueForAll(enemies, e => e.Unit.NowStatus.HitPoint < hp[Array.IndexOf(enemies, e)]));
    }

    [Fact]
    public void AUnitsAttackLowersTheEnemysHitPointsAndAnEnemysAttackLowersTheUnits()
    {
        BattleMain main = OpenBattle();
        Play(main);
        UnitMain leader = main.GetCharacterUnit()[0];
        UnitMain enemy = FirstEnemy(main);
        int leaderHp = leader.Unit.NowStatus.HitPoint, enemyHp = enemy.Unit.NowStatus.HitPoint;

        Hit(leader, enemy);
        Hit(enemy, leader);
        Login.Wait(() => enemy.Unit.NowStatus.HitPoint < enemyHp && leader.Unit.NowStatus.HitPoint < leaderHp);
    }

    [Fact]
    public void AUnitFacingLeftTurnsRightToAttackTheEnemyOnItsRightThoughItStandsLeftOfTheCentre()
    {
        BattleMain main = OpenBattle();
        Play(main);
        UnitMain unit = main.GetCharacterUnit()[3];
        UnitMain enemy = FirstEnemy(main);
        unit.ChangeLook(Status.LOOK.LEFT);
        Assert.InRange(unit.GetPos().x, float.MinValue, Math.Min(0f, enemy.GetPos().x));

        // What the unit's AI does once its attack search has picked the enemy (AIAttack); its attack
        // runs next frame.
        unit.SendMessage("SetAction", UnitMain.ACTION_KIND.ATTACK);
        Host.Set(unit, "m_ApointObject", enemy.transform.Find("MainData").gameObject);
        FrameLoop.Step();
        Assert.Equal(Status.LOOK.RIGHT, unit.Unit.NowStatus.Look);
        Assert.True(unit.transform.localScale.x < 0);
    }

    [Fact]
    public void AnEnemysWaterPressureShotExpiresAfterItsTimeSoNoShotIsLeftInFlight()
    {
        BattleMain main = OpenBattle();
        Play(main);
        UnitMain enemy = FirstEnemy(main);
        // A ranged attack on the enemy whose shot is a water jet (a plain template, stored
        // inactive); the attack clip's event sets m_Start.
        AttachLongRange range = Child(enemy, "LongRange").AddComponent<AttachLongRange>();
        range.m_Type = AttachLongRange.LONGRANGE_TYPE.HYDRO_PRESSURE;
        range.m_Number = 1;
        range.m_Object = Child(range, "Shot");
        range.m_Object.SetActive(false);
        LongRangeAttack shots = range.GetComponent<LongRangeAttack>();
        FrameLoop.Step();
        range.m_Start = true;
        FrameLoop.Run(2);
        Assert.True(shots.GetActiveMove());

        // Every shot lives at most 3 seconds of battle time; the leader skills' cut-ins that pause
        // the battle meanwhile play to their end.
        BattleCommon common = UnityEngine.Object.FindObjectOfType<BattleCommon>();
        Login.Wait(() =>
        {
            if (Host.Get<object>(main, "m_Sequence").ToString() == "CUTIN")
            {
                Host.Clip(Host.Get<Motion>(common, "m_CutInMotion"));
                Host.Clip(Host.Get<Motion>(common, "m_CutInHelperMotion"));
            }
            return !shots.GetActiveMove();
        });
    }

    /// <summary>
    /// The battle story's clip: its text starts and shows the first line, her SD model takes its
    /// last motion (7), then the clip ends.
    /// </summary>
    static void Story()
    {
        BattleShortStory story = UnityEngine.Object.FindObjectOfType<BattleShortStory>();
        story.SendMessage("StartTextMotion");
        story.SendMessage("Pri000Motion_NoblePoze");
        Assert.Equal(7, Host.Get<Live2DModel>(story, "m_Princess").CurrentMotionIndex);
        SerifFrame serif = story.GetComponentInChildren<SerifFrame>();
        Login.Wait(() => Host.Get<UILabel>(serif, "m_name").text == "Ruru");
        story.SendMessage("EndTextMotion");
    }

    [Fact]
    public void TheQuestsBattleStoryPlaysBeforeStartAndAfterTheWinThenTheResultOpens()
    {
        BattleMain main = OpenBattle("Q_1_2_1", "SHORT_STORY");
        Story();
        Wait(main, "START");
        Play(main);

        // Each enemy, worn down to its last point, takes the leader's hit and lands; its down motion
        // and the leader skills' cut-ins that come up meanwhile play to their end.
        Collision ground = new Collision();
        Host.Set(ground, "<collider>k__BackingField", new GameObject("Ground").AddComponent<TerrainCollider>());
        UnitMain[] enemies = Array.FindAll(main.GetEnemyUnit(), e => e != null);
        foreach (UnitMain enemy in enemies)
        {
            enemy.Unit.NowStatus.HitPoint = 1;
            Hit(main.GetCharacterUnit()[0], enemy);
            enemy.SendMessage("OnCollisionEnter", ground);
        }
        BattleCommon common = UnityEngine.Object.FindObjectOfType<BattleCommon>();
        Login.Wait(() =>
        {
            List<Component> ending = Array.FindAll(enemies, e => e != null && Host.Get<object>(e, "m_ActionNowNo").ToString() == "DOWN" && Host.Get<int>(e, "m_ActionFlow") == 1)
                .Select(e => (Component)e.transform.Find("Motion")).ToList();
            if (Host.Get<object>(main, "m_Sequence").ToString() == "CUTIN")
            {
                ending.AddRange(new[] { Host.Get<Motion>(common, "m_CutInMotion"), Host.Get<Motion>(common, "m_CutInHelperMotion") });
            }
            ending.ForEach(Host.Clip);
            return Array.TrueForAll(enemies, e => e == null);
        });
        Wait(main, "CLEAR");
        Host.Clip(Host.Get<Motion>(common, "m_QuestLogoDirection"));
        Wait(main, "AFTER_SHORT_STORY_END");
        Story();
        Login.Wait(() => Application.loadedLevelName == "Result");
        Assert.False(BattleData.GetResultData().Lose);
    }

    [Fact]
    public void AQuestDirectionStartedInAnotherDirectionsCallbackCallsItsOwnCallback()
    {
        BattleMain main = OpenBattle();
        Play(main);
        BattleCommon common = UnityEngine.Object.FindObjectOfType<BattleCommon>();
        Motion logo = Host.Get<Motion>(common, "m_QuestLogoDirection");
        bool chained = false;
        common.QuestDirection(4, () => common.QuestDirection(4, () => chained = true));
        Host.Clip(logo);
        FrameLoop.Step();
        Host.Clip(logo);
        FrameLoop.Step();
        Assert.True(chained);
    }
}
