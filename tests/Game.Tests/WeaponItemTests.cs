/*
 * Checks weapon, item and reinforcement endpoints for a fresh player, whose starting inventory the
 * asserted numbers depend on. The sword is enhanced first with the staff as material and then with
 * fire pieces. A bow received from the present box is sold, and item types and evolve stones are
 * checked. The reinforcement test lists three helpers, protects one, reads back the histories and
 * sets the player's own support unit.
 */
using System;
using System.Linq;
using Belrador.System.API;
using Belrador.System.API.Common;
using Xunit;

public class WeaponItemTests
{
    [Fact]
    public void WeaponsListEnhanceAndSellWithItemsAndPieces()
    {
        Login.Player();
        Weapon[] weapons = Login.Call<Weapon[]>(cb => DataManager.Instance.GetWeaponList(cb));
        // The starting weapons are ordered staff then sword, so index 1 is the sword.
        Assert.Equal(new[] { "WP_STAFF_01", "WP_SWORD_01" }, weapons.Select(w => w.Code));
        Weapon sword = weapons[1];
        WeaponInfo equipped = Assert.Single(Login.Call<WeaponsEquippedListResponse>(cb => Server.Instance.WeaponsEquippedList(cb)).Data.Weapons);
        Assert.Equal(sword.ID, equipped.ItemId);
        Assert.Equal(sword.UnitId, equipped.UnitId);

        // Using the staff as material gives 80 experience and level 2.
        WeaponsEnhanceResponse enhance = Login.Call<WeaponsEnhanceResponse>(cb => Server.Instance.WeaponsEnhanceWithWeapons(sword.ID, new[] { weapons[0].ID }, cb));
        Assert.Equal(80, enhance.Data.TotalExp);
        Assert.Equal(2, enhance.Data.Weapon.WeaponLv);
        // Two fire pieces add 50 experience, taking the total from 80 to 130, and leave 8 fire
        // pieces.
        enhance = Login.Call<WeaponsEnhanceResponse>(cb => Server.Instance.WeaponsEnhanceWithElements(sword.ID, new ElementPieces { fire = 2 }, cb));
        Assert.Equal(130, enhance.Data.TotalExp);
        Assert.Equal(8, Login.Call<ItemElementPiecesResponse>(cb => Server.Instance.ItemsElementPieces(cb)).Data.FireNum);

        // Receiving the presents yields the bow, the single weapon WeaponsList returns here.
        Login.Call<PresentBoxesBulkReceiveFromLatestResponse>(cb => Server.Instance.PresentBoxesBulkReceiveFromLatest(cb));
        WeaponInfo bow = Assert.Single(Login.Call<WeaponsListResponse>(cb => Server.Instance.WeaponsList(cb)).Data.Weapons);
        Assert.Equal("WP_BOW_01", bow.MstItemCode);
        // Selling the bow with 100 passed in yields a total of 100 gold; afterwards GetWeaponList
        // holds only the sword.
        Assert.Equal(100, Login.Call<WeaponsSellResponse>(cb => Server.Instance.WeaponsSell(new[] { bow.ItemId }, 100, cb)).Data.TotalGold);
        Assert.Equal(sword.ID, Assert.Single(Login.Call<Weapon[]>(cb => DataManager.Instance.GetWeaponList(cb))).ID);

        ItemListResponse.ItemInfo[] items = Login.Call<ItemListResponse>(cb => Server.Instance.ItemList(cb)).Data;
        // OP_001 converts to an item of type 2.
        Assert.Equal(2, Array.Find(items, i => i.MstItemCode == "OP_001").ToItem().ItemType);
        EvolveMaterial stone = Assert.Single(Login.Call<ItemEvolveMaterialsResponse>(cb => Server.Instance.ItemsEvolveMaterials(cb)).Data);
        Assert.Equal("EM_STONE_01", stone.MstEvolveMaterialCode);
        Assert.Equal(2, stone.Num);
    }

    [Fact]
    public void ReinforcementsListHistoriesProtectAndSet()
    {
        Login.Player();
        Reinforcement[] helpers = Login.Call<ReinforcementsListResponse>(cb => Server.Instance.ReinforcementsList(cb)).Data.Reinforcements;
        // Helpers come ordered by user id, and the first is a friend using UNIT_003.
        Assert.Equal(new[] { 2001, 2002, 2003 }, helpers.Select(h => h.UserId));
        Assert.True(helpers[0].Friend);
        Assert.Equal("UNIT_003", helpers[0].MstUnitCode);

        ReinforcementsProtectResponse protect = Login.Call<ReinforcementsProtectResponse>(cb => Server.Instance.ReinforcementsProtect(2002, true, cb));
        Assert.Equal(2002, Assert.Single(protect.Data).SupportUserId);
        ReinforcementsHistoriesResponse.ResponseData[] histories = Login.Call<ReinforcementsHistoriesResponse>(cb => Server.Instance.ReinforcementsHistories(cb)).Data;
        // Only the second history, the one for user 2002, is protected after the call above, and
        // that helper's name is Bob.
        Assert.Equal(new[] { false, true, false }, histories.Select(h => h.IsProtected));
        Assert.Equal("Bob", histories[1].SupportUserParameters.Name);

        // The third unit's id is set as the player's reinforcement and read back from the reloaded
        // user.
        int unitId = Login.Call<UnitListResponse>(cb => Server.Instance.UnitList(cb)).Data.UnitList[2].Id;
        Login.Call<ReinforcementsSetResponse>(cb => Server.Instance.ReinforcementsSet(unitId, cb));
        Assert.Equal(unitId, Login.Call<User>(cb => DataManager.Instance.ReloadUser(cb)).ReinforcementUnitId);
    }
}
