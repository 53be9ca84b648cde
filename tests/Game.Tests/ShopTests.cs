using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Belrador.System.API;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class ShopTests
{
    [Fact]
    public void CrystalsArriveOnlyAfterTheStorePaysAndTheReceiptIsValidated()
    {
        Login.Player();
        PlayerState.SetCrystals(10);
        // Takes the first crystal pack from the served shop list; the later crystal sum depends on
        // its SaleNum.
        ShopItem crystal = Login.Call<ShopsListResponse>(cb => Server.Instance.ShopsList(cb)).Data.FilterCrystals()[0];
        Assert.True(CanPurchase(crystal, MstShop.AgeRange.Over19));
        PurchaseState.StateEnum? paid = null;
        // With no store event yet, ten frames pass without the callback firing. The purchase stays
        // marked unfinished and crystals stay at 10, so payment alone grants nothing.
        PurchaseState.Instance.StartPurchase(crystal, s => paid = s);
        FrameLoop.Run(10);
        Assert.Null(paid);
        Assert.True(PurchaseState.Instance.HasUnfinishedPurchase);
        Assert.Equal(10, PlayerState.User().Crystal);

        // Stands in for the store reporting payment, with a token and an empty JSON receipt. The
        // StartPurchase callback has run by the next line, without any wait.
        StoreEvents.OnMarketPurchase(new PurchasableVirtualItem { ItemId = crystal.Code }, "", new Dictionary<string, string> { { "token", "TOKEN" }, { "originalJson", "{}" } });
        Assert.Equal(PurchaseState.StateEnum.PaymentSucceeded, paid);
        PurchaseState.StateEnum? validated = null;
        PurchaseState.Instance.StartReceiptValidation(s => validated = s);
        // Validation answers through its callback later, so the test polls until it has been
        // called.
        Login.Wait(() => validated != null);
        Assert.Equal(PurchaseState.StateEnum.ValidationSucceeded, validated);
        Assert.False(PurchaseState.Instance.HasUnfinishedPurchase);
        // For example, a pack with SaleNum 50 takes the balance from 10 to 60.
        Assert.Equal(10 + crystal.SaleNum, PlayerState.User().Crystal);
    }

    [Fact]
    public void AfterPaymentWithoutPreparePaymentIsRefused()
    {
        Login.Player();
        PlayerState.SetCrystals(10);
        ShopItem crystal = Login.Call<ShopsListResponse>(cb => Server.Instance.ShopsList(cb)).Data.FilterCrystals()[0];
        // Unlike the first test, no CanPurchase check is made before buying, which is the missing
        // prepare step this test relies on.
        PurchaseState.Instance.StartPurchase(crystal, s => { });
        StoreEvents.OnMarketPurchase(new PurchasableVirtualItem { ItemId = crystal.Code }, "", new Dictionary<string, string> { { "token", "TOKEN" }, { "originalJson", "{}" } });
        // Finish changes the shared tutorial progress, so the phase is saved here and put back in
        // finally for later tests.
        int phase = TutorialProgress.CurrentPhaseNo.Value;
        try
        {
            TutorialProgress.Finish();
            PurchaseState.StateEnum? validated = null;
            PurchaseState.Instance.StartReceiptValidation(s => validated = s);
            YesNoDialog shown = null;
            // Validation opens a YesNoDialog; the test presses its private No button through
            // reflection, and the result is ValidationFailed with crystals still at 10.
            Login.Wait(() => (shown = UnityEngine.Object.FindObjectOfType<YesNoDialog>()) != null);
            EventDelegate.Execute(((UIButton)typeof(YesNoDialog).GetField("m_noButton", Private).GetValue(shown)).onClick);
            Login.Wait(() => validated != null);
            Assert.Equal(PurchaseState.StateEnum.ValidationFailed, validated);
            Assert.Equal(10, PlayerState.User().Crystal);
        }
        finally
        {
            TutorialProgress.CurrentPhaseNo.Value = phase;
        }
    }

    /// <summary>
    /// Flags for reading private instance fields such as m_noButton.
    /// </summary>
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    /// <summary>
    /// Passes the age range as an int and blocks in Login.Wait until the callback has filled the
    /// nullable, then returns its value.
    /// </summary>
    static bool CanPurchase(ShopItem item, MstShop.AgeRange age)
    {
        bool? allowed = null;
        PurchaseState.Instance.CanPurchase(item, (int)age, ok => allowed = ok);
        Login.Wait(() => allowed != null);
        return allowed.Value;
    }

    [Fact]
    public void PreparePaymentAllowsAnAdultAndRefusesAMinorOverTheLimit()
    {
        Login.Player();
        ShopItem[] crystals = Login.Call<ShopsListResponse>(cb => Server.Instance.ShopsList(cb)).Data.FilterCrystals();
        Assert.True(CanPurchase(crystals[0], MstShop.AgeRange.Over19));
        // First throws if no crystal pack costs more than 5000, so the served list must hold one.
        Assert.False(CanPurchase(crystals.First(c => c.Price > 5000), MstShop.AgeRange.Under16));
    }

    [Fact]
    public void SlotExpansionIsPaidInCrystals()
    {
        Login.Player();
        PlayerState.SetCrystals(10);
        User user = PlayerState.User();
        // The response's MaxUnits pairs the old and new limits. The expansion adds 5 slots and
        // takes the balance from 10 to 5 crystals.
        var bought = Login.Call<ShopsPurchaseResponse>(cb => Server.Instance.ShopsPurchase("SHOP_UNIT_EXPANSION", cb)).Data;
        Assert.Equal(new[] { user.MaxUnits, user.MaxUnits + 5 }, bought.MaxUnits);
        // Read again so the last two assertions see the state after the purchase.
        user = PlayerState.User();
        Assert.Equal(5, user.Crystal);
        Assert.Equal(bought.MaxUnits[1], user.MaxUnits);
    }
}
