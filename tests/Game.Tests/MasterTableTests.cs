/*
 * Checks the master tables once the two zipped master sets held in the GameServer assembly are
 * unzipped and loaded. The checks cover lookups by code, finders that filter and sort, period
 * masters that depend on the server clock, errors on missing or empty codes, and the LTSV dump.
 * Every test begins with LoadMasters, so each one reloads the tables through MasterManager and
 * PeriodMasterManager. The two tests that move ServerDate put it back on the local clock in a
 * finally block, so later tests see the current date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Belrador.System.API;
using Belrador.System.Exception;
using Xunit;

public class MasterTableTests
{
    /// <summary>Loads the game server stand-in's master set as Server.Master does once it is downloaded.</summary>
    static List<float> LoadMasters()
    {
        TestEnv.UseServer();
        Type server = Assembly.Load("GameServer").GetType("GameServer");
        // Reads a private static byte array from GameServer by field name. A name that matches no
        // field makes GetField return null, and the GetValue call then throws.
        Func<string, byte[]> zip = name => (byte[])server.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        var progress = new List<float>();
        // Loads the regular masters and records each progress value the loader reports; the title
        // argument is ignored. The list is returned so the first test can check how progress
        // advances.
        MasterManager.Instance.Load(new MasterResponse.ResponseData { ZippedMasters = zip("MastersZip") }.Unzip(), (title, p) => progress.Add(p));
        PeriodMasterManager.Instance.Load(new PeriodMasterResponse.ResponseData { ZippedMasters = zip("PeriodMastersZip") }.Unzip());
        return progress;
    }

    [Fact]
    public void LoadedMastersAreFoundByCode()
    {
        List<float> progress = LoadMasters();
        // Comparing the list with its sorted copy checks that progress never goes down. OrderBy is
        // stable, so equal neighbouring values still pass.
        Assert.Equal(progress.OrderBy(p => p), progress);
        // The last report must be exactly 1, so a load that stops short of completion fails here.
        Assert.Equal(1f, progress.Last());

        // Each assertion below reads one row from a different table by its code. A table that
        // fails to load, or maps a column to the wrong property, therefore fails on its own line.
        MstUnit unit = MstUnit.FindByCode("UNIT_001");
        Assert.Equal("Aldo", unit.FirstName);
        Assert.Equal("SK_ATK_COMBO", unit.AttackSkillCodes.Combo);
        Assert.Equal("SK_DEF_CURE", unit.DefenseSkillCodes.Cure);
        Assert.Equal(1, unit.Job);
        Assert.Equal(10.0, MstSkill.FindByCode("SK_JOB_01").Duration);
        Assert.Equal(10.0, MstSkillSpecial.FindByCode("SS_001").Duration);
        MstItem sword = MstItem.FindByCode("WP_SWORD_01");
        Assert.True(sword.Sellable && sword.Throwable && !sword.Usable);
        Assert.Equal(1, sword.Order);
        Assert.Equal(4, MstGacha.FindByCode("GACHA_EVENT_01").Order);
        Assert.Equal("Slime", MstEnemy.FindByCode("ENEMY_001").Name);
        Assert.Equal("Chest", MstGimmick.FindByCode("GIMMICK_001").Name);
        Assert.Equal("Meadow", MstStage.FindByCode("STAGE_001").Name);
        Assert.Equal("PT_DRESS_01", MstPrincess.FindByCode("PRI_000").DressCode);
        Assert.Equal("Welcome back!", MstPrincessWordDetail.FindByCode("WORD_LOGIN_01").Text);
        Assert.Equal(5, MstQuest.FindByCode("Q_1_1_1").FirstClearCrystal);
        Assert.Equal(5, MstShop.FindByCode("SHOP_STAMINA").Price);
        Assert.Equal("SS_STORY_01", MstShortStory.FindByCode("SS_STORY_01").BundleName);
        Assert.Equal(2, MstLoginBonus.FindByCode("LB_DAILY_2").Num);
        Assert.Equal("Fire Stone", MstEvolveMaterial.FindByCode("EM_STONE_01").Name);
        Assert.Equal("UNIT_002", MstEvolveRecipe.FindByCode("ER_UNIT_001").EvolvedMasterCode);
        Assert.Equal("GR_UNIT", MstGrowth.FindByCode("GR_UNIT").Code);
        Assert.Equal(1, MstBattleAI.GetAIPattern("AI_001").Normal);
    }

    [Fact]
    public void FindersSelectFilterAndOrderRows()
    {
        LoadMasters();
        // These counts cover the whole fixture, five units and fourteen items, so adding rows to
        // the server's masters changes them.
        Assert.Equal(5, MstUnit.FindAll().Length);
        // Assert.Single checks that exactly one unit has bundle name UNIT_002 and returns that
        // unit.
        Assert.Equal("UNIT_002", Assert.Single(MstUnit.FindByBundleName("UNIT_002")).Code);
        Assert.Equal(14, MstItem.FindAll().Length);
        // Assert.All also passes on an empty result, so this checks the filter, not that any
        // ooparts exist.
        Assert.All(MstItem.FindAllOoparts(), i => Assert.Equal((int)MstItem.Type.Ooparts, i.ItemType));
        // Bonus group 1 must yield Num 1, 2, 3 in that order. An unknown group such as 99 yields
        // an empty sequence rather than null or an exception.
        Assert.Equal(new[] { 1, 2, 3 }, MstLoginBonus.FindAllBonus(1).Select(b => b.Num));
        Assert.Empty(MstLoginBonus.FindAllBonus(99));

        // Unlike the other FindByCode calls, this one returns every level row that shares the
        // growth code.
        MstGrowthDetail[] levels = MstGrowthDetail.FindByCode("GR_UNIT");
        Assert.Equal(5, levels.Length);
        Assert.Equal(1, MstGrowthDetail.FindByUserExp(0).Lv);

        Assert.Equal("ER_UNIT_001", MstEvolveRecipe.FindByUnitCode("UNIT_001").Code);
        // FindByUnitCode returns null when no recipe takes the unit, where FindByCode would throw.
        Assert.Null(MstEvolveRecipe.FindByUnitCode("UNIT_005"));

        MstGacha[] onSale = MstGacha.FindAvailables();
        // Checks that FindAvailables already comes back in ascending Order.
        Assert.Equal(onSale.OrderBy(g => g.Order).Select(g => g.Code), onSale.Select(g => g.Code));
        Assert.True(MstGacha.IsDuringEvent && MstGacha.IsDuringSpecial);

        Assert.Equal("WORD_TOUCH_01", Assert.Single(MstPrincessWord.FindByTouchPartAndFeeling(MstPrincessWord.TouchPartEnum.Mouth, MstPrincessWord.TouchFeelingEnum.Temper200)).Code);
        // Imports one word row for PRI_000 with a start and an end time. The two lookups after it
        // test a moment inside that term and the end moment itself.
        MstPrincessWord.ImportTable(new[] { new MstPrincessWord("WORD_XMAS", 2, 0, 0, 0, "PRI_000", "2016-12-24T00:00:00+09:00", "2016-12-26T00:00:00+09:00", 0, 0, 0, 0, null) }, null);
        Assert.Equal("WORD_XMAS", MstPrincessWord.FindByDateTimeAndPrincessCode(new DateTime(2016, 12, 25, 12, 0, 0), "PRI_000").Code);
        // The exact end instant finds nothing, so the end of the term is exclusive.
        Assert.Null(MstPrincessWord.FindByDateTimeAndPrincessCode(DateTime.Parse("2016-12-26T00:00:00+09:00"), "PRI_000"));
        Assert.Equal("Oh!", MstPrincessWordDetail.FindByWordAndPrincessCode("WORD_TOUCH_01", "PRI_000").Text);

        // Inside WithPrefetch a missing quest code gives null. Outside it, the same code throws
        // MasterRecordNotFoundError (see MissingRowsAndEmptyCodesAreRejected).
        MstQuest.WithPrefetch(() => Assert.Null(MstQuest.FindByCode("Q_9_9_9")));
    }

    [Fact]
    public void ThePrincessHasALoginLineAtEveryTimeOfDay()
    {
        LoadMasters();
        var princess = new Princess(1, "PRI_000", 1, 100, "", null, null, null, null, null, null, null, null, null);
        try
        {
            // Hours 5, 11, 17 and 23 take one time from each quarter of the day, so any band of
            // the day without a login word fails here.
            foreach (int hour in new[] { 5, 11, 17, 23 })
            {
                // Both the server clock and the last play time are set to that hour before the
                // login word is requested.
                ServerDate.Instance.Adjust(DateTime.Today.AddHours(hour));
                ClientInfo.LastPlayAt.Value = ServerDate.Now;
                Assert.NotNull(princess.GetLoginWord());
            }
        }
        finally
        {
            ServerDate.Instance.Adjust(DateTime.Now);
        }
    }

    [Fact]
    public void MissingRowsAndEmptyCodesAreRejected()
    {
        LoadMasters();
        // Each kind of bad input throws its own exception type: a missing code, an empty code, a
        // null code, and an experience beyond the last level row.
        Assert.Throws<MasterRecordNotFoundError>(() => MstQuest.FindByCode("Q_9_9_9"));
        Assert.Throws<ArgumentException>(() => MstUnit.FindByCode(string.Empty));
        Assert.Throws<ArgumentNullException>(() => MstItem.FindByCode(null));
        Assert.Throws<IndexOutOfRangeException>(() => MstGrowthDetail.FindByUserExp(int.MaxValue));
    }

    [Fact]
    public void PeriodMastersMatchOnlyWithinTheirTerm()
    {
        LoadMasters();
        try
        {
            Assert.Equal(2.0, Assert.Single(MstQuestCampaign.FindByCode("Q_1_1_1")).CampaignValue);
            // Of the two quest codes only one has a campaign in term, so the combined lookup
            // yields one row.
            Assert.Single(MstQuestCampaign.FindByCodes(new[] { "Q_1_1_1", "Q_1_1_2" }));
            Assert.Equal(2.0, Assert.Single(MstGachaCampaign.FindByCodeWithCurrentDate("GACHA_UNIT_01")).RateScale);
            Assert.Equal(24, MstQuestEventTerm.FindByCode("Q_EVENT_01").TimeSlotEndHour);
            Assert.True(MstQuestEventTerm.IsDuringEventQuest);
            Assert.False(MstQuestEventTerm.IsDuringGuerrilaQuest);

            // A date far in the future lies past every term in the fixture, so each period lookup
            // below comes back empty or false.
            ServerDate.Instance.Adjust(new DateTime(2100, 1, 1, 12, 0, 0));
            Assert.Empty(MstQuestCampaign.FindByCode("Q_1_1_1"));
            Assert.Empty(MstGachaCampaign.FindByCodeWithCurrentDate("GACHA_UNIT_01"));
            Assert.False(MstQuestEventTerm.IsDuringEventQuest);
            // FindAvailables also follows the server date, so no gacha is on sale then.
            Assert.Empty(MstGacha.FindAvailables());
        }
        finally
        {
            ServerDate.Instance.Adjust(DateTime.Now);
        }
    }

    [Fact]
    public void TablesDumpAsLtsvButNotThroughTheEditorOnlyDecryptDb()
    {
        LoadMasters();
        // The table sits in a private static field, which is read by reflection to reach its
        // SQLiteTableUtil.
        object table = typeof(MstUnit).GetField("m_table", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        string[] lines = ((SQLiteTableUtil<MstUnit>)table).ToLTSV();
        Assert.Equal(5, lines.Length);
        // The code pair is matched together with its trailing tab, so a longer code such as
        // UNIT_0010 would not match.
        string[] first = lines.First(l => l.Contains("code:UNIT_001\t")).Split('\t');
        Assert.Equal("table:mst_unit", first[0]);
        Assert.Contains("hp:500", first);
        // An empty bundle URL still appears as its label, with nothing after the colon.
        Assert.Contains("bundle_url:", first);
        // DecryptDb throws before the callback is ever reached.
        Assert.Throws<InvalidOperationException>(() => MasterManager.Instance.DecryptDb((name, rows) => { }));
    }
}
