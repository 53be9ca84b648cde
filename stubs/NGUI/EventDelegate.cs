// Stand-in for NGUI's EventDelegate: runs a callback, or a method of a MonoBehaviour found by name
// (the form the inspector wires), with its parameters' values.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [Serializable]
    public class Parameter
    {
        public object value;
    }

    public MonoBehaviour target;
    public string methodName;
    public Parameter[] parameters = new Parameter[0];
    Callback m_Callback;

    public EventDelegate(Callback call)
    {
        m_Callback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
        MethodInfo method = FindMethod();
        if (method != null)
        {
            parameters = Array.ConvertAll(method.GetParameters(), p => new Parameter { value = p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null });
        }
    }

    MethodInfo FindMethod()
    {
        if ((object)target == null)
        {
            return null;
        }
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name == methodName)
                {
                    return m;
                }
            }
        }
        return null;
    }

    public bool Execute()
    {
        if (m_Callback != null)
        {
            m_Callback();
            return true;
        }
        MethodInfo method = FindMethod();
        if (target == null || method == null)
        {
            return false;
        }
        try
        {
            method.Invoke(target, Array.ConvertAll(parameters, p => p.value));
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate del in list.ToArray())
        {
            if (del != null)
            {
                del.Execute();
            }
        }
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate(callback);
        Set(list, del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        // A null list throws here, while NGUI's Set does nothing when the list is null.
        list.Clear();
        list.Add(del);
    }
}
