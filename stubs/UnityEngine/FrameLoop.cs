// Stand-in for the Unity player's main loop: steps frames, running Start, Update, coroutines, Invoke,
// LateUpdate, end of frame, scene loads and pending destroys. The start and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class FrameLoop
    {
        class Invocation
        {
            public MonoBehaviour Target;
            public string Method;
            public float Due;
            public float Rate;
        }

        public static float FrameTime = 1f / 30f;

        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<(Object obj, float due)> s_Destroys = new List<(Object, float)>();
        internal static Action s_PendingSceneLoad;
        internal static bool s_Quit;
        static bool s_QuitSent;

        public static void Step()
        {
            WWW.WaitInFlight();
            Time.s_FrameCount++;
            Time.s_DeltaTime = FrameTime * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;
            Time.s_RealTime += FrameTime;

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.m_Started && mb.m_OnEnableCalled && !mb.m_Destroyed)
                {
                    mb.m_Started = true;
                    if (Lifecycle.Call(mb, "Start") is IEnumerator e)
                    {
                        mb.StartCoroutine(e);
                    }
                }
            }
            Message("Update");
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                if (inv.Due <= Time.time && s_Invokes.Contains(inv))
                {
                    if (inv.Rate < 0)
                    {
                        s_Invokes.Remove(inv);
                    }
                    inv.Due += Math.Max(inv.Rate, 0.0001f);
                    if (!inv.Target.m_Destroyed)
                    {
                        Lifecycle.InvokeMessage(inv.Target, inv.Method, null);
                    }
                }
            }
            ResumeCoroutines(false);
            Message("LateUpdate");
            Action load = s_PendingSceneLoad;
            s_PendingSceneLoad = null;
            load?.Invoke();
            ResumeCoroutines(true);
            foreach (var d in s_Destroys.ToArray())
            {
                if (d.due <= Time.time)
                {
                    s_Destroys.Remove(d);
                    d.obj.DestroyNow();
                }
            }
            s_Invokes.RemoveAll(i => i.Target.m_Destroyed);
            if (s_Quit && !s_QuitSent)
            {
                s_QuitSent = true;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    Lifecycle.Call(mb, "OnApplicationQuit");
                }
            }
        }

        public static int Run(int maxFrames)
        {
            int frames = 0;
            while (!s_Quit && frames < maxFrames)
            {
                Step();
                frames++;
            }
            return frames;
        }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !s_Quit; i++)
            {
                if (done())
                {
                    return true;
                }
                Step();
            }
            return done();
        }

        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (go.transform.parent == null)
                {
                    go.DestroyNow();
                }
            }
            GameObject.s_All.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_PendingSceneLoad = null;
            s_Quit = s_QuitSent = false;
            Application.s_LevelName = "";
            Application.s_Level = -1;
            Application.s_Levels.Clear();
            Application.targetFrameRate = -1;
            Resources.s_Cache.Clear();
            Time.s_Time = Time.s_DeltaTime = Time.s_RealTime = 0f;
            Time.s_FrameCount = 0;
            Time.timeScale = 1f;
            PlayerPrefs.s_Data = null;
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        static void Message(string name)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_Started && mb.m_OnEnableCalled && !mb.m_Destroyed)
                {
                    Lifecycle.Call(mb, name);
                }
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!c.m_Done && c.Ready(endOfFrame))
                {
                    c.Resume();
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            c.Resume();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_Coroutines)
            {
                if (c.m_Owner == (object)owner && match(c))
                {
                    c.m_Done = true;
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            StopCoroutines(owner, c => true);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate)
        {
            s_Invokes.Add(new Invocation { Target = target, Method = method, Due = Time.time + time, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            s_Invokes.RemoveAll(i => i.Target == (object)target && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return s_Invokes.Exists(i => i.Target == (object)target && (method == null || i.Method == method));
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_Destroys.Add((obj, Time.time + delay));
        }
    }
}
