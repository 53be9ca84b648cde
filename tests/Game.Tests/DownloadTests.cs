/*
 * Drives the asset download path against the test server. The contents list is fetched zipped from
 * the CDN, unzipped with the stored CSV password and imported, and its packages are then
 * downloaded, stored, recorded and checked again. Each stored file sits in folders taken from its
 * bundle path and is named by the MD5 of its bundle file name. Await steps frames until a
 * condition holds, so every asynchronous call here is followed by it. ImportContentsList resets
 * the tables and deletes the downloads first, so each test that calls it starts from an empty
 * store, and DownloadAll builds on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Belrador.System.Crypt;
using UnityEngine;
using Xunit;

public class DownloadTests
{
    /// <summary>
    /// Root of the stored packages; tests build the expected file paths under it and check that
    /// DeleteAll removes it.
    /// </summary>
    static readonly string AssetDir = Path.Combine(Application.temporaryCachePath, "downloadAssetBundle");

    /// <summary>Steps frames until done holds; the unzip runs on a thread of its own, so this waits in real time.</summary>
    internal static void Await(Func<bool> done)
    {
        // SpinUntil calls the lambda again and again for up to 20000 ms; each call steps one frame
        // before testing done, so coroutines and callbacks move on between checks, and a timeout
        // fails with the message.
        Assert.True(SpinWait.SpinUntil(() => { FrameLoop.Step(); return done(); }, 20000), "timed out");
    }

    /// <summary>Clears the downloads, then takes in contents.csv from the CDN as the title does (after the startup made the tables).</summary>
    internal static MstContent[] ImportContentsList()
    {
        TestEnv.UseServer();
        // Recreating the tables and deleting the stored files keeps an earlier test's downloads
        // from shortening the list that FindNewContents returns.
        LocalTableManager.Instance.DropAllTables();
        LocalTableManager.Instance.CreateAllTables();
        PersistentAssetLoader.DeleteAll();
        byte[] zip = null;
        SysLoad.Instance.DownloadBinary(ServerInfo.CDNHost + "contents.csv.zip", b => zip = b);
        Await(() => zip != null);
        bool imported = false;
        // The assertion right after expects the completion callback to have run by the time
        // ImportTableFromCSV returns.
        MstContent.ImportTableFromCSV(Encoding.UTF8.GetString(Zip.Unzip(zip, EncryptedData.store.CsvPass)), p => { }, () => imported = true);
        Assert.True(imported);
        return MstContent.FindNewContents();
    }

    /// <summary>Downloads every package of the contents list, as the title does.</summary>
    internal static void DownloadAll()
    {
        bool done = false;
        // The last argument false is the normal path, where the hash is checked and the download
        // recorded; any failure fails the test.
        PersistentAssetLoader.DownloadAsync(ImportContentsList(), () => done = true, (t, p) => { }, () => Assert.Fail("download failed"), false);
        Await(() => done);
    }

    [Fact]
    public void TextIsDownloadedAndAFileThatCannotBeGotEndsInTheErrorCallback()
    {
        TestEnv.UseServer();
        string text = null;
        bool failed = false;
        SysLoad.Instance.DownloadText(ServerInfo.CDNHost + "statuses/default_status.json", t => text = t);
        Await(() => text != null);
        Assert.Contains("\"status\": 1", text);

        // A missing file leaves text as it was, so the assertion below still sees the first
        // download's content.
        SysLoad.Instance.DownloadText(ServerInfo.CDNHost + "statuses/none.json", t => text = t, () => failed = true, 1, 0f);
        Await(() => failed);
        Assert.Contains("\"status\": 1", text);
    }

    [Fact]
    public void PackagesAreDownloadedStoredRecordedAndCheckedAgain()
    {
        MstContent[] contents = ImportContentsList();
        Assert.Equal(138, contents.Length);
        Assert.All(contents, c => Assert.EndsWith("_Android.zip", c.BundleName));

        bool done = false;
        var progress = new List<float>();
        PersistentAssetLoader.DownloadAsync(contents, () => done = true, (title, p) => progress.Add(p), () => Assert.Fail("download failed"), false);
        Await(() => done);
        // The last progress report must be 1, a full bar at the end.
        Assert.Equal(1f, progress.Last());
        Assert.Empty(MstContent.FindNewContents());
        // Both sides are sorted so only the sets of hashes are compared, whatever order the
        // packages were stored in.
        Assert.Equal(contents.Select(c => c.Hash).OrderBy(h => h), DownloadedAsset.FindAll().Select(a => a.Hash).OrderBy(h => h));

        string stage1 = Path.Combine(AssetDir, "Stage", "Field", Hash.Md5Sum("STAGE_001_Android.zip"));
        string stage2 = Path.Combine(AssetDir, "Stage", "Field", Hash.Md5Sum("STAGE_002_Android.zip"));
        // Convert.ToHexString gives uppercase hex and Assert.Equal compares strings exactly, so
        // the listed hashes must be in that form.
        Assert.Equal(contents.First(c => c.BundleName.Contains("STAGE_001")).Hash, Convert.ToHexString(MD5.HashData(File.ReadAllBytes(stage1))));
        Assert.Equal(5, Directory.GetFiles(Path.Combine(AssetDir, "Icon", "Face")).Length);

        // A single zero byte breaks the stored file's hash; CheckContents must then list only this
        // package as new again and leave the untouched STAGE_001 recorded.
        File.WriteAllBytes(stage2, new byte[] { 0 });
        bool checkedAll = false;
        SysLoad.Instance.StartCoroutine(PersistentAssetLoader.CheckContents(contents, () => checkedAll = true, (n, total, p) => { }));
        Await(() => checkedAll);
        string[] again = MstContent.FindNewContents().Select(c => c.BundleName).ToArray();
        Assert.Contains("Stage/Field/STAGE_002_Android.zip", again);
        Assert.DoesNotContain("Stage/Field/STAGE_001_Android.zip", again);

        PersistentAssetLoader.DeleteAll();
        // DeleteAll removes the whole download folder, not just its files.
        Assert.False(Directory.Exists(AssetDir));
    }

    [Fact]
    public void APackageWithAnotherHashIsRejectedUnlessItIsABootstrapOne()
    {
        ImportContentsList();
        const string name = "Stage/Field/STAGE_001_Android.zip";
        // The hash "0123" cannot match the real file, so the checked download below must fail and
        // record nothing.
        var content = new MstContent(string.Empty, (int)MstContent.Category.Stage, name, 1, ServerInfo.CDNHost + name, "0123", 0);
        bool failed = false, done = false;
        PersistentAssetLoader.DownloadAsync(new[] { content }, () => Assert.Fail("hash not checked"), (t, p) => { }, () => failed = true, false);
        Await(() => failed);
        Assert.Null(DownloadedAsset.FindByPath(name));

        // With the bootstrap flag true the same package skips the hash check and is written to its
        // path, but still is not recorded as downloaded.
        PersistentAssetLoader.DownloadAsync(new[] { content }, () => done = true, (t, p) => { }, () => Assert.Fail("bootstrap failed"), true);
        Await(() => done);
        Assert.Null(DownloadedAsset.FindByPath(name));
        Assert.True(File.Exists(Path.Combine(AssetDir, "Stage", "Field", Hash.Md5Sum("STAGE_001_Android.zip"))));
    }

    [Fact]
    public void TheTitlesBootstrapPackagesGoUnderTheirCategories()
    {
        TestEnv.UseServer();
        PersistentAssetLoader.DeleteAll();
        bool finished = TitleMain.IsBootstrapFinished.Value;
        // The flag is shared state, so its value is saved here and put back in finally even when
        // an assertion fails.
        TitleMain.IsBootstrapFinished.Value = false;
        try
        {
            ProgressBar bar = ClientStateTests.Inactive<ProgressBar>("m_bar", new GameObject().AddComponent<UISprite>(),
                "m_title", new GameObject().AddComponent<UILabel>(), "m_description", new GameObject().AddComponent<UILabel>());
            TitleMain title = ClientStateTests.Inactive<TitleMain>("m_progressBarPanel", new GameObject().AddComponent<UIPanel>(), "m_progressBar", bar);
            // Read by reflection on every step, since the state it holds changes as the download
            // goes on.
            FieldInfo state = typeof(TitleMain).GetField("m_currentState", BindingFlags.Instance | BindingFlags.NonPublic);
            typeof(TitleMain).GetMethod("State_DownloadBootstrapJson", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(title, null);
            // The title's Update runs its states; the screen is inactive here, so the test runs them.
            Await(() =>
            {
                if (!TitleMain.IsBootstrapFinished.Value)
                {
                    (state.GetValue(title) as Action)?.Invoke();
                }
                return TitleMain.IsBootstrapFinished.Value;
            });
            Assert.NotNull(PersistentAssetLoader.GetTutorial("tutorial"));
            Assert.NotNull(PersistentAssetLoader.GetBGM("bgm_title"));
            // The entry screen's dialogs sound before the contents download.
            Assert.NotNull(PersistentAssetLoader.GetSE(SoundManager.SE_02));
        }
        finally
        {
            TitleMain.IsBootstrapFinished.Value = finished;
        }
    }

    [Fact]
    public void AContentsListThatCannotBeDownloadedAsksToRetryAndTheRetryGoesOnToThePackages()
    {
        ClientStateTests.StartGame();
        TitleMain title = ClientStateTests.Inactive<TitleMain>();
        // The download sub-state; the test reads it to see which step the retry leads to.
        FieldInfo state = typeof(TitleMain).GetField("m_downloadState", BindingFlags.Instance | BindingFlags.NonPublic);
        try
        {
            // A CDN path that does not exist makes the contents list download fail, which brings
            // up the retry dialog.
            ServerInfo.CDNHost = TestEnv.Host + "/none/";
            typeof(TitleMain).GetMethod("DownloadState_DownloadContentsCSV", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(title, null);
            YesNoDialog dialog = null;
            Await(() => (dialog = UnityEngine.Object.FindObjectOfType<YesNoDialog>()) != null);

            // The dialog's Yes button, once the CDN answers again.
            ServerInfo.CDNHost = TestEnv.Host + "/";
            EventDelegate.Execute(Host.Get<UIButton>(dialog, "m_yesButton").onClick);
            // The state stays null until the retry has fetched the list, then it must be the
            // packages step.
            Await(() => state.GetValue(title) != null);
            Assert.Equal("DownloadState_DownloadContents", ((Action)state.GetValue(title)).Method.Name);
        }
        finally
        {
            // Resetting to the server keeps the changed CDN host from reaching later tests.
            TestEnv.UseServer();
        }
    }

    [Fact]
    public void AUnitPackageIsFoundInItsFamilyFolderAndItsBattleTextIsRead()
    {
        Login.Player();
        DownloadAll();
        // The unit's package must be found by its code alone, whatever family folder it was stored
        // in.
        Assert.NotNull(PersistentAssetLoader.GetCharacterUnit("UNIT_001"));

        var speech = new BattleSpeech();
        speech.UnitTextLoad(PlayerState.Units().First(u => u.MstUnitCode == "UNIT_001").ToUnit());
        // The clear line comes from the downloaded text, with its newline kept.
        Assert.Equal("We won!\nWell done!", speech.GetWord(BattleSpeech.TYPE.CLAER).Word);
    }

    [Fact]
    public void AnUnlistedPackageGets404AndEndsInTheErrorCallback()
    {
        TestEnv.UseServer();
        const string name = "Stage/Field/STAGE_999_Android.zip";
        // An empty hash and a name the server does not serve, so the request gets a 404.
        var content = new MstContent(string.Empty, (int)MstContent.Category.Stage, name, 1, ServerInfo.CDNHost + name, string.Empty, 0);
        bool failed = false;
        // Even with the bootstrap flag true, the 404 must reach the failure callback and never the
        // completion.
        PersistentAssetLoader.DownloadAsync(new[] { content }, () => Assert.Fail("downloaded"), (t, p) => { }, () => failed = true, true);
        Await(() => failed);
    }

    [Fact]
    public void AssetsNotDownloadedGiveThePlaceholders()
    {
        PersistentAssetLoader.DeleteAll();
        Assert.Null(PersistentAssetLoader.GetBGM("Title/none"));
        // A missing BGM gives null, while a missing face icon falls back to the shared
        // UNKNOWN_ICON object, compared by reference.
        Assert.Same(PersistentAssetLoader.UNKNOWN_ICON, PersistentAssetLoader.GetFaceIcon("NONE"));
    }
}
