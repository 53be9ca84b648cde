using System;
using System.Diagnostics;
using System.Threading;
using Belrador.System.API;
using UnityEngine;
using Xunit;

/// <summary>
/// The game started afresh as the player does, then the title's steps (new play, user entry,
/// masters) for a new player; Server.cs and DataManager calls run until their callback fires.
/// </summary>
public static class Login
{
    public static T Call<T>(Action<Action<T>> call) where T : class
    {
        T res = null;
        call(r => res = r);
        Wait(() => res != null);
        return res;
    }

    /// <summary>Steps frames until done holds, also while Loom work runs on its thread.</summary>
    public static void Wait(Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 20000)
        {
            FrameLoop.Step();
            Thread.Sleep(1);
        }
        Assert.True(done(), "timed out in the frame loop");
    }

    public static void Start()
    {
        TestEnv.UseServer();
        FrameLoop.Reset();
        global::Player.LoadFirstScene();
        TestEnv.RunUntil(() => Application.loadedLevelName == "title");
    }

    public static void Player()
    {
        Start();
        Call<UserNewPlayResponse>(Server.Instance.UserNewPlay);
        Call<UserRegistResponse>(cb => Server.Instance.UserRegist("Tester", "PRI_000", "", cb, null));
        Call<MasterResponse>(cb => Server.Instance.Master(() => { }, cb));
    }
}
