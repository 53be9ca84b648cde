using System;
using System.Collections.Generic;
using Belrador.System.API.Common;
using Belrador.System.Exception;
using Xunit;

public class CalculationTests
{
    static void Masters()
    {
        // Three levels with cumulative thresholds of 0, 100 and 250 exp. The last row is the cap
        // of the growth curve.
        MstGrowthDetail.CreateTable();
        // The unit's cost of 7 and its growth code T_GROWTH are what the level, retire-gold and
        // helper tests below depend on.
        MstGrowthDetail.ImportTable(new[] { new MstGrowthDetail("T_GROWTH", 1, 0, 100), new MstGrowthDetail("T_GROWTH", 2, 100, 150),
            new MstGrowthDetail("T_GROWTH", 3, 250, 250) }, null);
        MstUnit.CreateTable();
        MstUnit.ImportTable(new[] { new MstUnit("T_UNIT_A", "Tom", "Test", "", "", 3, "T_UNIT_A", 1, "", "JOB_KNIGHT", "AI", 3, 100, 100, 100,
            7, 2, 500, 100, new AttackSkillCodes("", "", ""), new DefenseSkillCodes("", ""), "T_GROWTH") }, null);
        MstItem.CreateTable();
        // Rarity 2 for the weapon and 1 for the ticket pick the retire-gold rate and the reward
        // names used further down.
        MstItem.ImportTable(new[] { Item("T_WEAPON_A", "Sword", 2), Item("T_TICKET_A", "Gacha ticket", 1) }, null);
    }

    static MstItem Item(string code, string name, int rarity)
    {
        return new MstItem(code, name, "", 1, 0, true, false, false, 0, 0, 1, 0, 1, rarity, 10, 50, 1, 0, false, "T_GROWTH", 0, 0, "", 0, "");
    }

    static Weapon Weapon(int id, int level, int attack)
    {
        return new Weapon(id, "Sword", "", "T_WEAPON_A", 1, 1, level, attack, "", 1, 0, 0, 50, 0);
    }

    static Reinforcement Helper(int hp, string lastActionAt)
    {
        return new Reinforcement(hp, 90, 100, 50, 1.0, 10, 0, 50, "T_UNIT_A", "", "T_LEAD", 77, 20, "friend", "", true, 10,
            lastActionAt, null, 1, 0, 0);
    }

    [Fact]
    public void RarityInfoFindsTierAndRejectsUnknown()
    {
        Assert.Same(RarityInfo.HighRare, RarityInfo.FindByValue(3));
        Assert.Equal(400, RarityInfo.FindByValue(3).RetireGoldRate);
        // Only known rarity values resolve, so 5 throws instead of falling back to a default tier.
        Assert.Throws<InvalidOperationException>(() => RarityInfo.FindByValue(5));
    }

    [Fact]
    public void LevelCalcFindsTheLevelOnTheUnitsGrowthCurve()
    {
        Masters();
        // 175 exp sits in level 2, which starts at 100 and spans 150, so the ratio is (175 - 100)
        // / 150 = 0.5.
        var calc = new Unit(1, "T_UNIT_A", 1, 3) { Exp = 175 }.GetLevelCalc();
        Assert.Equal(2, calc.CurrentLevel);
        Assert.Equal(250, calc.NextTotalExp);
        Assert.Equal(0.5f, calc.ExpRatio);
        // 1175 exp is past the last threshold, so the level stops at 3, the table's maximum.
        calc.AddExp(1000);
        Assert.Equal(3, calc.CurrentLevel);
        Assert.Equal(3, calc.GrowthTableMax);
        // A growth code with no master rows throws on construction rather than yielding level 0.
        Assert.Throws<MasterRecordNotFoundError>(() => new LevelCalc("T_NO_GROWTH", 0));
    }

