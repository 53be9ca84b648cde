using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using Belrador.System.API;
using UnityEngine;
using Xunit;

/// <summary>
/// The host's part for the screens, whose scenes are not written: each scene object built as the
/// scene holds it (its component, with a child of the field's name holding what each serialized
/// field takes), the common UI scene with its footer buttons wired to their scenes, the downloads
/// the title makes, and a tap.
/// </summary>
static class Host
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>
    /// An inactive object holding the root components and T, each of T's serialized fields that
    /// takes an object holding a child of its name with that object; the caller activates it.
    /// </summary>
    public static T Object<T>(string name, params Type[] rootComponents) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        foreach (Type type in rootComponents)
        {
            go.AddComponent(type);
        }
        T main = go.AddComponent<T>();
        Fill(main);
        return main;
    }

    /// <summary>Gives each of the part's serialized fields that takes an object and is unset a child of its name with that object.</summary>
    public static void Fill(Component part)
    {
        for (Type t = part.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField));
                bool takesObject = f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract;
                if (serialized && takesObject && f.GetValue(part) as UnityEngine.Object == null)
                {
                    GameObject child = new GameObject(f.Name);
                    child.transform.SetParent(part.transform, false);
                    f.SetValue(part, f.FieldType == typeof(GameObject) ? child : child.AddComponent(f.FieldType));
                }
            }
        }
    }

    public static T Get<T>(object owner, string field)
    {
        return (T)Field(owner.GetType(), field).GetValue(owner);
    }

    public static void Set(object owner, string field, object value)
    {
        Field(owner.GetType(), field).SetValue(owner, value);
    }

    static FieldInfo Field(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, Fields | BindingFlags.Static);
            if (f != null)
            {
                return f;
            }
        }
        throw new MissingFieldException(type.Name, name);
    }

    /// <summary>
    /// The CommonUI scene's object, as the screens' additive load brings it: the footer buttons
    /// open their scenes, the back button has its key binding, a touch effect is in the scene.
    /// </summary>
    public static CommonUIMain CommonUI()
    {
        CommonUIMain.IsSceneLoaded = false;
        Set(typeof(CommonUIMain), "m_instance", null);
        CommonUIMain common = Object<CommonUIMain>("CommonUI", typeof(UIRoot));
        foreach ((string button, string scene) in new[] { ("m_homeButton", "OpenScene_Home"), ("m_gatchaButton", "OpenScene_Gacha"),
            ("m_partyButton", "OpenScene_PartyMenu"), ("m_friendButton", "OpenScene_FriendMenu"), ("m_questButton", "OpenScene_Quest"),
            ("m_messageBox", "OpenScene_MessageBox") })
        {
            UIButton b = Get<UIButton>(common, button);
            b.onClick.Add(new EventDelegate(common, scene));
            b.gameObject.AddComponent<ButtonToggler>();
        }
        Get<UIButton>(common, "m_backButton").gameObject.AddComponent<UIKeyBinding>();
        Get<UILabel>(common, "m_apRemainLabel").text = "{0:mm:ss}";
        TouchEffect.Create();
        common.gameObject.SetActive(true);
        return common;
    }

    static void Set(Type type, string field, object value)
    {
        Field(type, field).SetValue(null, value);
    }

    /// <summary>A tap on the button at path under view, as NGUI delivers it.</summary>
    public static void Click(Component view, string path)
    {
        UIButton.current = view.transform.Find(path).GetComponent<UIButton>();
        EventDelegate.Execute(UIButton.current.onClick);
        UIButton.current = null;
    }

    /// <summary>
    /// A registered player, as the title leaves one: the period masters and the title's downloads
    /// done, the user loaded, at the given tutorial phase.
    /// </summary>
    public static void Player(int phase)
    {
        Login.Player();
        Login.Call<PeriodMasterResponse>(cb => Server.Instance.PeriodMaster(() => { }, cb));
        Download();
        // The user entry screen marks the player registered once the server has taken the name.
        ClientInfo.IsRegisteredUser.Value = true;
        Login.Call<User>(cb => DataManager.Instance.ReloadUser(cb));
        TutorialProgress.CurrentPhaseNo.Value = phase;
    }

    /// <summary>Whether the sound manager plays the BGM of that code.</summary>
    public static bool Playing(string bgm)
    {
        return Array.Exists(SoundManager.Instance.GetComponents<AudioSource>(), a => a.isPlaying && a.clip != null && a.clip.name == bgm);
    }

    /// <summary>The animation events that a motion's clip sends at its start and its end.</summary>
    public static void Clip(Component motion)
    {
        motion.SendMessage("MotionStart");
        motion.SendMessage("MotionEnd");
    }

    /// <summary>A tap on the screen, as the host sends it to the next frame.</summary>
    public static void Tap()
    {
        Input.SendTouch(TouchPhase.Ended, new Vector2(Screen.width / 2, Screen.height / 2));
        FrameLoop.Step();
    }

    /// <summary>The title's downloads: those that contents.csv lists, and the bootstrap packages.</summary>
    public static void Download()
    {
        DownloadTests.DownloadAll();
        string json = null;
        SysLoad.Instance.DownloadText(ServerInfo.CDNHost + "Bootstrap/Bootstrap.json", t => json = t);
        DownloadTests.Await(() => json != null);
        List<MstContent> bootstrap = new List<MstContent>();
        foreach (JsonElement row in JsonDocument.Parse(json).RootElement.GetProperty("download_list").EnumerateArray())
        {
            bootstrap.Add(new MstContent("dummy", row[0].GetInt32(), row[1].GetString(), 1, ServerInfo.CDNHost + row[2].GetString() + "_Android.zip", string.Empty, 0));
        }
        bool done = false;
        PersistentAssetLoader.DownloadAsync(bootstrap.ToArray(), () => done = true, (t, p) => { }, () => Assert.Fail("download failed"), true);
        DownloadTests.Await(() => done);
    }
}

/// <summary>Tests of screens on a registered player: the player's settings put back after each.</summary>
public abstract class ScreenTests : IDisposable
{
    readonly int m_phase = TutorialProgress.CurrentPhaseNo.Value;
    readonly bool m_registered = ClientInfo.IsRegisteredUser.Value;

    public void Dispose()
    {
        TutorialProgress.CurrentPhaseNo.Value = m_phase;
        ClientInfo.IsRegisteredUser.Value = m_registered;
        CommonUIMain.CurrentParameter = null;
    }
}
