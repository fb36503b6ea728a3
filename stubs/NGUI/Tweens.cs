// Stand-in for NGUI's tweens: UITweener and TweenPosition/Scale/Alpha/Color/Width move their value on
// the engine clock (Update, Time.deltaTime) after their delay, then run their onFinished delegates.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseOut,
        EaseInOut,
    }

    public Method method = Method.Linear;
    public float delay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float mDuration = 1f;
    float mTime;
    bool mStarted;

    internal abstract void Sample(float factor);

    internal static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.mStarted = false;
        comp.mDuration = duration;
        comp.onFinished.Clear();
        comp.enabled = true;
        return comp;
    }

    // Called by each Begin once its start and end values are set.
    internal T Run<T>() where T : UITweener
    {
        if (mDuration <= 0f)
        {
            Sample(1f);
            enabled = false;
        }
        return (T)this;
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Set(onFinished, del);
    }

    public void AddOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Add(onFinished, del);
    }

    /// <summary>
    /// Time.deltaTime is always used, so these tweens follow Time.timeScale, while NGUI's ignore it
    /// by default; each tween also plays once only, with no loop or ping-pong style.
    /// </summary>
    void Update()
    {
        if (!mStarted)
        {
            mStarted = true;
            mTime = -delay;
        }
        mTime += Time.deltaTime;
        if (mTime < 0f)
        {
            return;
        }
        float f = mDuration > 0f ? Math.Min(1f, mTime / mDuration) : 1f;
        if (method == Method.EaseOut)
        {
            Sample((float)Math.Sin(f * Math.PI * 0.5));
        }
        else if (method == Method.EaseInOut)
        {
            Sample((float)(f - Math.Sin(f * Math.PI * 2.0) / (Math.PI * 2.0)));
        }
        else
        {
            Sample(f);
        }
        if (f >= 1f)
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }
}

public class TweenPosition : UITweener
{
    Vector3 mFrom;
    Vector3 mTo;
    bool mWorldSpace;

    internal override void Sample(float f)
    {
        Vector3 v = mFrom + (mTo - mFrom) * f;
        if (mWorldSpace)
        {
            transform.position = v;
        }
        else
        {
            transform.localPosition = v;
        }
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        return Begin(go, duration, pos, false);
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.mWorldSpace = worldSpace;
        comp.mFrom = worldSpace ? go.transform.position : go.transform.localPosition;
        comp.mTo = pos;
        return comp.Run<TweenPosition>();
    }
}

public class TweenScale : UITweener
{
    Vector3 mFrom;
    Vector3 mTo;

    internal override void Sample(float f)
    {
        transform.localScale = mFrom + (mTo - mFrom) * f;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.mFrom = go.transform.localScale;
        comp.mTo = scale;
        return comp.Run<TweenScale>();
    }
}

public class TweenAlpha : UITweener
{
    float mFrom;
    float mTo;
    float mOwnAlpha = 1f;

    // The rectangle (widget or panel) on the object; without one the tween keeps the value itself.
    UIRect Target()
    {
        UIRect r = GetComponent<UIRect>();
        return r != null ? r : GetComponentInChildren<UIRect>();
    }

    float Current()
    {
        UIRect r = Target();
        return r != null ? r.alpha : mOwnAlpha;
    }

    internal override void Sample(float f)
    {
        float a = mFrom + (mTo - mFrom) * f;
        UIRect r = Target();
        if (r != null)
        {
            r.alpha = a;
        }
        mOwnAlpha = a;
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.mFrom = comp.Current();
        comp.mTo = alpha;
        comp.delay = delay;
        return comp.Run<TweenAlpha>();
    }
}

public class TweenColor : UITweener
{
    Color mFrom;
    Color mTo;

    /// <summary>
    /// Only a UIWidget is tinted; NGUI's TweenColor also reaches a Light or a material, while here
    /// an object without a widget does not change.
    /// </summary>
    internal override void Sample(float f)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null)
        {
            w.color = Color.Lerp(mFrom, mTo, f);
        }
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        UIWidget w = go.GetComponent<UIWidget>();
        comp.mFrom = w != null ? w.color : color;
        comp.mTo = color;
        return comp.Run<TweenColor>();
    }
}

public class TweenWidth : UITweener
{
    int mFrom;
    int mTo;

    internal override void Sample(float f)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null)
        {
            w.SetDimensions((int)Math.Round(mFrom + (mTo - mFrom) * f), w.height);
        }
    }

    public static TweenWidth Begin(UIWidget widget, float duration, int width)
    {
        TweenWidth comp = Begin<TweenWidth>(widget.gameObject, duration);
        comp.mFrom = widget.width;
        comp.mTo = width;
        return comp.Run<TweenWidth>();
    }
}