    [Fact]
    public void EnhanceCalculationsAddLevelAndMatchingElementBonus()
    {
        Masters();
        var calc = new EnhanceCalc(new Unit(1, "T_UNIT_A", 2, 3), new[] { new Unit(2, "T_UNIT_A", 2, 3, 3), new Unit(3, "T_UNIT_A", 1, 3) });
        // The expected exp is written as two addends, and the gold cost is checked on its own.
        Assert.Equal(240 + 100, calc.GivenExp);
        Assert.Equal(90, calc.SpendGold);
        Assert.Equal(200, new EnhanceCalc(new Unit(1, "T_UNIT_A", 0, 3), new[] { new Unit(2, "T_UNIT_A", 0, 3, 3) }).GivenExp);

        var pieces = new EnhanceWithElementCalc(new Unit(1, "T_UNIT_A", 2, 3), new ElementPieces { water = 3, fire = 2 });
        // Expected exp for 3 water and 2 fire pieces, kept as two addends.
        Assert.Equal(36 + 20, pieces.GivenExp);
        Assert.Equal(15, pieces.SpendGold);
    }

    [Fact]
    public void FluctuationBufferCountsInATwoHourWindowAndKeepsAnUnspentValue()
    {
        // Both counters persist between runs, so they are deleted first or an earlier run's window
        // would leak in.
        FluctuationBuffer.s_counter.Delete();
        FluctuationBuffer.s_counterInitializedAt.Delete();
        var buffer = new FluctuationBuffer();
        Assert.False(buffer.IsExpired);
        Assert.Equal(TimeSpan.FromSeconds(FluctuationBuffer.RESET_INTERVAL), buffer.CountEndAt - buffer.CountStartAt);
        // Eleven additions of 5 stop at a count of 10 and a value of 50, so the eleventh is
        // dropped.
        for (int i = 0; i < 11; i++)
        {
            buffer.AddFluctuation(5);
        }
        // Saving and building a new buffer checks that count and value come back from storage.
        buffer.Save();
        buffer = new FluctuationBuffer();
        Assert.Equal(10, buffer.Count);
        Assert.Equal(50, buffer.UpdatedValue);

        // Three hours ahead is past the two-hour window, so the buffer needs renewal. The clock is
        // restored in finally so later tests see real time.
        ServerDate.Instance.Adjust(DateTime.Now.AddHours(3));
        try
        {
            Assert.True(buffer.IsNeedRenewal);
            // An expired buffer refuses additions until ResetValue starts a new window.
            Assert.Throws<FluctuationBufferExpiredException>(() => buffer.AddFluctuation(5));
            buffer.ResetValue();
            buffer.AddFluctuation(5);
            Assert.Equal(1, buffer.Count);
            Assert.False(buffer.IsExpired);
        }
        finally
        {
            ServerDate.Instance.Adjust(DateTime.Now);
        }
    }

    [Fact]
    public void PrincessTemperAndLinesFollowMoodLoginGapAndLastLine()
    {
        MstPrincess.CreateTable();
        MstPrincess.ImportTable(new[] { new MstPrincess("T_PRI", "Garnet", "", "", "", "", "", "", "T_HAIR", "", "T_DRESS") }, null);
        MstPrincessWord.CreateTable();
        MstPrincessWord.ImportTable(new[] { Word("T_WORD_1"), Word("T_WORD_2") }, null);
        MstPrincessWordDetail.CreateTable();
        MstPrincessWordDetail.ImportTable(new[] { new MstPrincessWordDetail("T_WORD_1", "T_PRI", "one", 1, 0, 0, "", 0),
            new MstPrincessWordDetail("T_WORD_2", "T_PRI", "two", 1, 0, 0, "", 0) }, null);
        var p = new Princess(1, "T_PRI", 1, 149, "", null, null, null, null, null, null, null, null, null);

        // A temper of 149 is Normal, 150 is already Good, and 99 is Bad.
        Assert.Equal(MstPrincessWord.FeelingsEnum.Normal, p.FeelingsEnum);
        p.Temper = 150;
        Assert.Equal(MstPrincessWord.FeelingsEnum.Good, p.FeelingsEnum);
        p.Temper = 99;
        Assert.Equal(MstPrincessWord.FeelingsEnum.Bad, p.FeelingsEnum);
        Assert.Equal("T_DRESS", p.Dress.MstItemCode);
        Assert.Same(MstSkill.NULL, p.Bless);

        // With T_WORD_1 as the last line, the pick is the other one, and it is stored as the new
        // last line.
        ClientInfo.LastPrincessWord.Value = "T_WORD_1";
        Assert.Equal("two", p.GetBlessWord("T_BLESS").Text);
        Assert.Equal("T_WORD_2", ClientInfo.LastPrincessWord.Value);
        // A bless code with no words gives null instead of throwing.
        Assert.Null(p.GetBlessWord("T_NO_BLESS"));

        // A three-hour gap and a five-day gap fall into different login-interval causes.
        ClientInfo.LastPlayAt.Value = ServerDate.Now.AddHours(-3);
        Assert.Equal(MstPrincess.FluctuationCause.LoginInterval02, Princess.GetTemperFluctuationByLogin());
        ClientInfo.LastPlayAt.Value = ServerDate.Now.AddDays(-5);
        Assert.Equal(MstPrincess.FluctuationCause.LoginInterval05, Princess.GetTemperFluctuationByLogin());
    }

