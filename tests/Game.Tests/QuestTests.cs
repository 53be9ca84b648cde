/*
 * Plays quests against the server as a logged-in player. The tests cover start and end, section
 * progress, event and guerrilla lists, the battle-history calls, failure callbacks, the status
 * panel's stamina countdown, enemy drops and a campaign's effect on stamina. Start and End wrap
 * QuestsStart and QuestsEnd with fixed arguments, and Sections reads the section list through
 * DataManager after each change. The one test that shifts ServerDate restores its earlier offset
 * in a finally block.
 */
using System;
using System.Reflection;
using Belrador.System.API;
using Belrador.System.API.Common;
using UnityEngine;
using Xunit;

public class QuestTests
{
    static QuestStartResponse Start(string code)
    {
        // Uses party 1 and helper user 2001. The trailing null is the failure callback that
        // NoStaminaAndNoCrystalsReachTheirCallbacks passes to catch a stamina shortfall.
        return Login.Call<QuestStartResponse>(cb => Server.Instance.QuestsStart(code, 1, 2001, cb, null));
    }

    static QuestEndResponse End(int battleHistoryId)
    {
        // Ends the battle with the fixed flags and 60, and with an empty list of defeated
        // placements.
        return Login.Call<QuestEndResponse>(cb => Server.Instance.QuestsEnd(battleHistoryId, true, true, false, false, 60, new string[0], cb));
    }

    static QuestSection[] Sections()
    {
        return Login.Call<QuestSection[]>(cb => DataManager.Instance.GetRumorQuestSectionList(cb));
    }

    [Fact]
    public void StoryQuestsStartEndOpenTheNextAndCompleteTheSection()
    {
        Login.Player();
        QuestSection section = Assert.Single(Sections());
        Assert.Equal(1, section.Section);
        Assert.True(section.IsNew);
        Assert.False(section.IsCompleted);
        Assert.Equal("Q_1_1_1", Assert.Single(section.SubSections).Quests[0].MstQuestCode);

        QuestStartResponse start = Start("Q_1_1_1");
        // Stamina drops from 30 to 25, which is Q_1_1_1's cost of 5; the campaign test checks
        // against 30 minus the cost.
        Assert.Equal(25, start.Data.Stamina);
        Assert.Equal(3, start.Data.PartyMembers.Length);
        Assert.Equal(2001, start.Data.Reinforcement.UserId);
        // While a battle is open, QuestsStatus reports it under the same battle history id.
        QuestStatusResponse status = Login.Call<QuestStatusResponse>(cb => Server.Instance.QuestsStatus(cb));
        Assert.True(status.Data.Status);
        Assert.Equal(start.Data.BattleHistoryId, status.Data.BattleHistoryId);
        QuestEndResponse end = End(start.Data.BattleHistoryId);
        Assert.Equal(100, end.data.rewards.total_gold);
        Assert.Equal(5, Assert.Single(end.data.rewards.specials).crystal);
        // Clearing only the first quest completes no section, so the list is empty.
        Assert.Empty(Login.Call<QuestsSectionCompleteResponse>(cb => Server.Instance.QuestsSectionComplete(cb)).Data);

        section = Assert.Single(Sections());
        // After the clear the section holds two sub-sections, and the one at index 1 is marked
        // cleared.
        Assert.Equal(2, section.SubSections.Length);
        Assert.True(section.SubSections[1].IsCleared);
        End(Start("Q_1_1_2").Data.BattleHistoryId);
        // Clearing Q_1_1_2 completes the section, and it is reported through Capter and Section.
        QuestsSectionCompleteResponse.ResponseData done = Assert.Single(Login.Call<QuestsSectionCompleteResponse>(cb => Server.Instance.QuestsSectionComplete(cb)).Data);
        Assert.Equal(1, done.Capter);
        Assert.Equal(1, done.Section);
        // The completed section stays first, and section 2 follows, opening on a boss sub-section.
        QuestSection[] sections = Sections();
        Assert.True(sections[0].IsCompleted);
        Assert.Equal(2, sections[1].Section);
        Assert.True(sections[1].SubSections[0].Boss);
    }

