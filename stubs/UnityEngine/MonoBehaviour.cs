// Stand-in for Unity's MonoBehaviour: coroutines and lifecycle messages found by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return FrameLoop.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Lifecycle.Find(GetType(), methodName);
            object r = m == null ? null : Lifecycle.Run(this, m, m.GetParameters().Length == 0 ? null : new[] { value });
            Coroutine c = r is IEnumerator e ? FrameLoop.StartCoroutine(this, e) : null;
            if (c != null)
            {
                c.m_Name = methodName;
            }
            return c;
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            FrameLoop.StopCoroutines(this, c => c.m_Root == routine);
        }

        public void StopCoroutine(string methodName)
        {
            FrameLoop.StopCoroutines(this, c => c.m_Name == methodName);
        }
    }

    static class Lifecycle
    {
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (!s_Methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                        {
                            if (found == null || m.GetParameters().Length == 0)
                            {
                                found = m;
                            }
                        }
                    }
                }
                s_Methods[(type, name)] = found;
            }
            return found;
        }

        internal static object Call(Component target, string name)
        {
            MethodInfo m = target is MonoBehaviour ? Find(target.GetType(), name) : null;
            return m == null || m.GetParameters().Length > 0 ? null : Run(target, m, null);
        }

        internal static bool InvokeMessage(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
            {
                return false;
            }
            object r = Run(target, m, m.GetParameters().Length == 0 ? null : new[] { value });
            if (r is IEnumerator e)
            {
                target.StartCoroutine(e);
            }
            return true;
        }

        internal static object Run(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }
    }
}
