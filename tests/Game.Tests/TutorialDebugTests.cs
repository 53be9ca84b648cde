/*
 * Drives tutorial and debug server endpoints and checks their effects through the normal list and
 * user calls. Tickets reloads the user before reading the count, so each read reflects the server.
 * The tests cover a tutorial ticket paying for a gacha draw and the present sent on completion.
 * They also check debug grants of units, weapons, element pieces and evolve materials, debug user
 * fields and login days, and quest start and abort. Resuming at the gacha tutorial phase has to
 * open its gacha. Tests that change the tutorial phase restore it in finally.
 */
using System.Linq;
using Belrador.System.API;
using Belrador.System.API.Common;
using Xunit;

public class TutorialDebugTests
{
    /// <summary>
    /// Item code counted by Tickets.
    /// </summary>
    const string Ticket = "ITEM_GACHA_TICKET";

    static int Tickets()
    {
        Login.Call<User>(cb => DataManager.Instance.ReloadUser(cb));
        return DataManager.Instance.GetTicketsCount(Ticket);
    }

    [Fact]
    public void TicketFromTheTutorialPaysForADrawAndCompletionSendsAPresent()
    {
        Login.Player();
        int tickets = Tickets();
        Login.Call<TutorialsAddTicketResponse>(cb => Server.Instance.TutorialsAddTicket(Tutorial.Phase.No18_Home, cb));
        Assert.Equal(tickets + 1, Tickets());

        // With no crystals, the draw can only be paid by the ticket. The last argument fails the
        // test if the server's shortage callback runs.
        PlayerState.SetCrystals(0);
        var res = Login.Call<GachaResponse>(cb => Server.Instance.Gacha("unit", "GACHA_UNIT_01", 1, 0, true, cb, () => Assert.Fail("short")));
        Assert.Single(res.Data.Gacha_prizes);
        // The count back at its starting value shows the draw used the granted ticket.
        Assert.Equal(tickets, Tickets());

        Login.Call<TutorialsCompleteResponse>(cb => Server.Instance.TutorialsComplete(cb));
        Assert.Contains(Login.Call<PresentBoxesListResponse>(cb => Server.Instance.PresentBoxesList(cb)).Data, p => p.Title == "Tutorial reward");
    }

    [Fact]
    public void DebugGrantsShowInTheLists()
    {
        Login.Player();
        Login.Call<DebugAddUnitsResponse>(cb => Server.Instance.DebugAddUnits("UNIT_005", cb));
        // The granted unit is expected as the last entry of the unit list.
        var unit = PlayerState.Units().Last();
        Assert.Equal("UNIT_005", unit.MstUnitCode);
        Login.Call<DebugSetUnitsLvResponse>(cb => Server.Instance.DebugSetUnitsLv(unit.Id, 4, cb));
        Assert.Equal(4, PlayerState.Units().Single(u => u.Id == unit.Id).Lv);

        Login.Call<DebugAddItemsResponse>(cb => Server.Instance.DebugAddItem("WP_MACE_01", cb));
        var weapon = Login.Call<WeaponsListResponse>(cb => Server.Instance.WeaponsList(cb)).Data.Weapons.Last();
        Assert.Equal("WP_MACE_01", weapon.MstItemCode);
        Login.Call<DebugSetWeaponsLvResponse>(cb => Server.Instance.DebugSetWeaponsLv(weapon.ItemId, 3, cb));
        Assert.Equal(3, Login.Call<WeaponsListResponse>(cb => Server.Instance.WeaponsList(cb)).Data.Weapons.Single(w => w.ItemId == weapon.ItemId).WeaponLv);

        int fire = Login.Call<ItemElementPiecesResponse>(cb => Server.Instance.ItemsElementPieces(cb)).Data.FireNum;
        Login.Call<EmptyResponse>(cb => Server.Instance.DebugAddElementPieces(new ElementPieces { fire = 5 }, cb));
        Assert.Equal(fire + 5, Login.Call<ItemElementPiecesResponse>(cb => Server.Instance.ItemsElementPieces(cb)).Data.FireNum);

        // Sums every entry with the stone code, so the count holds however many entries the server
        // returns.
        System.Func<int> stones = () => Login.Call<ItemEvolveMaterialsResponse>(cb => Server.Instance.ItemsEvolveMaterials(cb)).Data
            .Where(m => m.MstEvolveMaterialCode == "EM_STONE_01").Sum(m => m.Num);
        int before = stones();
        Login.Call<EmptyResponse>(cb => Server.Instance.DebugAddEvolveMaterials(new EvolveMaterials { evolve_materials = new[] { new EvolveMaterial("EM_STONE_01", 3) } }, cb));
        // Three stones come from the direct grant, so the +5 below means the recipe grant adds 2
        // more.
        Login.Call<EmptyResponse>(cb => Server.Instance.DebugAddEvolveRecipeMaterials("ER_UNIT_001", cb));
        Assert.Equal(before + 5, stones());
    }

