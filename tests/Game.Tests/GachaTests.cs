/*
 * Draws from the unit and event gachas through the API as a registered player and checks what the
 * server changes: crystals, the unit list, the rate map and the box prize list. PlayerState reads
 * the user and units from the server on each call and sets crystals through the debug update call,
 * passing the other user fields back as read.
 */
using System.Linq;
using Belrador.System.API;
using Xunit;

public class GachaTests
{
    [Fact]
    public void DrawAddsTheUnitTakesCrystalsAndReportsShortage()
    {
        Login.Player();
        // 60 crystals pay for one draw at 50 and leave 10, too few for a second.
        PlayerState.SetCrystals(60);
        var rates = Login.Call<GachasPrizeRateMapResponse>(cb => Server.Instance.GachasPrizeRateMap("GACHA_UNIT_01", cb));
        // The rates must sum to 100 within three decimal places.
        Assert.Equal(100.0, rates.Data.Rate_map.Sum(r => r.Rate), 3);
        int units = PlayerState.Units().Length;

        var res = Login.Call<GachaResponse>(cb => Server.Instance.Gacha("unit", "GACHA_UNIT_01", 1, 50, false, cb, () => Assert.Fail("short")));
        var prize = Assert.Single(res.Data.Gacha_prizes);
        Assert.Equal(7, prize.PrizeType);
        Assert.Contains(PlayerState.Units(), u => u.MstUnitCode == prize.PrizeCode);
        Assert.Equal(units + 1, PlayerState.Units().Length);
        Assert.Equal(10, PlayerState.User().Crystal);

        bool shortage = false;
        // With 10 crystals left, below the price of 50, the shortage callback must run instead of
        // a draw.
        Server.Instance.Gacha("unit", "GACHA_UNIT_01", 1, 50, false, r => Assert.Fail("drawn"), () => shortage = true);
        Login.Wait(() => shortage);
    }

    [Fact]
    public void AChainDrawOfTheUnitGachaGivesTenPrizes()
    {
        Login.Player();
        // 500 crystals cover the chain draw priced at 500.
        PlayerState.SetCrystals(500);
        var res = Login.Call<GachaResponse>(cb => Server.Instance.Gacha("unit", "GACHA_UNIT_01", (int)Gacha.GachaType.Continuity, 500, false, cb, () => Assert.Fail("short")));
        Assert.Equal(10, res.Data.Gacha_prizes.Length);
        // The lambda's result is dropped, so this passes as long as FindByValue does not throw for
        // any prize's rarity.
        Assert.All(res.Data.Gacha_prizes, p => RarityInfo.FindByValue(p.Rarity));
    }

    [Fact]
    public void BoxListShowsDrawnPrizesUntilReset()
    {
        Login.Player();
        // The event gacha's trade item is added through the debug call so the draw below can be
        // paid.
        Login.Call<DebugAddItemsResponse>(cb => Server.Instance.DebugAddItem(MstGacha.FindByCode("GACHA_EVENT_01").TradeItemCode, cb));
        var box = Login.Call<GachasBoxPrizeListResponse>(cb => Server.Instance.GachasBoxPrizeList("GACHA_EVENT_01", cb)).Data;
        Assert.DoesNotContain(box, p => p.Obtain);

        var drawn = Login.Call<GachaResponse>(cb => Server.Instance.Gacha("event", "GACHA_EVENT_01", 1, 0, true, cb, () => Assert.Fail("no ticket"))).Data.Gacha_prizes[0];
        box = Login.Call<GachasBoxPrizeListResponse>(cb => Server.Instance.GachasBoxPrizeList("GACHA_EVENT_01", cb)).Data;
        // Exactly one box entry is marked obtained, and it is the drawn prize.
        Assert.Equal(drawn.PrizeCode, Assert.Single(box, p => p.Obtain).PrizeCode);

        Login.Call<GachasResetGainedBoxPrizesResponse>(cb => Server.Instance.GachasResetGainedBoxPrize("GACHA_EVENT_01", cb));
        box = Login.Call<GachasBoxPrizeListResponse>(cb => Server.Instance.GachasBoxPrizeList("GACHA_EVENT_01", cb)).Data;
        // The reset clears every obtained mark.
        Assert.DoesNotContain(box, p => p.Obtain);
    }
}

/// <summary>The registered player's state as Server.cs reads it, and crystals set through the debug call.</summary>
static class PlayerState
{
    public static User User()
    {
        return Login.Call<UserInfoResponse>(cb => Server.Instance.UserInfo(cb)).Data;
    }

    public static Belrador.System.API.Common.UnitInfo[] Units()
    {
        return Login.Call<UnitListResponse>(cb => Server.Instance.UnitList(cb)).Data.UnitList;
    }

    public static void SetCrystals(int crystals)
    {
        User u = User();
        // Gold, level, stamina and friend points go back as read, so only crystals change.
        Login.Call<DebugUpdateUserResponse>(cb => Server.Instance.DebugUpdateUser(u.Gold, u.Lv, u.Stamina, crystals, 0, u.FriendPoint, 0, cb));
    }
}
