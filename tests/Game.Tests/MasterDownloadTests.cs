/*
 * The masters and the period masters are downloaded and loaded for a registered player, and the
 * progress each download reports is checked.
 */
using System.Collections.Generic;
using System.Linq;
using Belrador.System.API;
using Xunit;

public class MasterDownloadTests
{
    [Fact]
    public void MastersAndPeriodMastersAreDownloadedUnzippedAndLoadedWithProgress()
    {
        Login.Player();
        // Clearing the stored versions makes the client download both masters again.
        ClientInfo.MasterVersion.Value = "";
        ClientInfo.PeriodMasterVersion.Value = "";
        List<float> progress = new List<float>();
        bool prepared = false;
        Login.Call<MasterResponse>(cb => Server.Instance.Master(() => prepared = true, cb, (title, p) => progress.Add(p)));
        Assert.True(prepared);
        Assert.Equal(1f, progress[progress.Count - 1]);
        // Progress must never go down: the reported values must already be in ascending order.
        Assert.Equal(progress.OrderBy(p => p), progress);
        Assert.Equal("1", ClientInfo.MasterVersion.Value);
        Assert.True(ClientInfo.IsMasterDownloaded.Value);
        Assert.Equal("Aldo", MstUnit.FindByCode("UNIT_001").FirstName);
        // The unit and quest lookups show that the unzipped masters were loaded into the tables.
        Assert.Equal("Q_1_1_1", MstQuest.FindByCode("Q_1_1_2").RequireQuestCode);

        progress.Clear();
        Login.Call<PeriodMasterResponse>(cb => Server.Instance.PeriodMaster(() => { }, cb, (title, p) => progress.Add(p)));
        Assert.Equal(1f, progress[progress.Count - 1]);
        Assert.False(PeriodMasterManager.IsNeedDownload);
        Assert.Equal(24, MstQuestEventTerm.FindByCode("Q_EVENT_01").TimeSlotEndHour);
    }
}
