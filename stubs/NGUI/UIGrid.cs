// Stand-in for NGUI's layout pieces (UIGrid, UIScrollView, UICenterOnChild, UIWrapContent,
// UIDragScrollView, UIDragObject, UIStretch, UIRoot): the grid lays its children out in a row of
// cells; the others hold their state and do not move anything.
using System;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    public BetterList<Transform> GetChildList()
    {
        BetterList<Transform> list = new BetterList<Transform>();
        foreach (Transform child in transform)
        {
            list.Add(child);
        }
        return list;
    }

    public Transform GetChild(int index)
    {
        BetterList<Transform> list = GetChildList();
        return index >= 0 && index < list.size ? list[index] : null;
    }

    public int GetIndex(Transform trans)
    {
        BetterList<Transform> list = GetChildList();
        for (int i = 0; i < list.size; i++)
        {
            if (list[i] == trans)
            {
                return i;
            }
        }
        return -1;
    }

    public void AddChild(Transform trans)
    {
        trans.parent = transform;
        Reposition();
    }

    public void Reposition()
    {
        BetterList<Transform> list = GetChildList();
        for (int i = 0; i < list.size; i++)
        {
            // Each child goes in one row at x = index * cellWidth and y = 0, ignoring cellHeight;
            // NGUI's UIGrid wraps rows at maxPerLine and steps them by cellHeight.
            list[i].localPosition = new Vector3(i * cellWidth, 0f, list[i].localPosition.z);
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public UIPanel panel
    {
        get { return GetComponent<UIPanel>(); }
    }

    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
    }

    public void UpdateScrollbars()
    {
    }

    public void ResetPosition()
    {
    }

    public void Scroll(float delta)
    {
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public Action onFinished;
    public GameObject centeredObject { get; private set; }

    /// <summary>
    /// This stub sets the object and calls onFinished at once, moving nothing; NGUI springs the
    /// panel to the target first.
    /// </summary>
    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        if (onFinished != null)
        {
            onFinished();
        }
    }

    public void Recenter()
    {
        UIPanel panel = GetComponentInParent<UIPanel>();
        Vector3 center = panel != null ? panel.transform.position : transform.position;
        Transform closest = null;
        float min = float.MaxValue;
        foreach (Transform child in transform)
        {
            float d = (child.position - center).sqrMagnitude;
            if (child.gameObject.activeInHierarchy && d < min)
            {
                min = d;
                closest = child;
            }
        }
        if (closest != null)
        {
            CenterOn(closest);
        }
    }
}

public class UIWrapContent : MonoBehaviour
{
    public void WrapContent()
    {
    }

    public void SortBasedOnScrollMovement()
    {
    }
}

public class UIDragScrollView : MonoBehaviour
{
}

public class UIDragObject : MonoBehaviour
{
    public void CancelMovement()
    {
    }
}

public class UIStretch : MonoBehaviour
{
    public Camera uiCamera;
}

public class UIRoot : MonoBehaviour
{
}
