/*
 * Drives party and unit operations through Server and DataManager as a logged-in player, with
 * Login.Call waiting for each callback's value. Tests chain requests and then read lists or the
 * user again, so the assertions check what the server kept, not only what a single response said.
 * Every test begins with Login.Player.
 */
using System;
using System.Linq;
using Belrador.System.API;
using Belrador.System.API.Common;
using Xunit;

public class PartyUnitTests
{
    /// <summary>
    /// Returns the raw UnitInfo list straight from the server rather than through DataManager.
    /// </summary>
    static UnitInfo[] Units()
    {
        return Login.Call<UnitListResponse>(cb => Server.Instance.UnitList(cb)).Data.UnitList;
    }

    [Fact]
    public void PartiesListAndOrganizeThroughDataManager()
    {
        Login.Player();
        Party[] parties = Login.Call<Party[]>(cb => DataManager.Instance.GetPartyList(cb));
        Assert.Equal(5, parties.Length);
        Assert.Equal(new[] { "UNIT_001", "UNIT_002", "UNIT_004" }, parties[0].GetMember().Select(u => u.Code));
        Assert.Equal("WP_SWORD_01", parties[0].Leader.Weapon.Code);
        // parties[1] is the party with Index 2, the one that is reorganised below.
        Assert.Null(parties[1].Leader);

        // The new party 2 takes party 1's third member at slot 1 and its leader at slot 2, so its
        // order differs from party 1.
        Party second = new Party { Index = 2 };
        second.AddMemberAt(1, parties[0].GetMember()[2]);
        second.AddMemberAt(2, parties[0].Leader);
        Login.Call<PartyOrganizeResponse>(cb => Server.Instance.PartyOrganize(second, cb));
        parties = Login.Call<Party[]>(cb => DataManager.Instance.GetPartyList(cb));
        // Both the DataManager list and the server's own PartyInfoAll must match the IDs just
        // sent, so a stale DataManager list fails the first comparison.
        Assert.Equal(second.GetMemberIDs(), parties[1].GetMemberIDs());
        Assert.Equal(second.GetMemberIDs(), Login.Call<Party[]>(cb => Server.Instance.PartyInfoAll(cb))[1].GetMemberIDs());
    }

    [Fact]
    public void UnitsWithWeaponsArriveThoughTheUnitCacheIsClearedWhileTheyLoad()
    {
        Login.Player();
        DataManager.Instance.ClearUnitListCache();
        Unit[] units = null;
        DataManager.Instance.GetUnitsWithWeaponList(u => units = u);
        // Other screens' server callbacks clear the cache while the weapon and party requests are pending.
        Login.Wait(() => { DataManager.Instance.ClearUnitListCache(); return units != null; });
        // All three units still arrive, and UNIT_001 keeps its sword, even though the cache is
        // cleared on every poll.
        Assert.Equal(3, units.Length);
        Assert.Equal("WP_SWORD_01", units.Single(u => u.Code == "UNIT_001").Weapon.Code);
    }

    [Fact]
    public void UnitsEquipEnhanceEvolveProtectAndRetire()
    {
        Login.Player();
        UnitInfo[] units = Units();
        // The first three units in the server list take the roles of leader, equip and protect
        // target, and enhance material.
        int leader = units[0].Id, second = units[1].Id, third = units[2].Id;
        Party party = new Party { Index = 1 };
        party.AddMemberAt(1, units[0].ToUnit());
        // Party 1 is reorganised to hold only the leader before the other two units are used
        // below.
        Login.Call<PartyOrganizeResponse>(cb => Server.Instance.PartyOrganize(party, cb));
        // Array.Find returns null when no staff is owned, and reading ItemId would then throw.
        int staff = Array.Find(Login.Call<WeaponsListResponse>(cb => Server.Instance.WeaponsList(cb)).Data.Weapons, w => w.MstItemCode == "WP_STAFF_01").ItemId;

        UnitEquipResponse equip = Login.Call<UnitEquipResponse>(cb => Server.Instance.UnitEquip(second, staff, cb));
        Assert.Equal(second, equip.Data.Unit.WeaponInfo.UnitId);
        // Eqip_was is null on the first equip and holds the staff once it is taken off.
        Assert.Null(equip.Data.Eqip_was);
        UnitEquipResponse unequip = Login.Call<UnitEquipResponse>(cb => Server.Instance.UnitUnequip(second, cb));
        // Unequipping leaves the shared WeaponInfo.NULL instance, which is checked by reference.
        Assert.Same(WeaponInfo.NULL, unequip.Data.Unit.WeaponInfo);
        Assert.Equal(staff, unequip.Data.Eqip_was.ItemId);

        UnitEnhanceResponse enhance = Login.Call<UnitEnhanceResponse>(cb => Server.Instance.UnitEnhanceWithUnits(leader, new[] { third }, cb));
        Assert.Equal(100, enhance.Data.TotalExp);
        Assert.Equal(100, enhance.Data.ExpenseGold);
        Assert.Equal(2, Assert.Single(enhance.Data.LevelUps.LevelUpParams).Lv);
        // Two fire pieces raise total exp from 100 to 200 without another level-up.
        enhance = Login.Call<UnitEnhanceResponse>(cb => Server.Instance.UnitEnhanceWithElements(leader, new ElementPieces { fire = 2 }, cb));
        Assert.Equal(200, enhance.Data.TotalExp);
        Assert.False(enhance.Data.LevelUps.LevelUp);
        Assert.Equal("UNIT_002", Login.Call<UnitEvolveResponse>(cb => Server.Instance.UnitEvolve(leader, "ER_UNIT_001", cb)).Data.Target.MstUnitCode);

        Assert.True(Login.Call<UnitProtectResponse>(cb => Server.Instance.UnitProtect(second, true, cb)).Data[0].Protect);
        // The protect flag is read back from a fresh server list, then cleared before the unit is
        // retired.
        Assert.True(Array.Find(Units(), u => u.Id == second).ToUnit().IsProtected);
        Login.Call<UnitProtectResponse>(cb => Server.Instance.UnitProtect(second, false, cb));
        UnitRetireResponse retire = Login.Call<UnitRetireResponse>(cb => Server.Instance.UnitRetire(new[] { second }, 200, cb));
        Assert.Equal(200, retire.Data.Total_gold);
        Unit[] left = Login.Call<Unit[]>(cb => DataManager.Instance.GetUnitsWithWeaponList(cb));
        Assert.Equal(leader, Assert.Single(left).ID);
        Assert.Equal("UNIT_002", left[0].Code);
        // 10000 - 100 - 200 - 500 + 200 = 9400. The 100 is the first enhance's ExpenseGold and the
        // final 200 is the retire's Total_gold.
        Assert.Equal(10000 - 100 - 200 - 500 + 200, Login.Call<User>(cb => DataManager.Instance.ReloadUser(cb)).Gold);
    }

    [Fact]
    public void ARarityFourUnitSellsForItsRetireGold()
    {
        Login.Player();
        Login.Call<DebugAddUnitsResponse>(cb => Server.Instance.DebugAddUnits("UNIT_003", cb));
        Unit unit = Login.Call<Unit[]>(cb => DataManager.Instance.GetUnitsWithWeaponList(cb)).Single(u => u.Code == "UNIT_003");
        // The RetireGold the client works out must equal the server's Total_gold for the same
        // unit.
        int gold = unit.RetireGold;
        Assert.Equal(gold, Login.Call<UnitRetireResponse>(cb => Server.Instance.UnitRetire(new[] { unit.ID }, gold, cb)).Data.Total_gold);
    }
}
