// Stand-in for the Unity player's main loop: steps frames, running Start, Update, coroutines,
// LateUpdate, end of frame, scene loads and pending destroys, then drops the touches the host sent
// for the frame. The start and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class FrameLoop
    {
        public static float FrameTime = 1f / 30f;

        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_Destroys = new List<Object>();
        internal static Action s_PendingSceneLoad;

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
            ResumeCoroutines(false);
            Message("LateUpdate");
            Action load = s_PendingSceneLoad;
            s_PendingSceneLoad = null;
            load?.Invoke();
            ResumeCoroutines(true);
            Object[] destroys = s_Destroys.ToArray();
            s_Destroys.Clear();
            foreach (Object o in destroys)
            {
                o.DestroyNow();
            }
            Input.EndFrame();
        }

        public static int Run(int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                Step();
            }
            return maxFrames;
        }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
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
            s_Destroys.Clear();
            s_PendingSceneLoad = null;
            Application.s_LevelName = "";
            Application.s_Level = -1;
            Application.s_Levels.Clear();
            Application.targetFrameRate = -1;
            Resources.s_Cache.Clear();
            Time.s_Time = Time.s_DeltaTime = Time.s_RealTime = 0f;
            Time.s_FrameCount = 0;
            Time.timeScale = 1f;
            PlayerPrefs.s_Data = null;
            Input.EndFrame();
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

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_Owner = owner, m_Root = routine };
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
    }
}
