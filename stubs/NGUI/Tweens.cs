// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenColor, TweenPosition, TweenScale). Plain replacement; not NGUI's code.
using UnityEngine;

// Runs tweenFactor from 0 to 1 over duration while enabled, then disables itself.
public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

    /// <summary>
    /// There is no style, delay or finish callback here, so every tween plays once, forward, and
    /// tells no one when it ends; NGUI's UITweener can also loop, ping-pong, wait a delay and fire
    /// onFinished.
    /// </summary>
    public Method method = Method.Linear;
    public float duration = 1f;
    public bool ignoreTimeScale = true;
    public float tweenFactor;

    void Update()
    {
        float dt = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        tweenFactor = duration > 0f ? Mathf.Clamp01(tweenFactor + dt / duration) : 1f;
        if (tweenFactor > 0.9999f) tweenFactor = 1f;
        Sample(tweenFactor);
        if (tweenFactor >= 1f) enabled = false;
    }

    public void Sample(float factor)
    {
        float t = Mathf.Clamp01(factor);
        if (method == Method.EaseIn) t = t * t;
        else if (method == Method.EaseOut) t = 1f - (1f - t) * (1f - t);
        else if (method == Method.EaseInOut) t = t * t * (3f - 2f * t);
        // No animationCurve is applied here, while NGUI's Sample also passes the eased value
        // through the tweener's curve.
        Apply(t);
    }

    public void ResetToBeginning()
    {
        tweenFactor = 0f;
        Sample(0f);
    }

    public void PlayForward()
    {
        enabled = true;
    }

    public virtual void SetStartToCurrentValue()
    {
    }

    protected abstract void Apply(float t);

    // Adds or reuses the tweener of type T on go and restarts it; the caller sets from/to, then Run.
    protected static T Prepare<T>(GameObject go, float duration) where T : UITweener, new()
    {
        T tween = go.GetComponent<T>();
        if (tween == null) tween = go.AddComponent<T>();
        tween.duration = duration;
        tween.tweenFactor = 0f;
        return tween;
    }

    protected void Run()
    {
        if (duration <= 0f)
        {
            tweenFactor = 1f;
            Sample(1f);
            enabled = false;
        }
        else
        {
            enabled = true;
        }
    }
}

// Fades the object's UIWidget, or its UIPanel.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) return w.alpha;
            UIPanel p = GetComponent<UIPanel>();
            return p != null ? p.alpha : 1f;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) w.alpha = value;
            UIPanel p = GetComponent<UIPanel>();
            if (p != null) p.alpha = value;
        }
    }

    protected override void Apply(float t)
    {
        value = Mathf.Lerp(from, to, t);
    }

    public override void SetStartToCurrentValue()
    {
        from = value;
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = Prepare<TweenAlpha>(go, duration);
        tween.from = tween.value;
        tween.to = alpha;
        tween.Run();
        return tween;
    }
}

// Tints the object's UIWidget.
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    public Color value
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            return w != null ? w.color : Color.white;
        }
        set
        {
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) w.color = value;
        }
    }

    protected override void Apply(float t)
    {
        value = Color.Lerp(from, to, t);
    }

    public override void SetStartToCurrentValue()
    {
        from = value;
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tween = Prepare<TweenColor>(go, duration);
        tween.from = tween.value;
        tween.to = color;
        tween.Run();
        return tween;
    }
}

// Moves the object's local position.
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Apply(float t)
    {
        transform.localPosition = Vector3.Lerp(from, to, t);
    }

    public override void SetStartToCurrentValue()
    {
        from = transform.localPosition;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = Prepare<TweenPosition>(go, duration);
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.Run();
        return tween;
    }
}

// Scales the object's local scale.
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Apply(float t)
    {
        transform.localScale = Vector3.Lerp(from, to, t);
    }

    public override void SetStartToCurrentValue()
    {
        from = transform.localScale;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = Prepare<TweenScale>(go, duration);
        tween.from = go.transform.localScale;
        tween.to = scale;
        tween.Run();
        return tween;
    }
}