    [Fact]
    public void EventQuestsGroupByBindCodeWithTheUnopenedModeAndAreAvailable()
    {
        Login.Player();
        // The event list is read only after PeriodMaster has loaded the period masters; its first
        // callback does nothing.
        Login.Call<PeriodMasterResponse>(cb => Server.Instance.PeriodMaster(() => { }, cb));
        QuestSubSection[] subSections = Login.Call<QuestSubSection[]>(cb => DataManager.Instance.GetEventQuestList(cb));
        Assert.Equal(2, subSections.Length);
        // Quests sharing bind code Q_EVENT_01 form one sub-section that holds both the opened
        // quest and the unopened Q_EVENT_02.
        QuestSubSection festival = Array.Find(subSections, s => s.BindQuestCode == "Q_EVENT_01");
        Assert.True(festival.IsOpened);
        Assert.True(festival.Fresh);
        Assert.False(festival.IsCompleted);
        Quest normal = Array.Find(festival.Quests, q => q.IsOpened);
        Quest hard = Array.Find(festival.Quests, q => !q.IsOpened);
        Assert.Equal("Q_EVENT_01", normal.MstQuestCode);
        Assert.Equal("Q_EVENT_02", hard.MstQuestCode);
        Assert.True(normal.IsAvailable);
        // Only the prefix of RemainTime is checked, not the time that follows it.
        Assert.StartsWith("あと", normal.RemainTime);
        Quest guerrilla = Array.Find(subSections, s => s.BindQuestCode == "Q_RUMOR_01").Quests[0];
        // The guerrilla quest is available only when ServerDate.OffsetWday is 0, so this holds
        // whichever day the test runs.
        Assert.Equal(ServerDate.OffsetWday == 0, guerrilla.IsAvailable);
    }

    [Fact]
    public void BattleHistoryCallsResumeContinueResetRetireLoseAndAbort()
    {
        Login.Player();
        int id = Start("Q_1_1_1").Data.BattleHistoryId;
        Assert.True(Login.Call<QuestsContinueResponse>(cb => Server.Instance.QuestsResume(id, cb)).Data);
        Assert.True(Login.Call<QuestsContinueResponse>(cb => Server.Instance.QuestsContinue(id, cb, null)).Data);
        QuestsResetResponse reset = Login.Call<QuestsResetResponse>(cb => Server.Instance.QuestsReset(id, cb));
        // Reset opens a new battle history id and keeps party index 1.
        Assert.NotEqual(id, reset.Data.BattleHistoryId);
        Assert.Equal(1, reset.Data.Party_index);
        QuestsRetireResponse retire = Login.Call<QuestsRetireResponse>(cb => Server.Instance.QuestsRetire(reset.Data.BattleHistoryId, false, cb));
        Assert.Equal("Q_1_1_1", retire.data.mst_quest_code);
        Assert.Equal(0, retire.data.rewards.total_gold);

        // A lose on a fresh start pays no user exp.
        QuestsLoseResponse lose = Login.Call<QuestsLoseResponse>(cb => Server.Instance.QuestsLose(Start("Q_1_1_1").Data.BattleHistoryId, cb));
        Assert.Equal(0, lose.data.rewards.total_user_exp);
        Start("Q_1_1_1");
        // Abort takes no id and ends the battle left open by the preceding Start, so status then
        // reports none.
        Login.Call<EmptyResponse>(cb => Server.Instance.QuestsAbort(cb));
        Assert.False(Login.Call<QuestStatusResponse>(cb => Server.Instance.QuestsStatus(cb)).Data.Status);
        User user = Login.Call<User>(cb => DataManager.Instance.ReloadUser(cb));
        Assert.Equal(45, user.Crystal);
        // 10 is 30 less 5 charged four times.
        Assert.Equal(10, user.Stamina);
    }

    [Fact]
    public void NoStaminaAndNoCrystalsReachTheirCallbacks()
    {
        Login.Player();
        int id = Start("Q_1_1_1").Data.BattleHistoryId;
        // The debug update leaves the user unable to pay, so the continue and the start below must
        // both fail.
        Login.Call<DebugUpdateUserResponse>(cb => Server.Instance.DebugUpdateUser(10000, 1, 0, 0, 0, 0, 0, cb));
        bool noCrystal = false, noStamina = false;
        // Each call gets a success callback that fails the test and a failure callback that sets
        // its flag; the wait needs both flags set.
        Server.Instance.QuestsContinue(id, res => Assert.Fail("continued"), () => noCrystal = true);
        Server.Instance.QuestsStart("Q_1_1_1", 1, 0, res => Assert.Fail("started"), () => noStamina = true);
        Login.Wait(() => noCrystal && noStamina);
    }

