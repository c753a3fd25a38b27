// Stand-in for the iTween animation library (ScaleTo, MoveTo, shakes, Stop, Hash). Plain replacement; not iTween's code.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// One animation, a component on its target, run in its own Update and removed when done.
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuint, easeOutQuint, easeOutBack, easeOutBounce }

    private enum Kind { Scale, Move, ShakeScale, ShakePosition }

    private Kind mKind;
    private Vector3 mStart;
    private Vector3 mTarget;
    private float mTime = 1f;
    private float mDelay;
    private float mElapsed;
    private bool mIgnoreTimeScale;
    private bool mIsLocal;
    private bool mStarted;
    private bool mStopped;
    /// <summary>
    /// The ease defaults to linear here, unlike iTween, whose default ease is easeOutExpo, so a
    /// call that passes no "easetype" moves evenly in this stub.
    /// </summary>
    private EaseType mEase = EaseType.linear;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // An odd count of arguments drops the last key without a message here, unlike iTween's
        // Hash, which logs an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Scale, args, "scale");
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, args, "position");
    }

    public static void ShakeScale(GameObject target, Hashtable args)
    {
        Launch(target, Kind.ShakeScale, args, "amount");
    }

    public static void ShakeScale(GameObject target, Vector3 amount, float time)
    {
        ShakeScale(target, Hash("amount", amount, "time", time));
    }

    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Launch(target, Kind.ShakePosition, args, "amount");
    }

    // Stops the target's animations where they are and removes them.
    public static void Stop(GameObject target)
    {
        foreach (Component c in new List<Component>(target.Components))
        {
            iTween tween = c as iTween;
            if (tween != null) tween.Finish();
        }
    }

    private static void Launch(GameObject target, Kind kind, Hashtable args, string valueKey)
    {
        // A new animation of the same kind replaces the old one.
        foreach (Component c in new List<Component>(target.Components))
        {
            iTween old = c as iTween;
            if (old != null && !old.mStopped && old.mKind == kind)
            {
                // A shake cut short puts its target back where it began.
                if (old.mStarted && kind == Kind.ShakeScale) old.transform.localScale = old.mStart;
                if (old.mStarted && kind == Kind.ShakePosition) old.SetPosition(old.mStart);
                old.Finish();
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.mKind = kind;
        tween.mTarget = args[valueKey] is Vector3 ? (Vector3)args[valueKey] : Vector3.zero;
        if (args["time"] != null) tween.mTime = Convert.ToSingle(args["time"]);
        if (args["delay"] != null) tween.mDelay = Convert.ToSingle(args["delay"]);
        if (args["easetype"] is EaseType) tween.mEase = (EaseType)args["easetype"];
        tween.mIgnoreTimeScale = args["ignoretimescale"] is bool && (bool)args["ignoretimescale"];
        tween.mIsLocal = args["islocal"] is bool && (bool)args["islocal"];
    }

    void Update()
    {
        if (mStopped) return;
        float dt = mIgnoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mDelay -= dt;
            if (mDelay > 0f) return;
            mStarted = true;
            mStart = mKind == Kind.Scale || mKind == Kind.ShakeScale ? transform.localScale : GetPosition();
            dt = -mDelay;
        }
        mElapsed += dt;
        float t = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
        if (t > 0.9999f) t = 1f;
        Vector3 v;
        if (mKind == Kind.Scale || mKind == Kind.Move)
        {
            v = mStart + (mTarget - mStart) * Ease(mEase, t);
        }
        else
        {
            // Shakes: random offsets within amount, shrinking to nothing; the end is the start.
            float left = 1f - t;
            v = mStart + new Vector3(Shake(mTarget.x), Shake(mTarget.y), Shake(mTarget.z)) * left;
        }
        if (mKind == Kind.Scale || mKind == Kind.ShakeScale) transform.localScale = v;
        else SetPosition(v);
        if (t >= 1f) Finish();
    }

    private Vector3 GetPosition()
    {
        return mIsLocal || mKind == Kind.ShakePosition ? transform.localPosition : transform.position;
    }

    private void SetPosition(Vector3 p)
    {
        if (mIsLocal || mKind == Kind.ShakePosition) transform.localPosition = p;
        else transform.position = p;
    }

    private void Finish()
    {
        mStopped = true;
        enabled = false;
        Destroy(this);
    }

    private static float Shake(float amount)
    {
        return UnityEngine.Random.Range(-amount, amount);
    }

    private static float Ease(EaseType ease, float t)
    {
        switch (ease)
        {
            case EaseType.easeInQuint:
                return t * t * t * t * t;
            case EaseType.easeOutQuint:
                float u = 1f - t;
                return 1f - u * u * u * u * u;
            case EaseType.easeOutBack:
                float s = 1.70158f;
                float w = t - 1f;
                return 1f + w * w * ((s + 1f) * w + s);
            case EaseType.easeOutBounce:
                return Bounce(t);
            default:
                return t;
        }
    }

    // A ball dropped onto 1, bouncing lower each time.
    private static float Bounce(float t)
    {
        const float k = 7.5625f;
        if (t < 1f / 2.75f) return k * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return k * t * t + 0.984375f;
    }
}
