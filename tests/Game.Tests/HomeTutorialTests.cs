using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Home as a player reaches it from the title, with the served packages: a new player's first
/// tutorial phase over it, and its banner grid.
/// </summary>
public class HomeTutorialTests : ScreenTests
{
    /// <summary>
    /// A registered player at the given tutorial phase on Home: the Home scene's objects, with the
    /// common UI that its additive load brings; steps frames until Home has finished its start.
    /// </summary>
    static HomeMain Home(int phase)
    {
        Host.Player(phase);
        Host.CommonUI();
        HomeMain home = Host.Object<HomeMain>("Home", typeof(UIRoot), typeof(UIPanel));
        GameObject grid = Host.Get<UIGrid>(home, "m_bannerGrid").gameObject;
        grid.AddComponent<UICenterOnChild>();
        grid.AddComponent<UIWrapContent>();
        home.gameObject.SetActive(true);
        L2DPrincessSDController princess = Host.Get<L2DPrincessSDController>(home, "m_princess");
        Login.Wait(() => !princess.Disable);
        return home;
    }

    [Fact]
    public void TheFirstPhaseTurnsItsPagesAndTheQuestButtonGoesOnToTheNextPhase()
    {
        Home(1);
        TutorialFlowController flow = UnityEngine.Object.FindObjectOfType<TutorialFlowController>();
        Transform text1 = flow.transform.Find("Text1"), text2 = flow.transform.Find("Text2");
        Assert.Equal(Vector3.zero, text1.localPosition);
        Assert.False(flow.PrevButton.activeSelf);
        Assert.True(flow.NextButton.activeSelf);
        Assert.True(flow.Cover.activeSelf);

        // The Next and Prev buttons' clicks, as the popup wires them.
        flow.OnNext();
        Login.Wait(() => flow.PrevButton.activeSelf);
        Assert.Equal(Vector3.zero, text2.localPosition);
        Assert.NotEqual(Vector3.zero, text1.localPosition);
        flow.OnPrev();
        Login.Wait(() => !flow.PrevButton.activeSelf);
        Assert.Equal(Vector3.zero, text1.localPosition);
        Assert.NotEqual(Vector3.zero, text2.localPosition);

        flow.OnNext();
        Login.Wait(() => flow.PrevButton.activeSelf);
        flow.OnNext();
        Login.Wait(() => !flow.NextButton.activeSelf);
        Assert.True(flow.transform.Find("Guidance").gameObject.activeSelf);
        Assert.False(flow.Cover.activeSelf);

        // The guidance leaves the footer to the player; its Quest button is the phase's own.
        Host.Click(CommonUIMain.Instance, "m_questButton");
        Assert.Equal(2, TutorialProgress.CurrentPhaseNo.Value);
        Login.Wait(() => Application.loadedLevelName == CommonUIMain.SCENE_QUEST);
        Assert.True(flow == null);
    }

    [Fact]
    public void AStoryPhaseShowsThePrincesssLineAndAfterTheTapOnTheFrameItsLastPageOpensTheLoginBonus()
    {
        // The story page turns only when its story ends, so the last page is reached through it.
        Home(18);
        SerifFrame serif = null;
        Login.Wait(() => (serif = UnityEngine.Object.FindObjectOfType<SerifFrame>()) != null);
        Login.Wait(() => Host.Get<bool>(serif, "m_textFinished"));
        Assert.Equal("Come back every day and I will have something for you.", Host.Get<UILabel>(serif, "m_serifLabel").text);
        Assert.Equal("Rose", Host.Get<UILabel>(serif, "m_name").text);
        Assert.True(UnityEngine.Object.FindObjectOfType<TutorialStory>().GetComponentInChildren<L2DPrincessController>().IsInitialized);
        Assert.Equal(18, TutorialProgress.CurrentPhaseNo.Value);

        // The click that NGUI's camera sends to the frame's touch layer on a tap.
        Host.Get<TouchLayer>(serif, "m_touchLayerInFrame").SendMessage("OnClick");
        Login.Wait(() => Application.loadedLevelName == CommonUIMain.SCENE_LOGIN_BONUS);
        Assert.Equal(19, TutorialProgress.CurrentPhaseNo.Value);
    }

    [Fact]
    public void TheBannerGridHoldsTheServedBanners()
    {
        HomeMain home = Home(999);
        SmallBanner[] banners = Host.Get<UIGrid>(home, "m_bannerGrid").GetComponentsInChildren<SmallBanner>();
        Assert.Equal(new[] { SmallBanner.BannerTypeEnum.Gacha, SmallBanner.BannerTypeEnum.Quest }, banners.Select(b => b.BannerType));
        Assert.Equal("GACHA_UNIT_01", banners[0].Code);
        Assert.Null(UnityEngine.Object.FindObjectOfType<TutorialFlowController>());
    }

    [Fact]
    public void GoingHomeWithTodaysLoginBonusUnclaimedEndsOnTheLoginBonus()
    {
        Login.Player();
        Host.CommonUI();
        TutorialProgress.CurrentPhaseNo.Value = 999;
        ClientInfo.LoginBonusReceivedAt.Delete();
        CommonUIMain.GotoNextScene(CommonUIMain.SCENE_HOME, true);
        TestEnv.RunUntil(Fade.FadeEnd);
        Assert.Equal(CommonUIMain.SCENE_LOGIN_BONUS, Application.loadedLevelName);
    }

    [Fact]
    public void AFriendOfferRequestThatFailsAndIsAbortedStillGivesTheScreenBack()
    {
        HomeMain home = Home(999);
        L2DPrincessSDController princess = Host.Get<L2DPrincessSDController>(home, "m_princess");
        // Home's start again, at its friend offers step, with the server unreachable.
        princess.Disable = true;
        DataManager.Instance.ClearFriendOfferCache();
        ServerInfo.APIHost = TestEnv.Host + "/down";
        try
        {
            typeof(HomeMain).GetMethod("State_FriendOffers", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(home, null);
            YesNoDialog dialog = null;
            Login.Wait(() => (dialog = UnityEngine.Object.FindObjectOfType<YesNoDialog>()) != null);
            EventDelegate.Execute(Host.Get<UIButton>(dialog, "m_noButton").onClick);
            Login.Wait(() => !princess.Disable);
        }
        finally
        {
            TestEnv.UseServer();
        }
    }

    [Fact]
    public void AHelpTutorialShowsOnceTurnsItsPagesAndBackClosesIt()
    {
        Login.Player();
        Host.Download();
        TutorialStatus.Reset();
        bool closed = false;
        TutorialController.ShowTutorial("Tutorial31_01_Result", () => closed = true, true);
        TutorialController help = UnityEngine.Object.FindObjectOfType<TutorialController>();
        GameObject page1 = help.transform.Find("Page1").gameObject, page2 = help.transform.Find("Page2").gameObject;
        Login.Wait(() => !page2.activeSelf);
        Assert.True(page1.activeSelf);

        // The popup's buttons, as it wires them.
        help.OnNext();
        Login.Wait(() => page2.activeSelf && !page1.activeSelf);
        help.OnBack();
        Login.Wait(() => closed);
        Assert.True(help == null);

        TutorialController.ShowTutorial("Tutorial31_01_Result", () => Assert.Fail("shown again"), true);
        Assert.Null(UnityEngine.Object.FindObjectOfType<TutorialController>());
    }
}
