// Stand-in for NGUI's NGUITools: the helpers that act on game objects.
using UnityEngine;

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go)
        {
            go.SetActive(state);
        }
    }

    public static bool GetActive(GameObject go)
    {
        return go && go.activeInHierarchy;
    }

    public static GameObject GetRoot(GameObject go)
    {
        return go.transform.root.gameObject;
    }
}
