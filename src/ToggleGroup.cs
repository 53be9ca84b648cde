/*
 * Makes the ToggleButtons under a UIGrid act as a single-choice group. Start collects each grid
 * child's ToggleButton and, if a handler was set by then, wires each click to mark the clicked
 * button's parent as Selected and then call that handler. Setting Selected marks the matching
 * child selected and all the others unselected. ClickEventHandler must be assigned before Start
 * runs, because the wiring happens only there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ToggleGroup : MonoBehaviour
{
    private List<ToggleButton> m_buttons = new List<ToggleButton>();

    private Action m_clickEventHandler;

    private Transform m_selected;

    private UIGrid m_grid;

    void Awake()
    {
        m_grid = GetComponent<UIGrid>();
    }

    void Start ()
    {
        foreach (Transform i in m_grid.GetChildList())
        {
            var toggleBtn = i.GetComponent<ToggleButton>();
            if (m_clickEventHandler != null)
            {
                toggleBtn.ClickEventHandler = new EventDelegate(() => {
                    // UIButton.current is the button that raised the click; Selected only finds a
                    // match if that button's parent is the grid child itself.
                    Selected = UIButton.current.transform.parent;
                    m_clickEventHandler();
                });
            }
            m_buttons.Add(toggleBtn);
        }
    }

    public Transform Selected
    {
        get
        {
            return m_selected;
        }
        set
        {
            m_selected = value;

            foreach (Transform i in m_grid.GetChildList())
            {
                var toggleBtn = i.GetComponent<ToggleButton>();
                // Assigning null, or a transform that is not a grid child, leaves every button
                // unselected.
                toggleBtn.Selected = i == m_selected;
            }
        }
    }

    public Action ClickEventHandler
    {
        set
        {
            m_clickEventHandler = value;
        }
    }

    /// <summary>
    /// Returns the first grid child's T that pred accepts, in GetChildList order, or null if none
    /// does; pred must cope with children that have no T.
    /// </summary>
    public T FindComponent<T>(Predicate<T> pred)
        where T : UnityEngine.Component
    {
        foreach (Transform i in m_grid.GetChildList())
        {
            var child = i.GetComponent<T>();
            if (pred(child))
            {
                return child;
            }
        }
        return null;
    }
}
