// Stand-in for NGUI's UIRect: the base of widgets and panels, a rectangle centred on its transform.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    public abstract Vector3[] worldCorners { get; }

    protected Vector3[] Corners(float width, float height)
    {
        float x = width * 0.5f;
        float y = height * 0.5f;
        return new Vector3[]
        {
            transform.TransformPoint(new Vector3(-x, -y, 0f)),
            transform.TransformPoint(new Vector3(-x, y, 0f)),
            transform.TransformPoint(new Vector3(x, y, 0f)),
            transform.TransformPoint(new Vector3(x, -y, 0f)),
        };
    }
}
