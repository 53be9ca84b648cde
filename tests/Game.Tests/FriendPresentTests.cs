/*
 * Runs the friend and present box API calls against the test server as a registered player.
 * Login.Call waits for each callback and returns its response, so every step sees the server state
 * the one before left. Friends and Offerers reduce those lists to user ids for the membership
 * checks. Failure callbacks either fail the test or set a flag that Login.Wait waits on, so the
 * not-found branches run too.
 */
using System;
using System.Linq;
using Belrador.System.API;
using Belrador.System.API.Common;
using Xunit;

public class FriendPresentTests
{
    static int[] Friends()
    {
        return Login.Call<FriendsFriendsResponse>(cb => Server.Instance.FriendsFriends(cb)).Data.Select(f => f.FriendUserParameters.UserId).ToArray();
    }

    static int[] Offerers()
    {
        return Login.Call<FriendsOfferedsResponse>(cb => Server.Instance.FriendsOffereds(cb)).Data.Select(f => f.OffererParameters.UserId).ToArray();
    }

    [Fact]
    public void SearchOfferApproveProtectAndReject()
    {
        Login.Player();
        var found = Login.Call<FriendsSearchResponse>(cb => Server.Instance.FriendsSearch("200003", cb, () => Assert.Fail("not found")));
        Assert.Equal(2003, found.Data.UserId);
        Assert.Equal(2003, Login.Call<FriendsSendFriendOfferResponse>(cb => Server.Instance.FriendsSendFriendOffer(2003, cb)).Data.OffererId);

        // Index 0 needs at least one pending offer in the server's data for this player.
        int offerer = Offerers()[0];
        Login.Call<FriendsApproveOfferResponse>(cb => Server.Instance.FriendsApproveOffer(offerer, cb));
        Assert.DoesNotContain(offerer, Offerers());
        Assert.Contains(offerer, Friends());

        var protect = Login.Call<FriendsProtectResponse>(cb => Server.Instance.FriendsProtect(offerer, true, cb)).Data;
        Assert.True(Assert.Single(protect).Protect);
        // The friends list must carry the same flag, so the change is stored and not only echoed
        // in the response.
        Assert.True(Login.Call<FriendsFriendsResponse>(cb => Server.Instance.FriendsFriends(cb)).Data.Single(f => f.FriendUserParameters.UserId == offerer).Protect);

        Login.Call<FriendsRejectFriendResponse>(cb => Server.Instance.FriendsRejectFriend(offerer, cb));
        Assert.DoesNotContain(offerer, Friends());
    }

    [Fact]
    public void RejectedOfferLeavesTheOfferedList()
    {
        Login.Player();
        int offerer = Offerers()[0];
        // Rejecting returns the offerer's id and must neither keep the offer nor make a
        // friendship.
        Assert.Equal(offerer, Login.Call<FriendsRejectOfferResponse>(cb => Server.Instance.FriendsRejectOffer(offerer, cb)).Data.OffererId);
        Assert.DoesNotContain(offerer, Offerers());
        Assert.DoesNotContain(offerer, Friends());
    }

    [Fact]
    public void InviteCodeRewardsAndUnknownCodesTakeTheNotFoundBranches()
    {
        Login.Player();
        bool notFound = false;
        // An unknown id takes the not-found callback; the success callback would fail the test.
        Server.Instance.FriendsSearch("999999", r => Assert.Fail("found"), () => notFound = true);
        Login.Wait(() => notFound);

        int code = 0;
        // The failure callback gets a message and a status code; code stays 0 until it runs, so
        // the wait ends on the first failure.
        Server.Instance.FriendsInviteCode("NO_SUCH_CODE", r => Assert.Fail("accepted"), (m, c) => code = c);
        Login.Wait(() => code != 0);
        Assert.Equal(404, code);

        int presents = PlayerState.User().PresentBoxCount;
        Login.Call<EmptyResponse>(cb => Server.Instance.FriendsInviteCode("INVITE2001", cb, (m, c) => Assert.Fail(m)));
        // A valid invite code adds exactly one present to the box.
        Assert.Equal(presents + 1, PlayerState.User().PresentBoxCount);
    }

    [Fact]
    public void PresentsReceivedRemovedAndBulkReceived()
    {
        Login.Player();
        // Each gift redeems a fresh serial code, which puts a present in the box, and returns the
        // id of the list's last entry as the newest one.
        Func<int> gift = () =>
        {
            Login.Call<OptionsSerialCodeResponse>(cb => Server.Instance.OptionsSerialCode("SERIAL-" + Guid.NewGuid(), cb));
            return Login.Call<PresentBoxesListResponse>(cb => Server.Instance.PresentBoxesList(cb)).Data.Last().Id;
        };
        Func<int> gold = () => PlayerState.User().Gold;
        int before = gold();

        var received = Login.Call<PresentBoxesReceiveResponse>(cb => Server.Instance.PresentBoxesReceive(gift(), cb)).Data;
        Assert.True(received.IsReceived);
        // Receiving that present gives 1000 gold, so each gift is worth 1000.
        Assert.Equal(before + 1000, gold());

        int removed = gift();
        Assert.Equal(removed, Login.Call<PresentBoxesRemoveResponse>(cb => Server.Instance.PresentBoxesRemove(removed, cb)).Data.Id);
        // Removing a present returns its id and gives no gold.
        Assert.Equal(before + 1000, gold());

        gift();
        gift();
        var bulk = Login.Call<PresentBoxesBulkReceiveFromLatestResponse>(cb => Server.Instance.PresentBoxesBulkReceiveFromLatest(cb)).Data;
        // Lower bounds, because the bulk receive may also take presents already in the box; the
        // two new gifts bring gold to at least before + 3000.
        Assert.True(bulk.Length >= 2);
        Assert.True(gold() >= before + 3000);

        int last = gift();
        Assert.Contains(last, Login.Call<PresentBoxesRemoveAllResponse>(cb => Server.Instance.PresentBoxesRemoveAll(cb)).Data.Ids);
        // After removing all, the box list is empty and the ids returned include the newest gift.
        Assert.Empty(Login.Call<PresentBoxesListResponse>(cb => Server.Instance.PresentBoxesList(cb)).Data);
    }
}