    static MstPrincessWord Word(string code)
    {
        return new MstPrincessWord(code, (int)MstPrincessWord.WordTypeEnum.Bless, 0, 0, 0, "T_PRI", "", "", 0, 0, 0, 0, "T_BLESS");
    }

    [Fact]
    public void ModelsPriceRetireGoldAndAHelperBecomesAUnit()
    {
        Masters();
        // Level 5 adds four steps of the rarity-3 rate of 400 to a base of 100.
        Assert.Equal(100 + 4 * 400, new Unit(1, "T_UNIT_A", 1, 3, 5).RetireGold);
        // Level 3 adds two steps of 200 to a base of 50.
        Assert.Equal(50 + 2 * 200, Weapon(1, 3, 10).RetireGold);

        var unit = Helper(700, "2020-01-01 00:00:00").ToUnit();
        // The unit takes its ID, job and cost from the helper and its master, and max HP from the
        // helper's own hp.
        Assert.Equal(90, unit.ID);
        Assert.Equal(7, unit.Parameter.Cost);
        Assert.Equal(700, unit.Parameter.MaxHitPoint);
        Assert.Equal(MstJob.FindByCode("JOB_KNIGHT").Id, unit.Attribute.Job);
        Assert.Equal("T_LEAD", unit.EntrySkill.GetEntrySkill(6));
        Assert.Null(unit.Weapon);
        Assert.Same(MstSkill.NULL, Helper(700, "").JobSkill);
    }

    [Fact]
    public void SortersOrderByFieldAndDirectionOnACopy()
    {
        Masters();
        var units = new[] { new Unit(1, "T_UNIT_A", 1, 3, 5), new Unit(2, "T_UNIT_A", 1, 3, 20), new Unit(3, "T_UNIT_A", 1, 3, 1) };
        var sorter = new UnitSorter { TargetField = (int)UnitSorter.Field.Level, SortDirection = (int)Sorter.Direction.DESC };
        // Sort returns a new array, and the next assertion checks that the input order is
        // untouched.
        Assert.Equal(new[] { 2, 1, 3 }, Array.ConvertAll(sorter.Sort(units), u => u.ID));
        Assert.Equal(1, units[0].ID);
        units[2].PartyIndex = 1;
        units[2].OrderInParty = 1;
        sorter.TargetField = (int)UnitSorter.Field.Party;
        sorter.SortDirection = (int)Sorter.Direction.ASC;
        // Ascending by party puts unit 3 first, the only unit placed in a party.
        Assert.Equal(new[] { 3, 1, 2 }, Array.ConvertAll(sorter.Sort(units), u => u.ID));
        sorter.TargetField = 0;
        // A field value that matches no sort field throws instead of returning the input.
        Assert.Throws<ApplicationError>(() => sorter.Sort(units));

        var weapons = new WeaponSorter { TargetField = (int)WeaponSorter.Field.Attack, SortDirection = (int)Sorter.Direction.ASC };
        Assert.Equal(new[] { 2, 3, 1 }, Array.ConvertAll(weapons.Sort(new[] { Weapon(1, 1, 30), Weapon(2, 1, 10), Weapon(3, 1, 20) }), w => w.ID));

        string format = "yyyy-MM-dd HH:mm:ss";
        var old = Helper(1, ServerDate.Now.AddDays(-1).ToString(format));
        var recent = Helper(2, ServerDate.Now.AddHours(-1).ToString(format));
        var helpers = new ReinforcementSorter { TargetField = (int)ReinforcementSorter.Field.Date, SortDirection = (int)Sorter.Direction.ASC };
        // Ascending by date puts the more recent action first.
        Assert.Equal(new[] { recent, old }, helpers.Sort(new[] { old, recent }));
    }

