using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Belrador.System.API.Common;
using MsgPack;
using UnityCommon;
using UnityEngine;
using Xunit;

public class ClientStateTests
{
    [Fact]
    public void SettingsAreKeptInPlayerPrefsAndBadValuesFallBack()
    {
        ClientInfo.CurrentPartyIndex.Value = 3;
        // An index above PARTY_MAX_COUNT is not stored, so the earlier 3 stays.
        ClientInfo.CurrentPartyIndex.Value = ClientInfo.PARTY_MAX_COUNT + 1;
        Assert.Equal("3", PlayerPrefs.GetString("ClientInfo.CurrentPartyIndex"));
        Assert.Equal(3, (int)ClientInfo.CurrentPartyIndex);

        // A stored 0 or a value that does not parse both read back as the default of 1.
        PlayerPrefs.SetString("ClientInfo.CurrentPartyIndex", "0");
        Assert.Equal(1, ClientInfo.CurrentPartyIndex.Value);
        PlayerPrefs.SetString("ClientInfo.CurrentPartyIndex", "x");
        Assert.Equal(1, ClientInfo.CurrentPartyIndex.Value);

        var at = new DateTime(2016, 2, 29, 23, 59, 58);
        ClientInfo.LastPlayAt.Value = at;
        Assert.Equal(at, ClientInfo.LastPlayAt.Value);
        ClientInfo.CurrentPartyIndex.Delete();
        Assert.False(PlayerPrefs.HasKey("ClientInfo.CurrentPartyIndex"));
    }

    [Fact]
    public void ResetClearsPlayDataOnlyWhenAskedAndKeepsTheClientId()
    {
        string token = ClientInfo.UserToken.Value, id = ClientID.GetUUID();
        bool registered = ClientInfo.IsRegisteredUser.Value;
        try
        {
            ClientInfo.MasterVersion.Value = "7";
            ClientInfo.CurrentPartyIndex.Value = 2;
            // Reset(false, true) clears the master version but keeps settings such as the party
            // index.
            ClientInfo.Reset(false, true);
            Assert.Equal(string.Empty, ClientInfo.MasterVersion.Value);
            Assert.Equal(2, ClientInfo.CurrentPartyIndex.Value);

            TutorialProgress.CurrentPhaseNo.Value = 5;
            // Reset(true, false) returns play data to defaults but keeps the client ID.
            ClientInfo.Reset(true, false);
            Assert.Equal(1, ClientInfo.CurrentPartyIndex.Value);
            Assert.Equal(1, TutorialProgress.CurrentPhaseNo.Value);
            Assert.False(ClientInfo.HasPlayData);
            Assert.Equal(id, ClientID.GetUUID());
        }
        finally
        {
            // Reset can change the login state, so token and registration are restored for later
            // tests.
            ClientInfo.UserToken.Value = token;
            ClientInfo.IsRegisteredUser.Value = registered;
        }
    }

    [Fact]
    public void HostsComeFromOverridesAndAnUnknownEnvGetsTheBuiltInDefault()
    {
        string api = ServerInfo.APIHost, cdn = ServerInfo.CDNHost;
        try
        {
            // A null env selects local. On a non-iPhone device, exam uses the same hosts as local
            // and is not reviewing.
            ServerInfo.SwitchEnv(null);
            Assert.Equal("local", ServerInfo.EnvName);
            Assert.Equal("http://127.0.0.1:18080", ServerInfo.APIHost);
            Assert.Equal("http://127.0.0.1:18080/", ServerInfo.CDNHost);

            ServerInfo.SwitchEnv("exam");
            Assert.Equal("exam", ServerInfo.EnvName);
            Assert.Equal("http://127.0.0.1:18080", ServerInfo.APIHost);
            Assert.Equal("http://127.0.0.1:18080/", ServerInfo.CDNHost);
            Assert.False(ServerInfo.IsReviewing);

            // An env without overrides gets the built-in default hosts.
            ServerInfo.SwitchEnv("nowhere");
            Assert.Equal("http://192.168.12.30:3000", ServerInfo.APIHost);
            Assert.Equal("http://192.168.12.30:3000/dummy/", ServerInfo.CDNHost);
        }
        finally
        {
            ServerInfo.SwitchEnv(null);
            // Hosts are static, so the values read before the test are put back.
            ServerInfo.APIHost = api;
            ServerInfo.CDNHost = cdn;
        }
    }

