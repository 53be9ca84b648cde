using UnityEngine;
using Xunit;

public class StartupTests
{
    [Fact]
    public void GamemainStartsUpThroughTheTitleSceneLoad()
    {
        // Resets the frame loop and points at the real server so startup runs as on a first
        // launch.
        FrameLoop.Reset();
        TestEnv.UseServer();
        Player.LoadFirstScene();
        TestEnv.RunUntil(() => Application.loadedLevelName == "title");
        Assert.True(SoundManager.Instance.IsInitialized);
        Assert.True(PurchaseState.Instance.IsInitialized);
        Assert.NotNull(Gamemain.Instance.DeviceContext.AppVersion);
    }
}
