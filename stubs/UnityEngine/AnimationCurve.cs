// Stand-in for UnityEngine.AnimationCurve (the engine): keys joined by cubic Hermite segments with
// the keys' flat tangents (the engine's curve for keys built from time and value); outside the
// keys the end values are held, as with WrapMode.Clamp.
using System;

namespace UnityEngine
{
    public class AnimationCurve
    {
        private readonly Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = (Keyframe[])(keys ?? Array.Empty<Keyframe>()).Clone();
            Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
        }

        public WrapMode preWrapMode { get; set; } = WrapMode.Clamp;
        public WrapMode postWrapMode { get; set; } = WrapMode.Clamp;

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0f;
            if (time <= keys[0].time)
                return keys[0].value;
            if (time >= keys[keys.Length - 1].time)
                return keys[keys.Length - 1].value;

            var i = 1;
            while (keys[i].time < time)
                i++;
            var k0 = keys[i - 1];
            var k1 = keys[i];
            var dt = k1.time - k0.time;
            if (dt <= 0f)
                return k1.value;
            var t = (time - k0.time) / dt;
            // Hermite basis with both tangents zero: only the value terms remain.
            var h01 = t * t * (3f - 2f * t);
            return (1f - h01) * k0.value + h01 * k1.value;
        }
    }
}
