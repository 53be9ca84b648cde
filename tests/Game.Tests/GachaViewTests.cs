using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The gacha screens with the served banners and draw movies: the menu's banner per gacha, the
/// draw screen's banner and text, and a draw's movie that a tap ends on its prizes.
/// </summary>
public class GachaViewTests : ScreenTests
{
    [Fact]
    public void TheMenuShowsABannerForEachGacha()
    {
        Host.Player(999);
        Host.CommonUI();
        GachaMenu menu = Host.Object<GachaMenu>("Gachamenu", typeof(UIRoot));
        Host.Get<UIGrid>(menu, "m_BannerGrid").gameObject.AddComponent<UIWrapContent>();
        // The tabs find each banner's frame by the name of the scene's frame object.
        Host.Get<GameObject>(menu, "m_SelectFrame").name = "Selectframe";
        menu.gameObject.SetActive(true);
        UICenterOnChild center = Host.Get<UICenterOnChild>(menu, "m_Center");
        Login.Wait(() => center.centeredObject != null);

        Banner[] banners = Host.Get<UIGrid>(menu, "m_BannerGrid").GetComponentsInChildren<Banner>();
        Assert.Equal(MstGacha.FindAvailables().OrderBy(g => g.Order).Select(g => g.Code), banners.Select(b => b.GachaCode));
        Assert.Equal("GACHA_UNIT_01", center.centeredObject.GetComponent<Banner>().GachaCode);
    }

    /// <summary>
    /// The Gacha scene's objects for the gacha that the menu passes on, its confirmation dialog
    /// wired to the screen; steps frames until the screen shows the gacha's rates.
    /// </summary>
    static GachaMain Screen(string code)
    {
        CommonUIMain.CurrentParameter = Gacha.CreateByCode(code);
        GachaMain main = Host.Object<GachaMain>("Gacha", typeof(UIRoot));
        // The draw's confirmation is a dialog of the scene, wired to the screen.
        GachaDialog dialog = Host.Get<GachaDialog>(main, "m_CheckDialog");
        dialog.gameObject.AddComponent<UIRoot>();
        dialog.gameObject.AddComponent<TweenScale>();
        Host.Set(dialog, "m_GachaMain", main);
        Host.Fill(dialog);
        Host.Get<OkDialog>(main, "m_Percentage").gameObject.AddComponent<UIRoot>();
        // The results' window shows only once a draw is done.
        Host.Get<GameObject>(main, "m_LotCheckWindow").SetActive(false);
        main.gameObject.SetActive(true);
        UILabel rate = Host.Get<UILabel>(main, "m_SR_Label");
        Login.Wait(() => rate.text.EndsWith("％"));
        return main;
    }

    [Fact]
    public void TheDrawScreenShowsEachGachasBannerAndText()
    {
        Host.Player(999);
        Host.CommonUI();
        foreach (MstGacha gacha in MstGacha.FindAvailables())
        {
            GachaMain main = Screen(gacha.Code);
            Assert.Equal(gacha.Code, Host.Get<GameObject>(main, "m_banner").GetComponentInChildren<Banner>().GachaCode);
            Assert.NotNull(Host.Get<GameObject>(main, "m_textImage").GetComponentInChildren<UITexture>());
            UnityEngine.Object.DestroyImmediate(main.gameObject);
        }
    }

    [Fact]
    public void ADrawPlaysItsMovieAndATapShowsThePrize()
    {
        Host.Player(999);
        PlayerState.SetCrystals(60);
        Login.Call<User>(cb => DataManager.Instance.ReloadUser(cb));
        Host.CommonUI();
        GachaMain main = Screen("GACHA_UNIT_01");
        GachaDialog dialog = Host.Get<GachaDialog>(main, "m_CheckDialog");
        GameObject window = Host.Get<GameObject>(main, "m_LotCheckWindow");

        // The draw button, then the dialog's yes.
        main.OnCheckDialog();
        Host.Click(dialog, "m_yesButton");
        Motion movie = null;
        // The movie starts on its opening motion.
        Login.Wait(() => (movie = UnityEngine.Object.FindObjectsOfType<Motion>().FirstOrDefault(m => m.name.StartsWith("Lot_Scout"))) != null && movie.GetStateNumber() != 0);
        Assert.True(Host.Playing(SoundManager.BGM_08_GACHA));
        Assert.False(window.activeSelf);

        Host.Tap();
        Assert.True(window.activeSelf);
        Assert.NotNull(window.GetComponentInChildren<UnitIcon>());
        Assert.True(movie == null);
    }
}
