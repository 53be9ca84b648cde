/*
 * Shared asset packages are downloaded, and the battle text and stage are then loaded from where
 * the download stored and unzipped them.
 */
using System.IO;
using System.Threading;
using Belrador.System.Crypt;
using UnityEngine;
using Xunit;

public class MasterFaultTests
{
    static void Download(MstContent.Category category, string name)
    {
        TestEnv.UseServer();
        // The content has an empty hash and a size of 0, and its URL is the CDN host plus the
        // package path.
        var content = new MstContent(string.Empty, (int)category, name, 1, ServerInfo.CDNHost + name, string.Empty, 0);
        bool done = false;
        PersistentAssetLoader.DownloadAsync(new[] { content }, () => done = true, (t, p) => { }, () => Assert.Fail("download failed"), true);
        // Frames are stepped while spinning, for up to ten seconds, until the download reports
        // done.
        Assert.True(SpinWait.SpinUntil(() => { FrameLoop.Step(); return done; }, 10000), "timed out");
    }

    [Fact]
    public void SharedAssetsAreLoadedFromWhereTheDownloadStoredThem()
    {
        // Clearing stored packages and the unzip cache first makes the loads below come only from
        // these downloads.
        PersistentAssetLoader.DeleteAll();
        PersistentAssetLoader.DeleteOnDemandUnzipCache();

        Download(MstContent.Category.BattleText, "BattleText/Unit/_SHARED_TXT_Android.zip");
        Assert.Equal(string.Empty, PersistentAssetLoader.GetBattleText("Unit/_SHARED_TXT"));

        Download(MstContent.Category.Stage, "Stage/Field/_SHARED_STG_Android.zip");
        Assert.NotNull(PersistentAssetLoader.GetStage("Field/_SHARED_STG"));
        // Loading the stage unzips it on demand into the cache, under the shared folder and the
        // MD5 name of its bundle file.
        string unzipped = Path.Combine(Application.temporaryCachePath, "unzip", "downloadAssetBundle", "Stage", "Field", "_SHARED", Hash.Md5Sum("STG.unity3d"));
        Assert.True(File.Exists(unzipped));
    }
}