    [Fact]
    public void DebugUserLoginDaysQuestsAndQuestStart()
    {
        Login.Player();
        // The read-back values are gold 1234, level 5, stamina 40, crystals 10 and friend points
        // 77.
        Login.Call<DebugUpdateUserResponse>(cb => Server.Instance.DebugUpdateUser(1234, 5, 40, 7, 3, 77, 0, cb));
        User user = PlayerState.User();
        Assert.Equal(new[] { 1234, 5, 40, 10, 77 }, new[] { user.Gold, user.Lv, user.Stamina, user.Crystal, user.FriendPoint });

        Login.Call<DebugUpdateUserResponse>(cb => Server.Instance.DebugUpdateUserLoginBonus(3, cb));
        // The fourth login day is the first day of the three-day card's second round.
        UserLoginBonusResponse bonus = Login.Call<UserLoginBonusResponse>(cb => Server.Instance.UserLoginBonus(cb));
        Assert.Equal(new[] { 1, 1 }, new[] { bonus.Data.BonusDay, bonus.Data.CycleNum });

        Login.Call<DebugOpenAllQuestsResponse>(cb => Server.Instance.DebugOpenAllQuests(1, cb));
        Assert.Contains(Login.Call<QuestListResponse>(cb => Server.Instance.CurrentQuestList(1, cb)).Data.Quests, q => q.MstQuestCode == "Q_1_2_1");

        var battle = Login.Call<QuestStartResponse>(cb => Server.Instance.DebugQuestStart(new[] { "UNIT_003" }, "", "Q_1_2_1", cb)).Data;
        Assert.Equal("Q_1_2_1", battle.MstQuestCode);
        // Stamina was set to 40 above, so 32 means this quest start cost 8.
        Assert.Equal(32, battle.Stamina);
        // One member, because one unit code and an empty helper were passed.
        Assert.Single(battle.PartyMembers);
        // Ends the started quest so the player is not left mid-battle.
        Login.Call<EmptyResponse>(cb => Server.Instance.QuestsAbort(cb));
    }

    [Fact]
    public void ResumingAtTheGachaTutorialOpensItsGacha()
    {
        Login.Player();
        // The phase is shared progress, saved here and restored in finally.
        int phase = TutorialProgress.CurrentPhaseNo.Value;
        try
        {
            TutorialProgress.CurrentPhaseNo.Value = (int)Tutorial.Phase.No24_ProScoutGacha;
            ClientStateTests.CommonUI();
            TutorialPhaseController.GotoResumeScene();
            TestEnv.RunUntil(() => UnityEngine.Application.loadedLevelName == GachaMain.SceneName);
            // The resumed gacha screen receives its gacha through CommonUIMain.CurrentParameter.
            Assert.Equal("PROSCOUT_GACHA_001", ((Gacha)CommonUIMain.CurrentParameter).MstGacha.Code);
        }
        finally
        {
            TutorialProgress.CurrentPhaseNo.Value = phase;
        }
    }
}
