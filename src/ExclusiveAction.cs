/*
 * Wraps actions and handlers behind one busy flag shared by every wrapper from the same instance.
 * The first wrapped call sets the flag and runs; any later wrapped call logs a message and returns
 * until Unlock clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class ExclusiveAction
{
    private bool m_isBusy;
    private Dictionary<MethodInfo, System.Action> m_methodCache 
        = new Dictionary<MethodInfo, Action>();

    public void InvokeWrappedAction(Action action)
    {
        var method = action.Method;
        // Wrappers are cached per MethodInfo; a cached wrapper is rebuilt on each call so it holds
        // the procedure captured by the current lambda.
        if(m_methodCache.ContainsKey(method))
        {
            m_methodCache[method] = WrapAction(action);
            m_methodCache[method].Invoke();
        }else
        {
            var wrapper = WrapAction(action);
            wrapper.Invoke();
            m_methodCache.Add(method, wrapper);
        }
    }

    public Action WrapAction(Action procedure)
    {
        return delegate{
            // The flag is set before the procedure runs and nothing here clears it, so the
            // procedure or its caller must call Unlock before any later wrapped call can run.
            if(m_isBusy)
            {
                Debug.Log("*** ACTION LOCKED");
                return;
            }
            
            m_isBusy = true;
            procedure.Invoke();
        };
    }

    public Gesture.SwipeEndHandler WrapSwipeHandler(Gesture.SwipeEndHandler procedure)
    {
        return delegate (SwipeInfo param)
        {
            if (m_isBusy)
            {
                Debug.Log("*** SWIPE LOCKED");
                return;
            }

            m_isBusy = true;
            procedure.Invoke(param);
        };
    }
    
    public EventDelegate.Callback WrapEventDelegate(Action procedure)
    {
        return delegate
        {
            if (m_isBusy)
            {
                Debug.Log("*** DELEGATE LOCKED");
                return;
            }

            m_isBusy = true;

            procedure.Invoke();
        };
    }
    
    public void Lock()
    {
        m_isBusy = true;
    }

    public void Unlock()
    {
        m_isBusy = false;
    }
}
