// Stand-in for NGUI's UIPanel: holds its alpha and depth; it does not clip, so it spans the screen
// and everything in it is visible.
using UnityEngine;

public class UIPanel : UIRect
{
    float m_Alpha = 1f;
    public int depth;

    public override float alpha
    {
        get { return m_Alpha; }
        set { m_Alpha = Mathf.Clamp01(value); }
    }

    public float width
    {
        get { return Screen.width; }
    }

    public override Vector3[] worldCorners
    {
        get { return Corners(Screen.width, Screen.height); }
    }

    public bool IsVisible(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
    {
        return true;
    }
}