    [Fact]
    public void AnIPhoneInReviewSwitchesToTheExamHostsOnThisMachine()
    {
        string api = ServerInfo.APIHost, cdn = ServerInfo.CDNHost;
        ClientInfo.PlayerDeviceType device = ClientInfo.DeviceType;
        ClientInfo.DeviceType = new ClientInfo.PlayerDeviceType(ClientInfo.DEVICE.IPHONE);
        try
        {
            ServerInfo.SwitchEnv(null);
            string[] local = { ServerInfo.APIHost, ServerInfo.CDNHost };
            ServerInfo.SwitchEnv("exam");
            // On an iPhone, exam counts as reviewing and switches to the hosts that local has on
            // this machine.
            Assert.True(ServerInfo.IsReviewing);
            Assert.Equal(local, new[] { ServerInfo.APIHost, ServerInfo.CDNHost });
        }
        finally
        {
            ClientInfo.DeviceType = device;
            ServerInfo.SwitchEnv(null);
            ServerInfo.APIHost = api;
            ServerInfo.CDNHost = cdn;
        }
    }

    [Fact]
    public void AnnouncementsAndTransferButtonsLoadTheScenesTheScreensDeclare()
    {
        StartGame();
        CommonUI();
        Inactive<SystemMenuMain>().OnAnnoucementsButton();
        TestEnv.RunUntil(() => Application.loadedLevelName == AnnouncementsMain.SceneName);
        CommonUI();
        // The handler is called with m_initialized already true because the inactive component
        // never ran its own setup.
        Inactive<TitleMain>("m_initialized", true).OnModelChange();
        TestEnv.RunUntil(() => Application.loadedLevelName == CommonUIMain.SCENE_MODEL_CHANGE);
    }

    [Fact]
    public void ServerClockIsFollowedAndTheDayChangesAtFourInTheMorning()
    {
        var day = DateTime.Today.AddDays(10);
        try
        {
            // The bonus was taken at 05:00 the previous day, which falls inside the day that ends
            // at 04:00.
            ClientInfo.LoginBonusReceivedAt.Value = day.AddHours(-19);
            ServerDate.Instance.Adjust(day.AddHours(3).AddMinutes(59));
            // The range allows for the clock advancing after the adjustment.
            Assert.InRange(ServerDate.Now, day.AddHours(3).AddMinutes(59), day.AddHours(4));
            Assert.Equal((int)day.AddDays(-1).DayOfWeek, ServerDate.OffsetWday);
            Assert.True(User.TodaysLoginBonusReceived);

            // At 04:00 the day of the week moves on and the earlier bonus no longer counts as
            // today's.
            ServerDate.Instance.Adjust(day.AddHours(4));
            Assert.Equal((int)day.DayOfWeek, ServerDate.OffsetWday);
            Assert.False(User.TodaysLoginBonusReceived);
        }
        finally
        {
            ServerDate.Instance.Adjust(DateTime.Now);
            ClientInfo.LoginBonusReceivedAt.Delete();
        }
    }