    /// <summary>The status panel's countdown to the next stamina point once it shows the user.</summary>
    static string StaminaCountdown(User user)
    {
        // Names and values alternate in this list, which Inactive receives as an array; the first
        // pair gives the balloon format.
        var fields = new System.Collections.Generic.List<object> { "m_apBalloonFormat", "{0:mm:ss}" };
        foreach (string name in new[] { "m_userName", "m_level", "m_crystal", "m_currentStamina", "m_maxStamina", "m_gold", "m_apRemainBase", "m_apRemainLabel" })
        {
            fields.AddRange(new object[] { name, new GameObject(name).AddComponent<UILabel>() });
        }
        fields.AddRange(new object[] { "m_staminaGauge", new GameObject().AddComponent<UISprite>(), "m_levelGuage", new GameObject().AddComponent<UISprite>() });
        CommonUIMain status = ClientStateTests.Inactive<CommonUIMain>(fields.ToArray());
        try
        {
            // SetUserStatus is private, so it is invoked by reflection with the user and false.
            typeof(CommonUIMain).GetMethod("SetUserStatus", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(status, new object[] { user, false });
            // Each label follows its name in the list, hence IndexOf plus one.
            return ((UILabel)fields[fields.IndexOf("m_apRemainLabel") + 1]).text;
        }
        finally
        {
            // Destroy, unlike DestroyImmediate, removes the object at the end of the frame.
            UnityEngine.Object.Destroy(status.gameObject);
        }
    }

    [Fact]
    public void AfterAStartTheStatusPanelCountsDownToTheNextStaminaPoint()
    {
        Login.Player();
        Start("Q_1_1_1");
        User user = Login.Call<User>(cb => DataManager.Instance.ReloadUser(cb));
        // Just after a start, the next stamina point is four to five minutes away.
        Assert.InRange(TimeSpan.ParseExact(StaminaCountdown(user), @"mm\:ss", null), TimeSpan.FromMinutes(4), TimeSpan.FromMinutes(5));
    }

    [Fact]
    public void OnceTheNextStaminaPointIsPastTheStatusPanelShowsZero()
    {
        Login.Player();
        Start("Q_1_1_1");
        User user = Login.Call<User>(cb => DataManager.Instance.ReloadUser(cb));
        // The current offset is kept so the finally block restores the same shift rather than
        // none.
        TimeSpan offset = ServerDate.Instance.Adjuster;
        try
        {
            // The panel redraws each second from the user it last loaded; six minutes on, that point is past.
            ServerDate.Instance.Adjust(DateTime.Now + offset + TimeSpan.FromMinutes(6));
            Assert.Equal("00:00", StaminaCountdown(user));
        }
        finally
        {
            ServerDate.Instance.Adjust(DateTime.Now + offset);
        }
    }

    [Fact]
    public void AWinPaysTheDropThatTheStartAnnouncedForADefeatedEnemy()
    {
        Login.Player();
        QuestStartResponse.ResponseData start = Start("Q_1_1_1").Data;
        // Picks one enemy that announces a drop and one that does not. If either Find returns
        // null, reading PlacementCode below throws.
        var dropping = Array.Find(start.Enemies, e => e.Drops.Exists);
        var other = Array.Find(start.Enemies, e => !e.Drops.Exists);
        int gold = PlayerState.User().Gold;
        QuestEndResponse end = Login.Call<QuestEndResponse>(cb => Server.Instance.QuestsEnd(start.BattleHistoryId, true, true, false, false, 60,
            new[] { other.PlacementCode, dropping.PlacementCode, null }, cb));
        var drop = Assert.Single(end.data.rewards.drops);
        Assert.Equal(new[] { dropping.Drops.DropType, Rewards.Drop.RewardType.Gold, dropping.Drops.DropGold }, new[] { drop.drop_type, drop.reward_type, drop.num });
        // The user's gold rises by the quest's gold plus the drop.
        Assert.Equal(gold + end.data.rewards.total_gold + drop.num, PlayerState.User().Gold);

        start = Start("Q_1_1_1").Data;
        // The second run reuses the first start's placement code and defeats only the non-dropping
        // enemy, so no drop is paid.
        end = Login.Call<QuestEndResponse>(cb => Server.Instance.QuestsEnd(start.BattleHistoryId, true, true, false, false, 60, new[] { other.PlacementCode, null, null }, cb));
        Assert.Empty(end.data.rewards.drops);
    }

    [Fact]
    public void TheFirstQuestsGoldCampaignLeavesTheAPThatTheStartCharges()
    {
        Login.Player();
        Login.Call<PeriodMasterResponse>(cb => Server.Instance.PeriodMaster(() => { }, cb));
        Quest quest = Sections()[0].SubSections[0].Quests[0];
        // The party and detail screens scale the AP by each ApDown campaign's percent.
        MstQuestCampaign campaign = Assert.Single(quest.GetCampaignes());
        Assert.Equal((int)MstQuestCampaign.Type.GoldUp, campaign.QuestCampaignType);
        // A GoldUp campaign leaves the charge at the quest's full cost, taken from 30.
        Assert.Equal(30 - quest.mstQuest.Cost, Start(quest.MstQuestCode).Data.Stamina);
    }
}
