/*
 * Checks account transfer and the option endpoints through blocking Login.Call requests. A
 * transfer code issued with a password is confirmed by TransfersInfo and then used to move the
 * player to a new user token, keeping the name. Push on and off is echoed by both the response and
 * the reloaded user. Redeeming a serial code adds one present.
 */
using System;
using System.Linq;
using Belrador.System.API;
using Xunit;

public class TransferOptionTests
{
    [Fact]
    public void IssuedCodeTransfersThePlayerToANewToken()
    {
        Login.Player();
        var issued = Login.Call<TransfersIssueResponse>(cb => Server.Instance.TransfersIssue("pass1234", cb)).Data;
        Assert.False(string.IsNullOrEmpty(issued.TransferCode));
        var info = Login.Call<TransfersInfoResponse>(cb => Server.Instance.TransfersInfo(cb)).Data;
        Assert.True(info.Exists);
        Assert.Equal(issued.TransferCode, info.TransferCode);

        // Captured before the transfer, so the change of token and the kept name can be compared
        // afterwards.
        string token = ClientInfo.UserToken.Value;
        string name = PlayerState.User().Name;
        var moved = Login.Call<TransfersTransferResponse>(cb => Server.Instance.TransfersTransfer(issued.TransferCode, "pass1234", cb)).Data;
        // The client's stored token is replaced by the one the transfer returns.
        Assert.NotEqual(token, ClientInfo.UserToken.Value);
        Assert.Equal(moved.UserToken, ClientInfo.UserToken.Value);
        Assert.Equal(name, PlayerState.User().Name);
    }

    [Fact]
    public void PushSettingAndSerialCodeReachThePlayer()
    {
        Login.Player();
        Assert.True(Login.Call<OptionsPushResponse>(cb => Server.Instance.OptionsPush(true, "PUSH_TOKEN", cb)).Data.PushRequire);
        Assert.True(PlayerState.User().PushRequire);
        Assert.False(Login.Call<OptionsPushResponse>(cb => Server.Instance.OptionsPush(false, string.Empty, cb)).Data.PushRequire);
        Assert.False(PlayerState.User().PushRequire);

        int presents = PlayerState.User().PresentBoxCount;
        // A fresh Guid gives each run a serial code that has not been redeemed before.
        Login.Call<OptionsSerialCodeResponse>(cb => Server.Instance.OptionsSerialCode("SERIAL-" + Guid.NewGuid(), cb));
        Assert.Equal(presents + 1, PlayerState.User().PresentBoxCount);
        // The newest present, taken as the last in the list, carries a reward count of 1000.
        Assert.Equal(1000, Login.Call<PresentBoxesListResponse>(cb => Server.Instance.PresentBoxesList(cb)).Data.Last().RewardNum);
    }
}
