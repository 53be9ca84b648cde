/*
 * Unit icons, an item icon in a box gacha prize row, the serif frame and SD units are built
 * through the game's own factories or SetData, and the tests check what each one shows. Each test
 * first logs in or starts the game through Login. It steps a frame so that Start runs, then reads
 * labels and which children are active, found by path. CleanUp destroys the roots a test made and
 * steps one more frame so the destruction has happened before the next test.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The unit and item icons, the speech frame and the SD unit, built from their views in Resources
/// by the classes' own methods as their screens call them.
/// </summary>
public class IconViewTests
{
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    /// <summary>
    /// Transform.Find returns null for a path that is not there, so a wrong path ends the test with
    /// an exception rather than a failed assertion.
    /// </summary>
    static T Part<T>(GameObject view, string path) where T : Component
    {
        return view.transform.Find(path).GetComponent<T>();
    }

    /// <summary>
    /// This reads activeSelf, the child's own flag, so it reports what the icon set even while an
    /// ancestor is inactive.
    /// </summary>
    static bool Shown(GameObject view, string path)
    {
        return view.transform.Find(path).gameObject.activeSelf;
    }

    /// <summary>
    /// Object.Destroy only takes effect at the end of a frame, so the step that follows is what
    /// actually removes the objects.
    /// </summary>
    static void CleanUp(params GameObject[] objects)
    {
        foreach (GameObject go in objects)
        {
            UnityEngine.Object.Destroy(go);
        }
        FrameLoop.Step();
    }

    /// <summary>
    /// The index is the element type, 0 to 3: ElementType 2 should show BackgroundWater and nothing
    /// else.
    /// </summary>
    static readonly string[] Backgrounds = { "BackgroundNone", "BackgroundFire", "BackgroundWater", "BackgroundThunder" };
    /// <summary>
    /// The index is the rarity minus one: rarity 3 should show FrameHR only.
    /// </summary>
    static readonly string[] Frames = { "FrameN", "FrameR", "FrameHR", "FrameSR" };

    [Fact]
    public void UnitIconsMadeForThePlayersUnitsShowEachUnit()
    {
        Login.Player();
        Unit[] units = Login.Call<Unit[]>(cb => DataManager.Instance.GetUnitsWithWeaponList(cb));
        GameObject list = new GameObject("MemberList");
        GameObject[] icons = UnitIcon.CreateInstance(units, null, list);
        foreach (GameObject icon in icons)
        {
            icon.transform.parent = list.transform;
            icon.GetComponent<BoxCollider>().size = new Vector3(100f, 100f, 0f);
        }
        // This one frame lets the icons' Start run before their labels and children are read.
        FrameLoop.Step();

        Assert.Equal(units.Length, icons.Length);
        for (int i = 0; i < units.Length; i++)
        {
            Assert.Same(units[i], icons[i].GetComponent<UnitIcon>().UnitData);
            Assert.Equal("Lv." + units[i].Level, Part<UILabel>(icons[i], "Level").text);
            // For ElementType 1 both sides come out as false, true, false, false: only
            // BackgroundFire is shown.
            Assert.Equal(Enumerable.Range(0, 4).Select(e => e == units[i].ElementType), Backgrounds.Select(b => Shown(icons[i], b)));
            Assert.Equal(Enumerable.Range(1, 4).Select(r => r == units[i].Rarity), Frames.Select(f => Shown(icons[i], f)));
            // Jobs run from 1 to 6 and match children Job1 to Job6, so exactly one of them is
            // active.
            Assert.Equal(Enumerable.Range(1, 6).Select(j => j == units[i].Job), Enumerable.Range(1, 6).Select(j => Shown(icons[i], "Job" + j)));
            // A unit icon never shows the item background.
            Assert.False(Shown(icons[i], "BackgroundItem"));
        }
        CleanUp(list);
    }

    [Fact]
    public void ABoxGachaItemPrizeRowShowsTheItemsIcon()
    {
        Login.Player();
        MstItem item = MstItem.FindByCode("ITEM_GACHA_TICKET");
        GameObject row = new GameObject("BoxGachaList");
        GameObject iconFrame = new GameObject("Icon");
        iconFrame.transform.parent = row.transform;
        BoxGachaList boxRow = row.AddComponent<BoxGachaList>();
        UILabel name = new GameObject("Name").AddComponent<UILabel>();
        UILabel number = new GameObject("Number").AddComponent<UILabel>();
        // BoxGachaList's fields are non-public, so reflection wires in the labels and the icon
        // parent. The labels are made as separate roots, and CleanUp destroys them on their own.
        typeof(BoxGachaList).GetField("m_NameText", Private).SetValue(boxRow, name);
        typeof(BoxGachaList).GetField("m_Number", Private).SetValue(boxRow, number);
        typeof(BoxGachaList).GetField("m_Icon", Private).SetValue(boxRow, iconFrame);

        // The stand-in's box holds units and weapons; an item prize (type 2) is the row kind that
        // draws an item icon from its texture, as gold, pieces, crystals and materials do.
        boxRow.SetData(new BoxContent.GachaList { Prize_type = 2, Prize_code = item.Code, Num = 2, Max = 3 });
        FrameLoop.Step();

        Assert.Equal(item.Name, name.text);
        // The count reads Num over Max, so 2 and 3 give "(2/3)".
        Assert.Equal("(2/3)", number.text);
        GameObject icon = iconFrame.GetComponentInChildren<ItemIcon>().gameObject;
        // The icon must be built directly under the row's Icon object.
        Assert.Same(iconFrame.transform, icon.transform.parent);
        Assert.Same(item.IconTexture, Part<UITexture>(icon, "Icon").mainTexture);
        Assert.True(Shown(icon, "BackgroundItem"));
        Assert.True(Shown(icon, "FrameItem"));
        // An item icon shows none of the unit backgrounds or rarity frames.
        Assert.DoesNotContain(Backgrounds.Concat(Frames), p => Shown(icon, p));
        Assert.False(Shown(icon, "Level"));
        Assert.False(Shown(icon, "Number"));
        CleanUp(row, name.gameObject, number.gameObject);
    }

    [Fact]
    public void ASerifFrameOpensWithItsLineAndATapAfterItGoesOn()
    {
        // Only the start of the game is needed here; no player is registered.
        Login.Start();
        GameObject panel = new GameObject("SerifPanel");
        SerifFrame frame = SerifFrame.CreateInstance(panel);
        bool skipped = false, next = false;
        frame.SetSkipFunc(() => skipped = true);

        frame.PutSerif("Ruru", "Hello,\nthere", () => next = true);
        Assert.Equal("Ruru", Part<UILabel>(frame.gameObject, "Name").text);
        // The full line is checked repeatedly over frames until it appears, because the label does
        // not have to hold it straight after PutSerif.
        Login.Wait(() => Part<UILabel>(frame.gameObject, "SerifLabel").text == "Hello,\nthere");
        FrameLoop.Step();
        // The tap reaches the touch layer as the OnClick message NGUI sends, and it runs the
        // callback given to PutSerif at once.
        Part<TouchLayer>(frame.gameObject, "TouchLayer").SendMessage("OnClick");
        Assert.True(next);
        // The skip button's onClick runs the function passed to SetSkipFunc.
        EventDelegate.Execute(Part<UIButton>(frame.gameObject, "SkipButton").onClick);
        Assert.True(skipped);
        CleanUp(panel);
    }

    /// <summary>The screen that makes SD units: it hears which one was tapped.</summary>
    class SDUnitScreen : MonoBehaviour
    {
        public GameObject Released;

        void OnSDUnitPressRelease(GameObject sd)
        {
            // The test reads this field to see that a release reached the object the SD units were
            // made under.
            Released = sd;
        }
    }

    [Fact]
    public void SDUnitsAreMadeForThePartysUnitsAndATapReachesTheirScreen()
    {
        Login.Player();
        // The first party's members are used; the press below needs at least two of them.
        Unit[] members = Login.Call<Party[]>(cb => DataManager.Instance.GetPartyList(cb))[0].GetMember().ToArray();
        SDUnitScreen screen = new GameObject("PartyMenu").AddComponent<SDUnitScreen>();
        GameObject[] sd = SDUnit.CreateInstance(members, null, screen.gameObject);
        // The phase is saved so the finally block can put it back after TutorialProgress.Finish
        // changes it.
        int phase = TutorialProgress.CurrentPhaseNo.Value;
        try
        {
            TutorialProgress.Finish();
            // The sequences are compared in order, so each SD unit must carry the member at the
            // same index.
            Assert.Equal(members, sd.Select(s => s.GetComponent<SDUnit>().UnitData));
            FrameLoop.Step();
            Assert.All(sd, s => Assert.NotNull(s.GetComponentInChildren<UICharacterMain>()));
            // Pressing down and then releasing is a tap on the second SD unit, which should then
            // report itself to the screen.
            sd[1].GetComponent<SDUnit>().OnPress(true);
            sd[1].GetComponent<SDUnit>().OnPress(false);
            Assert.Same(sd[1], screen.Released);
        }
        finally
        {
            TutorialProgress.CurrentPhaseNo.Value = phase;
            // The SD units are cleared through SDUnit's own method before the screen object is
            // destroyed.
            SDUnit.DestorySDUnit();
            CleanUp(screen.gameObject);
        }
    }
}
