/*
 * These tests cover three local tables. DownloadedAsset's records decide which contents are new,
 * TutorialProgress moves through and resumes the tutorial phases, and TutorialStatus keeps help
 * flags. Each test resets the tables or values it reads, or saves and restores them.
 */
using System.Linq;
using Xunit;

public class LocalTableTests
{
    [Fact]
    public void DownloadedAssetsDecideWhichContentsAreNew()
    {
        // Dropping and recreating every table starts with no download records.
        LocalTableManager.Instance.DropAllTables();
        LocalTableManager.Instance.CreateAllTables();
        Assert.Empty(DownloadedAsset.FindAll());
        MstContent.DropTable();
        MstContent.CreateTable();
        // The bgm content is at version 2 with hash H1, and the stage content is at version 1 with
        // hash H2.
        var bgm = new MstContent(string.Empty, 1, "Sound/BGM/a_Android.zip", 2, "http://cdn/Sound/BGM/a_Android.zip", "H1", 10);
        var stage = new MstContent(string.Empty, 2, "Stage/F/b_Android.zip", 1, "http://cdn/Stage/F/b_Android.zip", "H2", 10);
        MstContent.ImportTable(new[] { bgm, stage }, null);

        // A record stores the content's version and the given hash, so the bgm record reads
        // version 2 and H1.
        DownloadedAsset.SetDownloaded(bgm, "H1");
        DownloadedAsset.SetDownloaded(stage, "H2");
        DownloadedAsset asset = DownloadedAsset.FindByPath(bgm.BundleName);
        Assert.Equal(2, asset.Version);
        Assert.Equal("H1", asset.Hash);
        Assert.False(asset.Corrupt);
        Assert.Null(DownloadedAsset.FindByPath("Sound/BGM/none_Android.zip"));
        // Each content has a record at its own version, so nothing counts as new.
        Assert.Empty(MstContent.FindNewContents());

        // Version -1 no longer matches the bgm content's 2, so only bgm counts as new.
        DownloadedAsset.UpdateVersionByName(bgm.BundleName, -1);
        Assert.Equal(-1, DownloadedAsset.FindByPath(bgm.BundleName).Version);
        Assert.Equal(bgm.BundleName, Assert.Single(MstContent.FindNewContents()).BundleName);

        LocalTableManager.Instance.DropAllTables();
        LocalTableManager.Instance.CreateAllTables();
        // The records are gone but both contents are still listed, so both count as new.
        Assert.Equal(2, MstContent.FindNewContents().Length);
    }

    [Fact]
    public void TutorialProgressesToFinishedAndResumesBeforeABattle()
    {
        // The phase is saved and put back in the finally block, because this test leaves it
        // changed.
        int phase = TutorialProgress.CurrentPhaseNo.Value;
        try
        {
            TutorialProgress.Reset();
            // Finishing phase 1 moves the tutorial to phase 2 and records 1 as the previous phase.
            TutorialProgress.FinishCurrentPhase();
            Assert.Equal(2, TutorialProgress.CurrentPhaseNo.Value);
            Assert.Equal(1, DataManager.Instance.PreviousTutorialPhase);
            Assert.False(TutorialProgress.IsResuming);

            TutorialProgress.CurrentPhaseNo.Value = TutorialPhaseController.TutorialLastPhaseNo;
            TutorialProgress.FinishCurrentPhase();
            Assert.True(TutorialProgress.IsFinished);
            // Finishing the last phase sets the phase number to 999, which reads as finished.
            Assert.Equal(999, TutorialProgress.CurrentPhaseNo.Value);

            DataManager.Instance.PreviousTutorialPhase = 0;
            // With the previous phase at 0, standing at the battle phase counts as resuming.
            TutorialProgress.CurrentPhaseNo.Value = (int)Tutorial.Phase.No08_Battle;
            Assert.True(TutorialProgress.IsResuming);
            bool resumed = false;
            // Resume runs the callback and moves the phase back one, to the phase before the
            // battle.
            TutorialProgress.Resume(null, false, () => resumed = true);
            Assert.True(resumed);
            Assert.Equal((int)Tutorial.Phase.No08_Battle - 1, TutorialProgress.CurrentPhaseNo.Value);
        }
        finally
        {
            TutorialProgress.CurrentPhaseNo.Value = phase;
        }
    }

    [Fact]
    public void HelpFlagsAreKeptPerCodeUntilReset()
    {
        TutorialStatus.SetFinished("HELP_QUEST");
        Assert.True(TutorialStatus.IsFinished("HELP_QUEST"));
        Assert.False(TutorialStatus.IsFinished("HELP_GACHA"));
        // TutorialCodes lists HELP_GACHA as well as HELP_QUEST, so it holds the known codes
        // whether or not they are finished.
        Assert.Contains("HELP_QUEST", TutorialStatus.TutorialCodes.Value.Split(','));
        Assert.Contains("HELP_GACHA", TutorialStatus.TutorialCodes.Value.Split(','));

        TutorialStatus.Reset();
        Assert.False(TutorialStatus.IsFinished("HELP_QUEST"));
        // After Reset, no config is left set.
        Assert.DoesNotContain(TutorialStatus.Configs, c => c.Value);
    }
}
