// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenAlpha, TweenScale, UIPlayTween,
// SpringPosition): a tween that runs jumps to its end in the direction played on its next frame,
// then turns itself off and calls its onFinished delegates.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    bool m_Forward = true;
    public float tweenFactor;

    public void Play(bool forward)
    {
        m_Forward = forward;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Set(onFinished, del);
    }

    void Update()
    {
        tweenFactor = m_Forward ? 1f : 0f;
        OnUpdate(tweenFactor);
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = from * (1f - factor) + to * factor;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect != null)
        {
            rect.alpha = from * (1f - factor) + to * factor;
        }
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = from * (1f - factor) + to * factor;
    }
}

public class UIPlayTween : MonoBehaviour
{
    /// <summary>
    /// This stub plays every tween on its own object; NGUI's UIPlayTween plays those on its
    /// tweenTarget, filtered by tweenGroup.
    /// </summary>
    public void Play(bool forward)
    {
        foreach (UITweener tween in GetComponents<UITweener>())
        {
            tween.Play(forward);
        }
    }
}

public class SpringPosition : MonoBehaviour
{
    /// <summary>
    /// This stub moves the object to pos at once and ignores strength; NGUI's SpringPosition moves
    /// it there over frames.
    /// </summary>
    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>();
        if (sp == null)
        {
            sp = go.AddComponent<SpringPosition>();
        }
        go.transform.localPosition = pos;
        return sp;
    }
}
