using UnityEngine;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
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
        // The token from the new play is kept to show that init brings the same one back after it
        // is cleared.
        string token = ClientInfo.UserToken.Value;
        Login.Call<UserRegistResponse>(cb => Server.Instance.UserRegist("Tester", "PRI_001", "", cb, null));
        ClientInfo.UserToken.Value = "";
        UserInitResponse init = Login.Call<UserInitResponse>(Server.Instance.UsersInit);
        Assert.False(init.data.new_play);
        Assert.Equal(token, ClientInfo.UserToken.Value);
        // The init response carries a store URL for Google Play.
        Assert.NotEmpty(init.data.url.GooglePlayStore);

        User user = Login.Call<User>(cb => DataManager.Instance.ReloadUser(cb));
        Assert.Equal("Tester", user.Name);
        Assert.Equal("PRI_001", user.Princess.MstPrincessCode);
        // A fresh registration starts with 3 presents; the daily bonus below makes it 4.
        Assert.Equal(3, user.PresentBoxCount);
        Assert.Equal(0, DataManager.Instance.GetTicketsCount("ITEM_GACHA_TICKET"));

        Login.Call<EmptyResponse>(cb => Server.Instance.UserUpdate("Renamed", "Hello", cb));
        UserLoginBonusResponse bonus = Login.Call<UserLoginBonusResponse>(cb => Server.Instance.UserLoginBonus(cb));
        Assert.True(bonus.Data.Daily);
        Assert.Equal(1, bonus.Data.BonusDay);
        Assert.Equal("LB_DAILY_1", bonus.Data.Bonuses[0]);
        // A second bonus call on the same day is no longer daily.
        Assert.False(Login.Call<UserLoginBonusResponse>(cb => Server.Instance.UserLoginBonus(cb)).Data.Daily);
        user = Login.Call<User>(cb => DataManager.Instance.ReloadUser(cb));
        Assert.Equal("Renamed", user.Name);
        Assert.Equal("Hello", user.Comment);
        Assert.Equal(4, user.PresentBoxCount);
        Assert.Equal("PRI_001", user.Princess.MstPrincessCode);
    }

    [Fact]
    public void RegistErrorsReachTheErrorCallback()
    {
        Login.Start();
        Login.Call<UserNewPlayResponse>(Server.Instance.UserNewPlay);
        // Maps success to null and an error to its (message, code) pair. Every call below expects
        // an error, because a null result would throw at Item2.
        Func<string, Tuple<string, int>> regist = name => Login.Call<Tuple<string, int>>(cb =>
            Server.Instance.UserRegist(name, "PRI_000", "", res => cb(null), (msg, code) => cb(Tuple.Create(msg, code))));

        // A name over the allowed length is refused with 400.
        Assert.Equal(400, regist("A name far too long").Item2);
        ClientInfo.UserToken.Value = "not-the-token";
        Tuple<string, int> error = regist("Tester");
        Assert.Equal(401, error.Item2);
        Assert.Equal("unknown user token", error.Item1);
        // Under an unknown token, init reports a new play.
        Assert.True(Login.Call<UserInitResponse>(Server.Instance.UsersInit).data.new_play);
        // With the API host pointed at the /down path, the error callback is expected to receive
        // code -1.
        ServerInfo.APIHost = TestEnv.Host + "/down";
        Assert.Equal(-1, regist("Tester").Item2);
        // The server is already running, so this only points the API and CDN hosts back at it for
        // later tests.
        TestEnv.UseServer();
    }

    /// <summary>The login bonus screen's states up to its fade-in, over a card of three frames.</summary>
    static LoginBonusMain LoginBonusCard()
    {
        // Each of the three frames gets Stamp and Cover sprites and a StampController whose
        // private texture, stamp and cover fields are filled through reflection.
        GameObject grid = new GameObject("Grid");
        for (int i = 0; i < 3; i++)
        {
            GameObject frame = new GameObject("Frame" + i);
            frame.transform.parent = grid.transform;
            UISprite stamp = new GameObject("Stamp").AddComponent<UISprite>();
            stamp.transform.parent = frame.transform;
            UISprite cover = new GameObject("Cover").AddComponent<UISprite>();
            cover.transform.parent = frame.transform;
            frame.AddComponent<StampController>();
            foreach ((string name, object value) in new (string, object)[] { ("m_itemTexture", new GameObject().AddComponent<UITexture>()), ("m_stamp", stamp), ("m_cover", cover) })
            {
                typeof(StampController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(frame.GetComponent<StampController>(), value);
            }
        }
        // Builds an inactive screen with its grid and round label fields set by name and value
        // pairs.
        LoginBonusMain screen = ClientStateTests.Inactive<LoginBonusMain>("m_stampGrid", grid.AddComponent<UIGrid>(), "m_roundLabel", new GameObject().AddComponent<UILabel>());
        // Parenting the grid under the screen lets GetComponentsInChildren(true) find the frames
        // even while inactive.
        grid.transform.parent = screen.transform;
        // Runs the screen's state machine by hand, starting at State_Init. Each poll invokes the
        // current state and stops once the state is State_WaitForFadein. A null state is skipped
        // by the null-conditional calls.
        FieldInfo state = typeof(LoginBonusMain).GetField("m_currentState", BindingFlags.Instance | BindingFlags.NonPublic);
        state.SetValue(screen, Delegate.CreateDelegate(typeof(Action), screen, "State_Init"));
        Login.Wait(() =>
        {
            (state.GetValue(screen) as Action)?.Invoke();
            return (state.GetValue(screen) as Action)?.Method.Name == "State_WaitForFadein";
        });
        return screen;
    }

    [Fact]
    public void TheLoginBonusCardShowsEachRewardOnTheFirstDayAndAgainOnTheFourth()
    {
        Login.Player();
        // Login day counts 0 and 3 both start a card whose frames show textures and no covers. The
        // round label reads "1" and then "2".
        foreach (int loginDays in new[] { 0, 3 })
        {
            Login.Call<DebugUpdateUserResponse>(cb => Server.Instance.DebugUpdateUserLoginBonus(loginDays, cb));
            LoginBonusMain screen = LoginBonusCard();
            StampController[] frames = screen.GetComponentsInChildren<StampController>(true);
            Assert.All(frames, f => Assert.NotNull(f.ItemTexture.mainTexture));
            Assert.All(frames, f => Assert.False(f.Covered));
            Assert.Equal(loginDays == 0 ? "1" : "2", ((UILabel)typeof(LoginBonusMain).GetField("m_roundLabel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen)).text);
            // Removes this round's screen before the next loop builds another.
            UnityEngine.Object.Destroy(screen.gameObject);
        }
    }

    [Fact]
    public void ThePrincessOfEachPlayerHasTheLinesHerScreensReadAndTheirVoices()
    {
        Login.Start();
        Login.Call<UserNewPlayResponse>(Server.Instance.UserNewPlay);
        Login.Call<UserRegistResponse>(cb => Server.Instance.UserRegist("Tester", "PRI_001", "", cb, null));
        Login.Call<MasterResponse>(cb => Server.Instance.Master(() => { }, cb));
        // Loads master data and then reloads the user, whose princess supplies every line below.
        Princess princess = Login.Call<User>(cb => DataManager.Instance.ReloadUser(cb)).Princess;
        // The battle's window and the stories pick the princess's icon and texts by this number.
        Assert.Equal(1, princess.GetPrincessNumber());
        ClientInfo.LastPlayAt.Value = ServerDate.Now;
        var lines = new List<MstPrincessWordDetail> { princess.GetLoginWord(), princess.GetDressupWord(0) };
        foreach (MstPrincessWord.TouchPartEnum part in Enum.GetValues(typeof(MstPrincessWord.TouchPartEnum)))
        {
            // Each touch part is sampled at temper values 0, 50, 100 and 150.
            lines.AddRange(new[] { 0, 50, 100, 150 }.Select(temper => princess.GetTouchingWord(part, temper)));
        }
        lines.AddRange(Enum.GetValues(typeof(MstPrincessWord.BattleTriggerEnum)).Cast<MstPrincessWord.BattleTriggerEnum>().Select(princess.GetBattleTriggerWord));
        lines.AddRange(Enum.GetValues(typeof(MstPrincessWord.CuratorEnum)).Cast<MstPrincessWord.CuratorEnum>().Select(princess.GetCurationWord));
        // Every line from every category must name PRI_001.
        Assert.All(lines, line => Assert.Equal("PRI_001", line.MstPrincessCode));

        DownloadTests.DownloadAll();
        // Only lines with a non-empty voice are looked up, after all downloads have finished.
        Assert.All(lines.Where(l => l.Voice != ""), line => Assert.NotNull(PersistentAssetLoader.GetVoice(line.Voice)));
    }
}
