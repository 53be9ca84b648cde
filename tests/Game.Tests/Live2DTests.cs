/*
 * The princess Live2D models are loaded by the princess room and by Home's SD princess after the
 * player's packages are downloaded. Each test sets up a player through PlayerWithPackages,
 * provides a CommonUIMain (its own CommonUI method or Host.CommonUI-style wiring), and sets the
 * screen's private fields by reflection. It activates the screen and waits, stepping frames, until
 * the model is initialized. Every root a test creates goes into m_objects. Dispose destroys those
 * roots and clears CommonUIMain's static instance and scene flag so the next test starts without a
 * common UI.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Belrador.System.API;
using UnityEngine;
using Xunit;

/// <summary>
/// The princesses' Live2D models, downloaded from the CDN as the title does and loaded by the
/// screens that show them: the princess room and Home's SD princess.
/// </summary>
public class Live2DTests : IDisposable
{
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
    /// <summary>
    /// CommonUIMain's static instance field is set by CommonUI and cleared in Dispose.
    /// </summary>
    static readonly FieldInfo s_CommonUI = typeof(CommonUIMain).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic);

    /// <summary>
    /// These are the roots this test owns; children are destroyed with their roots.
    /// </summary>
    readonly List<GameObject> m_objects = new List<GameObject>();

    public void Dispose()
    {
        // DestroyImmediate is used because no frame is stepped after Dispose, and a deferred
        // Destroy would leave the objects alive into the next test.
        m_objects.ForEach(UnityEngine.Object.DestroyImmediate);
        s_CommonUI.SetValue(null, null);
        CommonUIMain.IsSceneLoaded = false;
    }

    /// <summary>A new player, loaded as the title leaves her, whose packages are downloaded.</summary>
    static void PlayerWithPackages()
    {
        Login.Player();
        // Registering and loading the masters comes first, then the package downloads. ReloadUser
        // runs last so DataManager.Instance.User is loaded; CommonUI and the ooparts test read it.
        DownloadTests.DownloadAll();
        Login.Call<User>(cb => DataManager.Instance.ReloadUser(cb));
    }

    static GameObject Part(string name, Transform parent, params Type[] components)
    {
        GameObject part = new GameObject(name);
        // Assigning transform.parent keeps the new object's world position, which is the origin
        // here.
        part.transform.parent = parent;
        Array.ForEach(components, c => part.AddComponent(c));
        return part;
    }

    /// <summary>
    /// The common UI comes from a scene, which is not here: it stands as an unwoken, initialized
    /// CommonUIMain holding the parts a screen's start shows and hides, and the user its status
    /// shows from the screens before.
    /// </summary>
    void CommonUI()
    {
        GameObject common = new GameObject("CommonUI");
        // The object is deactivated before CommonUIMain is added, so its Awake does not run while
        // the fields are still empty.
        common.SetActive(false);
        m_objects.Add(common);
        CommonUIMain main = common.AddComponent<CommonUIMain>();
        foreach (string name in new[] { "m_footerMenu", "m_statusPanel", "m_backButton", "m_systemMenuButton", "m_messageBox",
            "m_homeButton", "m_gatchaButton", "m_partyButton", "m_friendButton", "m_questButton", "m_coopButton" })
        {
            FieldInfo field = typeof(CommonUIMain).GetField(name, Private);
            GameObject part = Part(name, common.transform, typeof(UIButton), typeof(UIKeyBinding));
            // A field of type GameObject takes the object itself; any other field takes its
            // UIButton.
            field.SetValue(main, field.FieldType == typeof(GameObject) ? part : part.GetComponent<UIButton>());
        }
        // Marking it initialized, together with setting the static instance and IsSceneLoaded,
        // lets the screens use this object as the loaded common UI.
        typeof(CommonUIMain).GetField("m_initialized", Private).SetValue(main, true);
        main.UserData = DataManager.Instance.User;
        s_CommonUI.SetValue(null, main);
        CommonUIMain.IsSceneLoaded = true;
    }

    [Fact]
    public void ThePrincessRoomLoadsHerModelAndShowsHerLineIdle()
    {
        PlayerWithPackages();
        CommonUI();
        GameObject screen = new GameObject("PrincessRoom");
        // The screen stays inactive until every field is wired, so PrincessRoomMain's Awake and
        // Start see them set.
        screen.SetActive(false);
        m_objects.Add(screen);
        screen.AddComponent<UIRoot>();
        PrincessRoomMain room = screen.AddComponent<PrincessRoomMain>();
        // The room skips reloading the user that PlayerWithPackages already loaded.
        room.DisableReloadUser = true;
        L2DPrincessController princess = Part("Princess", screen.transform, typeof(L2DPrincessController)).GetComponent<L2DPrincessController>();
        GameObject serif = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/Common/SerifFrame/SerifFrame"));
        serif.transform.parent = screen.transform;
        typeof(PrincessRoomMain).GetField("m_l2dPrincess", Private).SetValue(room, princess);
        typeof(PrincessRoomMain).GetField("m_serifFrame", Private).SetValue(room, serif.GetComponent<SerifFrame>());
        foreach (string name in new[] { "m_buttonPanel", "m_serifPanel", "m_dressupPanel", "m_oopartsPanel", "m_oopartsDetailPanel" })
        {
            typeof(PrincessRoomMain).GetField(name, Private).SetValue(room, Part(name, screen.transform, typeof(UIPanel)).GetComponent<UIPanel>());
        }

        screen.SetActive(true);
        Live2DModel model = null;
        // The wait ends when the room has made its model, the model is initialized and the serif
        // frame shows the princess's name. The model is captured inside the lambda for the asserts
        // below.
        Login.Wait(() => (model = princess.Live2DModel) != null && model.IsInitialized && serif.transform.Find("Name").GetComponent<UILabel>().text == "Rose");

        Assert.Same(princess.transform, model.transform.parent);
        Assert.Equal(1, model.CurrentMotionIndex);
        // The dress the model wears is read from its non-public m_currentDress field.
        Assert.Equal("PT_DRESS_01", ((Live2DModel.Live2DModelData.DressInfo)typeof(Live2DModel).GetField("m_currentDress", Private).GetValue(model)).Code);
    }

    [Fact]
    public void ThePrincessRoomOpensTheOopartsListWithNoneEquipped()
    {
        PlayerWithPackages();
        // Equipping with no ooparts is sent to the server before the room is built, so the room
        // loads a princess with none equipped.
        PrincessEquipment equipment = new PrincessEquipment(DataManager.Instance.User.Princess) { Oparts = null };
        Login.Call<PrincessesEquipResponse>(cb => Server.Instance.PrincessesEquip(equipment, cb));
        CommonUI();
        // Host.Object fills every unset serialized object field, so only the fields this test
        // needs in a particular form are set by hand.
        PrincessRoomMain room = Host.Object<PrincessRoomMain>("PrincessRoom", typeof(UIRoot));
        m_objects.Add(room.gameObject);
        room.DisableReloadUser = true;
        SerifFrame serif = SerifFrame.CreateInstance(room.gameObject);
        // The frame hides through its tween before the list opens.
        serif.gameObject.AddComponent<TweenScale>();
        Host.Set(room, "m_serifFrame", serif);
        // The list's panel with its frame prefab, as the scene holds them.
        OopartsPanelMain panel = Host.Get<UIPanel>(room, "m_oopartsPanel").gameObject.AddComponent<OopartsPanelMain>();
        Host.Fill(panel);
        GameObject prefab = Part("OopartsFrame", room.transform, typeof(UIButton), typeof(OopartsFrameController));
        // The prefab is kept inactive and used only as the template the panel copies for each
        // frame.
        prefab.SetActive(false);
        Host.Fill(prefab.GetComponent<OopartsFrameController>());
        Host.Set(panel, "m_oopartsPrefab", prefab);
        room.gameObject.SetActive(true);
        Login.Wait(() => Host.Get<UILabel>(serif, "m_name").text == "Rose");

        // This is the same call the room's ooparts button makes.
        room.OnOopartsCollection();
        // Waiting for "1/1" means the list has been laid out with a single page.
        Login.Wait(() => Host.Get<UILabel>(panel, "m_pageLabel").text == "1/1");
        // Inactive frames are included so that every frame the panel made is counted.
        OopartsFrameController[] frames = Host.Get<UIGrid>(panel, "m_oopartsGrid").GetComponentsInChildren<OopartsFrameController>(true);
        // There is one frame for each oopart in the master.
        Assert.Equal(MstItem.FindAllOoparts().Length, frames.Length);
        // With nothing equipped, no frame starts out selected.
        Assert.All(frames, f => Assert.False(f.IsSelected));
    }

    [Fact]
    public void HomesSDPrincessLoadsHerModel()
    {
        PlayerWithPackages();
        // AddComponent on an active object runs Awake at once, and the wait below steps the frames
        // that the model load needs.
        GameObject home = new GameObject("Princess");
        m_objects.Add(home);
        L2DPrincessSDController sd = home.AddComponent<L2DPrincessSDController>();

        Login.Wait(() => sd.IsInitialized);

        // Motion index 1 is also what the princess room expects.
        Assert.Equal(1, sd.Live2DModel.CurrentMotionIndex);
    }
}
