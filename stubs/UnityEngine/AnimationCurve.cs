// Stand-in for Unity's engine (UnityEngine): keyframed curves (AnimationCurve, Keyframe, WrapMode). Plain replacement; not Unity's code.
using System;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    // A key with flat (zero) tangents.
    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        // What happens past the last key: Loop repeats, PingPong runs back and forth, others hold the last value.
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = (Keyframe[])(keys ?? new Keyframe[0]).Clone();
            Array.Sort(this.keys, (p, q) => p.time.CompareTo(q.time));
        }

        // Before the first key the first value holds; between keys the value eases as 3s^2 - 2s^3.
        public float Evaluate(float time)
        {
            int n = keys.Length;
            if (n == 0) return 0f;
            float t0 = keys[0].time, t1 = keys[n - 1].time, len = t1 - t0;
            if (time > t1 && len > 0f)
            {
                if (postWrapMode == WrapMode.Loop) time = t0 + Mathf.Repeat(time - t0, len);
                else if (postWrapMode == WrapMode.PingPong) time = t0 + Mathf.PingPong(time - t0, len);
            }
            if (time <= t0) return keys[0].value;
            if (time >= t1) return keys[n - 1].value;
            int i = 0;
            while (keys[i + 1].time < time) i++;
            Keyframe a = keys[i], b = keys[i + 1];
            float s = (time - a.time) / (b.time - a.time);
            return a.value + (b.value - a.value) * s * s * (3f - 2f * s);
        }
    }
}