    [Fact]
    public void EncryptedDataStoreKeepsCipherTextAndGivesBackThePlainText()
    {
        string key = EncryptedDataStore.key;
        try
        {
            EncryptedDataStore.key = "a key of the test";
            var store = new EncryptedDataStore();
            store.CsvPass = "zip password";
            store.DatabaseKey = string.Empty;
            var stored = (string)typeof(EncryptedDataStore).GetField("m_csvPass", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(store);
            // The 12-byte password is kept as one 16-byte cipher block in Base64, not as plain
            // text.
            Assert.Equal(16, Convert.FromBase64String(stored).Length);
            Assert.Equal("zip password", store.CsvPass);
            // An empty key round-trips as empty.
            Assert.Equal(string.Empty, store.DatabaseKey);
        }
        finally
        {
            EncryptedDataStore.key = key;
        }
    }

    [Fact]
    public void SignedRequestCarriesMd5OfItsFieldsAndTheUserToken()
    {
        StartGame();
        string token = ClientInfo.UserToken.Value;
        try
        {
            ClientInfo.UserToken.Value = "token-1";
            var request = new EmptyRequestWithSign();
            request.SetSignature();
            // The signature field is left out of the hash, so signing twice gives the same result.
            byte[] fields = new ObjectPacker(true).PackExceptField(request, "signature");
            // Expected signature: lowercase hex MD5 of the packed fields followed by the UTF-8
            // bytes of the token.
            string expected = Convert.ToHexString(MD5.HashData(fields.Concat(Encoding.UTF8.GetBytes("token-1")).ToArray())).ToLowerInvariant();
            Assert.Equal(expected, request.signature);
            request.SetSignature();
            Assert.Equal(expected, request.signature);

            ClientInfo.UserToken.Value = "token-2";
            request.SetSignature();
            Assert.NotEqual(expected, request.signature);
        }
        finally
        {
            ClientInfo.UserToken.Value = token;
        }
    }

    [Fact]
    public void ClientIdIsMadeOnceKeptUntilResetAndSentRsaEncrypted()
    {
        string id = ClientID.GetUUID();
        try
        {
            Assert.True(Guid.TryParse(id, out _));
            Assert.Equal(id, ClientID.GetUUID());
            Assert.Equal(id, PlayerPrefs.GetString("ClientInfo.ClientId"));
            byte[] sent = Belrador.System.Crypt.RSA.encrypt(id);
            // The ciphertext has the 256-byte size of the RSA key.
            Assert.Equal(256, sent.Length);
            // The padding is random, so encrypting the same ID twice gives different bytes.
            Assert.NotEqual(sent, Belrador.System.Crypt.RSA.encrypt(id));
            ClientID.Reset();
            Assert.NotEqual(id, ClientID.GetUUID());
        }
        finally
        {
            // The earlier ID is written back because Reset replaced it.
            ClientInfo.ClientId.Value = id;
        }
    }

    /// <summary>A component on an inactive object (so without its Awake), with the given private fields set.</summary>
    internal static T Inactive<T>(params object[] fields) where T : MonoBehaviour
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        // Fields come in name/value pairs, so an odd argument count throws.
        for (int i = 0; i < fields.Length; i += 2)
        {
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, fields[i + 1]);
        }
        return component;
    }

    /// <summary>The common UI that scene changes go through, with its footer toggles only.</summary>
    internal static void CommonUI()
    {
        ButtonToggler toggle = Inactive<ButtonToggler>();
        // One toggle serves all five footer fields.
        CommonUIMain ui = Inactive<CommonUIMain>("m_homeButtonToggle", toggle, "m_gatchaButtonToggle", toggle, "m_partyButtonToggle", toggle,
            "m_friendButtonToggle", toggle, "m_questButtonToggle", toggle);
        // The static instance is set directly because the inactive component never registers
        // itself.
        typeof(CommonUIMain).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, ui);
    }

    /// <summary>Starts Gamemain through the title scene load, as the player does, unless it runs.</summary>
    internal static void StartGame()
    {
        if (UnityEngine.Object.FindObjectOfType<Gamemain>() == null)
        {
            // The game is started only when no Gamemain exists, so tests share a single running
            // game.
            FrameLoop.Reset();
            TestEnv.UseServer();
            Player.LoadFirstScene();
            TestEnv.RunUntil(() => Application.loadedLevelName == "title");
        }
    }
}
