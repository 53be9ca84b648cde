using System;
using Belrador.System.API;
using Belrador.System.API.Common;
using Xunit;

public class UserTests
{
    [Fact]
    public void NewPlayRegistInitInfoUpdateAndLoginBonus()
    {
        Login.Start();
        Assert.True(Login.Call<UserNewPlayResponse>(Server.Instance.UserNewPlay).data.new_play);
        string token = ClientInfo.UserToken.Value;
        Login.Call<UserRegistResponse>(cb => Server.Instance.UserRegist("Tester", "PRINCESS_02", "", cb, null));
        ClientInfo.UserToken.Value = "";
        UserInitResponse init = Login.Call<UserInitResponse>(Server.Instance.UsersInit);
        Assert.False(init.data.new_play);
        Assert.Equal(token, ClientInfo.UserToken.Value);
        Assert.NotEmpty(init.data.url.GooglePlayStore);

        User user = Login.Call<User>(cb => DataManager.Instance.ReloadUser(cb));
        Assert.Equal("Tester", user.Name);
        Assert.Equal("PRINCESS_02", user.Princess.MstPrincessCode);
        Assert.Equal(3, user.PresentBoxCount);
        Assert.Equal(0, DataManager.Instance.GetTicketsCount("ITEM_GACHA_TICKET"));

        Login.Call<EmptyResponse>(cb => Server.Instance.UserUpdate("Renamed", "Hello", cb));
        UserLoginBonusResponse bonus = Login.Call<UserLoginBonusResponse>(cb => Server.Instance.UserLoginBonus(cb));
        Assert.True(bonus.Data.Daily);
        Assert.Equal(1, bonus.Data.BonusDay);
        Assert.Equal("LB_DAILY_1", bonus.Data.Bonuses[0]);
        Assert.False(Login.Call<UserLoginBonusResponse>(cb => Server.Instance.UserLoginBonus(cb)).Data.Daily);
        user = Login.Call<User>(cb => DataManager.Instance.ReloadUser(cb));
        Assert.Equal("Renamed", user.Name);
        Assert.Equal("Hello", user.Comment);
        Assert.Equal(4, user.PresentBoxCount);
        Assert.Equal("PRINCESS_02", user.Princess.MstPrincessCode);
    }

    [Fact]
    public void RegistErrorsReachTheErrorCallback()
    {
        Login.Start();
        Login.Call<UserNewPlayResponse>(Server.Instance.UserNewPlay);
        Func<string, Tuple<string, int>> regist = name => Login.Call<Tuple<string, int>>(cb =>
            Server.Instance.UserRegist(name, "PRINCESS_01", "", res => cb(null), (msg, code) => cb(Tuple.Create(msg, code))));

        Assert.Equal(400, regist("A name far too long").Item2);
        ClientInfo.UserToken.Value = "not-the-token";
        Tuple<string, int> error = regist("Tester");
        Assert.Equal(401, error.Item2);
        Assert.Equal("unknown user token", error.Item1);
        Assert.True(Login.Call<UserInitResponse>(Server.Instance.UsersInit).data.new_play);
        ServerInfo.APIHost = TestEnv.Host + "/down";
        Assert.Equal(-1, regist("Tester").Item2);
        TestEnv.UseServer();
    }
}
