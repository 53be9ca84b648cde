/*
 * Drives the screens and dialogs through the frame loop and reaches their private fields and
 * methods by reflection. Shown waits for a new dialog of a type, and Press fires a named button's
 * click delegates, so a test can open an error dialog and answer it. Tests that change shared
 * state restore it in finally blocks: the tutorial phase, the API host, and the objects they
 * create.
 */
using System;
using System.Reflection;
using Belrador.System.API;
using Belrador.System.API.Common;
using UnityEngine;
using Xunit;

/// <summary>
/// What the code loads from Resources by name: the dialogs that server errors open, the tween
/// sources, the font data and the princesses' voices.
/// </summary>
public class ViewTests
{
    /// <summary>
    /// Reaches the private UIButton fields and the private tween method used below.
    /// </summary>
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    /// <summary>Steps frames until a dialog of type T that is not one of before is up.</summary>
    static T Shown<T>(params T[] before) where T : CommonDialogBase
    {
        T shown = null;
        // Any dialog of type T that is not in before counts; with before empty, the first dialog
        // found is returned.
        Login.Wait(() => (shown = Array.Find(UnityEngine.Object.FindObjectsOfType<T>(), d => Array.IndexOf(before, d) < 0)) != null);
        return shown;
    }

    static void Press<T>(CommonDialogBase dialog, string button)
    {
        // GetField with NonPublic does not search base classes, so T must be the class that
        // declares the button field. Executing onClick runs the same delegates as a real click.
        EventDelegate.Execute(((UIButton)typeof(T).GetField(button, Private).GetValue(dialog)).onClick);
    }

    [Fact]
    public void AnUnknownQuestOpensRetryOrAbortAndEachButtonDoesItsPart()
    {
        Login.Player();
        // The phase is saved so the finally block can restore it after Finish changes it.
        int phase = TutorialProgress.CurrentPhaseNo.Value;
        try
        {
            TutorialProgress.Finish();
            bool aborted = false;
            Server.Instance.QuestsStart("Q_NONE", 1, 2001, res => Assert.Fail("started"), null, () => aborted = true);
            YesNoDialog first = Shown<YesNoDialog>();
            Assert.False(string.IsNullOrEmpty(first.Description));

            Press<YesNoDialog>(first, "m_yesButton");
            // Yes retries the start, which fails again and opens a new dialog, so first is
            // excluded. The abort callback must not have run yet.
            YesNoDialog second = Shown(first);
            Assert.False(aborted);

            Press<YesNoDialog>(second, "m_noButton");
            // No runs the abort callback, and then every YesNoDialog must close.
            Login.Wait(() => aborted);
            Login.Wait(() => UnityEngine.Object.FindObjectsOfType<YesNoDialog>().Length == 0);
        }
        finally
        {
            TutorialProgress.CurrentPhaseNo.Value = phase;
        }
    }

    [Fact]
    public void ANetworkFailureOpensTheErrorDialogWhoseOkTriesAgain()
    {
        Login.Start();
        ServerInfo.APIHost = TestEnv.Host + "/down";
        try
        {
            UserNewPlayResponse res = null;
            Server.Instance.UserNewPlay(r => res = r);
            OkDialog error = Shown<OkDialog>();
            // Points the client back at the live server before OK is pressed, so the retry
            // succeeds.
            TestEnv.UseServer();
            Press<OkDialog>(error, "m_okButton");
            Login.Wait(() => res != null);
            Assert.True(res.data.new_play);
        }
        finally
        {
            TestEnv.UseServer();
        }
    }

    [Fact]
    public void TheStatusRefreshAfterAnUpdatePlaysItsTweenToTheEnd()
    {
        Login.Player();
        Login.Call<EmptyResponse>(cb => Server.Instance.UserUpdate("Renamed", "Hello", cb));
        User user = Login.Call<User>(cb => DataManager.Instance.ReloadUser(cb));
        GameObject common = new GameObject("CommonUI");
        // Kept inactive so the screen's own lifecycle methods do not run while the private method
        // is called directly.
        common.SetActive(false);
        CommonUIMain main = common.AddComponent<CommonUIMain>();
        UILabel crystal = new GameObject("Crystal").AddComponent<UILabel>();
        try
        {
            typeof(CommonUIMain).GetMethod("updateTextWithTween", Private).Invoke(main, new object[] { crystal, user.Crystal.ToString(), true });
            // The text is set at once, and the tweener stays attached only until its tween ends.
            // After that the label's scale must be back at one.
            Assert.Equal(user.Crystal.ToString(), crystal.text);
            Assert.NotNull(crystal.GetComponent<UITweener>());
            Login.Wait(() => crystal.GetComponent<UITweener>() == null);
            Assert.Equal(Vector3.one, crystal.transform.localScale);
        }
        finally
        {
            UnityEngine.Object.Destroy(common);
            UnityEngine.Object.Destroy(crystal.gameObject);
        }
    }

    [Fact]
    public void ATweenSourcesCallbackRunsOnceAfterEveryTweenOfItHasFinished()
    {
        Login.Start();
        GameObject panel = new GameObject("Panel");
        panel.AddComponent<UIPanel>();
        int calls = 0;
        int playing = -1;
        TweenManager.PlayTween(panel, TweenManager.TWEEN_PANEL_ZOOM_FADE_OUT, true, false, () =>
        {
            calls++;
            playing = Array.FindAll(panel.GetComponents<UITweener>(), t => t.enabled).Length;
        });
        Login.Wait(() => calls > 0);
        // One more frame after the first call shows that the callback does not run a second time;
        // playing records how many tweeners were still enabled when it ran.
        FrameLoop.Step();
        Assert.Equal(1, calls);
        Assert.Equal(0, playing);
    }

    [Fact]
    public void TheNameFilterKeepsWhatTheFontHolds()
    {
        Login.Start();
        GameObject screen = new GameObject("UserEntry");
        // Kept inactive until m_userName is wired, so the entry screen cannot start without its
        // input field.
        screen.SetActive(false);
        screen.AddComponent<UIRoot>();
        UserEntryMain entry = screen.AddComponent<UserEntryMain>();
        UIInput input = screen.AddComponent<UIInput>();
        typeof(UserEntryMain).GetField("m_userName", Private).SetValue(entry, input);
        try
        {
            screen.SetActive(true);
            input.value = "Ab c\nひな　タロウ漢字€😀";
            entry.OnUserName();
            // Spaces, the newline, the ideographic space, the euro sign and the emoji are dropped.
            // Latin letters, hiragana, katakana and kanji are kept.
            Assert.Equal("Abcひなタロウ漢字", input.value);
        }
        finally
        {
            UnityEngine.Object.Destroy(screen);
        }
    }

    [Fact]
    public void EachPrincessHasHerTitleCall()
    {
        Login.Player();
        foreach (string code in new[] { "PRI_000", "PRI_001" })
        {
            MstPrincess princess = MstPrincess.FindByCode(code);
            Assert.NotNull(princess.GetTitleCall());
            Assert.NotNull(princess.GetTestVoice());
        }
    }
}
