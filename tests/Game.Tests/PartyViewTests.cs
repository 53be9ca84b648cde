/*
 * Opens the party screens' views on a minimal scene and checks their labels and callbacks. Screen
 * installs an inactive CommonUIMain with a few empty parts as the static instance by reflection,
 * and then adds a screen object with UIRoot and BelradorUI. Views are opened through
 * CommonUIMain's static helpers, stepped with FrameLoop.Step and found with FindObjectOfType.
 * Dispose destroys every registered object, clears the static instance, deletes any image written
 * and resets the sort setting, so no test sees another's objects or choices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Belrador.System.API;
using Belrador.System.Crypt;
using UnityEngine;
using Xunit;

/// <summary>
/// The party screens' views from Resources, opened as their callers open them: the unit and weapon
/// details, the sorter, the age check and the power-up result.
/// </summary>
public class PartyViewTests : IDisposable
{
    /// <summary>
    /// CommonUIMain's private static m_instance, set in Screen and cleared in Dispose.
    /// </summary>
    static readonly FieldInfo s_CommonUI = typeof(CommonUIMain).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic);

    /// <summary>What a test leaves: the screen, the common UI and the view opened.</summary>
    readonly List<GameObject> m_objects = new List<GameObject>();
    /// <summary>
    /// Path of the weapon image file that WeaponDetailShowsTheWeapon writes, or null; Dispose
    /// deletes it.
    /// </summary>
    string m_image;

    public void Dispose()
    {
        // DestroyImmediate removes the objects at once rather than at the end of the frame.
        m_objects.ForEach(UnityEngine.Object.DestroyImmediate);
        s_CommonUI.SetValue(null, null);
        if (m_image != null)
        {
            File.Delete(m_image);
        }
        // The sorter saves the choice made.
        SortSetting.Reset();
    }

    /// <summary>
    /// A screen (BelradorUI) to open views from. The common UI comes from a scene, which is not
    /// here, so it stands as an unwoken CommonUIMain holding only the parts the views hide and
    /// restore.
    /// </summary>
    GameObject Screen()
    {
        GameObject common = new GameObject("CommonUI");
        // The object is made inactive before AddComponent, so CommonUIMain's Awake does not run.
        common.SetActive(false);
        CommonUIMain main = common.AddComponent<CommonUIMain>();
        foreach (string name in new[] { "m_footerMenu", "m_statusPanel", "m_backButton", "m_systemMenuButton", "m_messageBox" })
        {
            FieldInfo field = typeof(CommonUIMain).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            GameObject part = new GameObject(name);
            part.transform.parent = common.transform;
            // A field typed GameObject gets the child itself. Any other field gets a new component
            // of the field's type added to that child.
            field.SetValue(main, field.FieldType == typeof(GameObject) ? part : part.AddComponent(field.FieldType));
        }
        s_CommonUI.SetValue(null, main);
        GameObject screen = new GameObject("Screen");
        screen.AddComponent<UIRoot>();
        screen.AddComponent<BelradorUI>();
        m_objects.Add(common);
        m_objects.Add(screen);
        return screen;
    }

    static string Label(Component view, string path)
    {
        // Find returns null for a wrong path, so a renamed child makes this throw.
        return view.transform.Find(path).GetComponent<UILabel>().text;
    }

    /// <summary>A tap on a button of the view, as NGUI delivers it.</summary>
    static void Click(Component view, string path)
    {
        // UIButton.current is set only for the duration of the handlers, as it is during a click.
        UIButton.current = view.transform.Find(path).GetComponent<UIButton>();
        EventDelegate.Execute(UIButton.current.onClick);
        UIButton.current = null;
    }

    static Unit[] Units()
    {
        return Login.Call<Unit[]>(cb => DataManager.Instance.GetUnitsWithWeaponList(cb));
    }

    [Fact]
    public void CharacterDetailShowsTheListedUnit()
    {
        Login.Player();
        Unit unit = Units().First(u => u.Code == "UNIT_001");
        GameObject screen = Screen();

        CommonUIMain.ShowCharacterDetail(screen, unit, true);
        // One frame lets the view start before its labels are read.
        FrameLoop.Step();

        CharacterDetail detail = UnityEngine.Object.FindObjectOfType<CharacterDetail>();
        m_objects.Add(detail.gameObject);
        Assert.Equal(unit.GetName(), Label(detail, "UnitName"));
        Assert.Equal("1/" + unit.LevelMax, Label(detail, "UnitLevel"));
        Assert.Equal(unit.Weapon.Attack.ToString(), Label(detail, "WeaponAttack"));
        // The weapon level label is read only after one more frame than the other labels.
        FrameLoop.Step();
        Assert.Equal("Lv." + unit.Weapon.Level, Label(detail, "Weapon/Level"));
        CommonUIMain.Instance.OnBackButtonClicked();
        FrameLoop.Step();
        // Back deactivates the detail rather than destroying it, which is why it was registered
        // for Dispose.
        Assert.False(detail.gameObject.activeSelf);
    }

    [Fact]
    public void WeaponDetailShowsTheWeapon()
    {
        Login.Player();
        Weapon weapon = Login.Call<Weapon[]>(cb => DataManager.Instance.GetWeaponList(cb)).First(w => w.Code == "WP_SWORD_01");
        GameObject screen = Screen();
        // The weapon's image, as the download at the title leaves it.
        m_image = Path.Combine(Application.temporaryCachePath, "downloadAssetBundle", "Image", "Weapon", Hash.Md5Sum("WP_SWORD_01.unity3d"));
        // CreateDirectory makes every missing folder on the path; the file written is empty.
        Directory.CreateDirectory(Path.GetDirectoryName(m_image));
        File.WriteAllBytes(m_image, new byte[0]);

        CommonUIMain.ShowWeaponDetail(screen, weapon);
        FrameLoop.Step();

        WeaponDetail detail = UnityEngine.Object.FindObjectOfType<WeaponDetail>();
        m_objects.Add(detail.gameObject);
        Assert.Equal("Iron Sword", Label(detail, "Name"));
        Assert.Equal("1/" + weapon.MaxLevel, Label(detail, "Level"));
        Assert.Equal(weapon.Attack.ToString(), Label(detail, "Attack"));
    }

    [Fact]
    public void SorterChoiceSortsTheList()
    {
        Login.Player();
        Unit[] units = Units();
        GameObject screen = Screen();
        string field = null;
        Unit[] sorted = null;

        // The callback's first and third arguments, the field name and the sorted units, are
        // captured for the asserts; the second is ignored.
        CommonUIMain.OpenUnitSortWindow(screen, units, (f, d, s) => { field = f; sorted = s; });
        FrameLoop.Step();
        UnitSorterMain sorter = UnityEngine.Object.FindObjectOfType<UnitSorterMain>();
        // Ascending is tapped before HP, so the HP choice sorts in that direction.
        Click(sorter, "Directions/Asc/Normal");
        Click(sorter, "Fields/HP/Normal");
        Login.Wait(() => sorted != null);

        Assert.Equal("HP", field);
        Assert.Equal(units.Select(u => u.Parameter.MaxHitPoint).OrderBy(hp => hp), sorted.Select(u => u.Parameter.MaxHitPoint));
        // The choice is also stored in SortSetting, which Dispose resets.
        Assert.Equal((int)UnitSorter.Field.HP, SortSetting.UnitListSortField.Value);
    }

    [Fact]
    public void AgeCheckGivesTheChosenRange()
    {
        Login.Start();
        // Nullable, so the wait can tell no answer yet from any range.
        MstShop.AgeRange? age = null;

        AgeVerification popup = AgeVerification.Open(null);
        popup.OnAgeSelect = a => age = a;
        FrameLoop.Step();
        // Calls the 16–19 handler directly rather than tapping its button.
        popup.OnFrom16to19();
        Login.Wait(() => age != null);

        Assert.Equal(MstShop.AgeRange.From16To19, age);
        // Unity's overloaded == reports a destroyed component as null, so this checks that the
        // popup closed itself.
        Assert.True(popup == null);
    }

    [Fact]
    public void PowerUpAfterUnitEnhanceShowsTheResult()
    {
        Login.Player();
        Unit[] units = Units();
        Unit baseUnit = units.First(u => u.Code == "UNIT_001");
        // The enhance is done on the server first; the view is then given that response.
        UnitEnhanceResponse res = Login.Call<UnitEnhanceResponse>(cb => Server.Instance.UnitEnhanceWithUnits(baseUnit.ID, new[] { units.First(u => u.Code == "UNIT_004").ID }, cb));
        bool counted = false;

        // The prefab is instantiated directly rather than through CommonUIMain, and registered for
        // Dispose.
        GameObject powerUp = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/Party/StrangePowerUp"));
        m_objects.Add(powerUp);
        // The first callback sets counted, which the wait below polls; the second callback does
        // nothing.
        powerUp.GetComponent<StrangePowerUp>().SetData(baseUnit, res, () => counted = true, () => { });
        // Each result motion's animation events mark it started, then ended.
        Motion motion = powerUp.GetComponentInChildren<Motion>();
        Login.Wait(() =>
        {
            // Host.Clip is called on each poll until the first callback has run.
            Host.Clip(motion);
            return counted;
        });

        // After one level-up the base unit shows level 2 out of the response's RealMaxLv.
        Assert.Equal("2/" + res.Data.Unit.RealMaxLv, Label(powerUp.transform, "BaseUnitLv"));
        Assert.Equal(res.Data.LevelUps.LevelUpParams[0].Hp.ToString(), Label(powerUp.transform, "BaseUnitHp"));
    }
}
