// Stand-in for the Loom plug-in: RunAsync runs work on a worker thread, QueueOnMainThread hands
// work back to the frame loop, where the Loom object's Update runs it.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class Loom : MonoBehaviour
{
    private static Loom s_current;
    private static readonly object s_lock = new object();
    private static readonly List<Action> s_actions = new List<Action>();

    public static void RunAsync(Action a)
    {
        Initialize();
        new Thread(() =>
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }) { IsBackground = true }.Start();
    }

    public static void QueueOnMainThread(Action action)
    {
        Initialize();
        lock (s_lock)
        {
            s_actions.Add(action);
        }
    }

    private static void Initialize()
    {
        lock (s_lock)
        {
            if (s_current == null)
            {
                var go = new GameObject("Loom");
                DontDestroyOnLoad(go);
                s_current = go.AddComponent<Loom>();
            }
        }
    }

    private void Update()
    {
        Action[] actions;
        lock (s_lock)
        {
            actions = s_actions.ToArray();
            s_actions.Clear();
        }
        foreach (var a in actions)
        {
            a();
        }
    }
}