    [Fact]
    public void RewardItemsNameTheirKindAndRejectUnknownOnes()
    {
        Masters();
        Assert.Equal("G", Reward.CreateRewardItem((int)Reward.RewardTypeEnum.Gold, null).Denomination);
        var ticket = Reward.CreateRewardItem((int)Reward.RewardTypeEnum.NormalItem, "T_TICKET_A");
        Assert.Equal(new[] { "Gacha ticket", "枚" }, new[] { ticket.Name, ticket.Denomination });
        var unit = Reward.CreateRewardItem((int)Reward.RewardTypeEnum.Unit, "T_UNIT_A");
        // Unit rewards join the two name parts with "=" and count in persons.
        Assert.Equal(new[] { "Tom=Test", "人" }, new[] { unit.Name, unit.Denomination });
        Assert.Equal(OtherItem.ElementWater.Name, Reward.CreateRewardItem((int)Reward.RewardTypeEnum.Element, "water").Name);
        // Only known element names are accepted, and unknown reward type numbers are rejected too.
        Assert.Throws<NotSupportedException>(() => Reward.CreateRewardItem((int)Reward.RewardTypeEnum.Element, "wind"));
        Assert.Throws<NotSupportedException>(() => Reward.CreateRewardItem(99, ""));
    }

    [Fact]
    public void SerifTablePicksALineOfTheCurrentHour()
    {
        int hour = DateTime.Now.Hour;
        // The opening follows four hour bands: 4-10, 10-16, 16-22, and the rest of the night.
        string opening = hour >= 4 && hour < 10 ? "おはよっ" : hour >= 10 && hour < 16 ? "今日も探索日和" : hour >= 16 && hour < 22 ? "準備はいいっ" : "あらなんか";
        Assert.StartsWith(opening, new SerifTable().GetSerifByCurrentTime().Serif);
    }

    [Fact]
    public void EventNotificationMovesThroughItsStatesAndSavesThem()
    {
        var calls = new List<string>();
        EventNotification.EnterNone = () => calls.Add("+none");
        EventNotification.ExitNone = () => calls.Add("-none");
        EventNotification.EnterDoorNotify = () => calls.Add("+door");
        EventNotification.ExitDoorNotify = () => calls.Add("-door");
        EventNotification.EnterRuruNotify = () => calls.Add("+ruru");
        EventNotification.ExitRuruNotify = () => calls.Add("-ruru");
        // The state is persisted, so it is deleted before and after the test so that no run starts
        // mid-state.
        EventNotification.Delete();
        var notice = EventNotification.Instance;

        // A tap with no pending event leaves the state at None.
        notice.UpdateByTap();
        Assert.Equal(EventNotification.NotificationState.None, notice.Value);
        notice.UpdateByEvent(true);
        notice.UpdateByTap();
        Assert.Equal(EventNotification.NotificationState.RuruNotify, notice.Value);
        // The state is saved as its numeric value under a fixed key.
        Assert.Equal("2", UnityEngine.PlayerPrefs.GetString("EventNotification.state"));
        notice.UpdateByEvent(false);
        Assert.Equal(EventNotification.NotificationState.None, notice.Value);
        // Each transition runs the exit callback of the old state before the enter callback of the
        // new one.
        Assert.Equal(new[] { "-none", "+door", "-door", "+ruru", "-ruru", "+none" }, calls);
        EventNotification.Delete();
    }

    [Fact]
    public void ExclusiveActionDropsCallsUntilUnlocked()
    {
        var exclusive = new ExclusiveAction();
        int runs = 0;
        Action action = exclusive.WrapAction(() => runs++);
        action();
        action();
        // Actions wrapped by the same instance share one lock, so the delegate is dropped too
        // until Unlock.
        exclusive.WrapEventDelegate(() => runs++)();
        Assert.Equal(1, runs);
        exclusive.Unlock();
        action();
        Assert.Equal(2, runs);
    }
}
