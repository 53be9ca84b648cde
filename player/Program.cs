// The start: does the Unity player's part for the first scene and no more. It builds the startup
// object (Gamemain with the components its serialized fields name, set as the scene loader would),
// then runs the Unity stand-in's frame loop for the frame count given (without one, until it is stopped).
using System;
using System.Reflection;
using UnityEngine;

public static class Player
{
    public static GameObject LoadFirstScene()
    {
        GameObject main = new GameObject("Gamemain");
        main.SetActive(false);
        Gamemain gamemain = main.AddComponent<Gamemain>();
        Set(gamemain, "m_message", Child(main, "Message").AddComponent<GUIText>());
        Set(gamemain, "m_rev", Child(main, "Rev").AddComponent<GUIText>());
        Set(gamemain, "m_other", Child(main, "Other").AddComponent<GUIText>());
        Set(gamemain, "m_debugCamera", Child(main, "DebugCamera").AddComponent<Camera>());
        Set(gamemain, "m_gcmEvents", Child(main, "GcmEvents").AddComponent<GcmEvents>());
        main.SetActive(true);
        return main;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
        LoadFirstScene();
        int ran = FrameLoop.Run(frames);
        Debug.Log("Frames run: " + ran + ", scene: " + Application.loadedLevelName);
        return 0;
    }
}
