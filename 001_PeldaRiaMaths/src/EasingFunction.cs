/*
 * Easing curves as interchangeable functions: GetEasingFunction turns an Ease value into a
 * delegate, and each curve computes a progress factor from value and then moves that fraction of
 * the way from start to end. None of the curves clamps value, so a value outside 0..1 yields a
 * point beyond start or end.
 */
using System;

namespace PeldaRia.Maths
{
    /// <summary>
    /// Easing curves: each maps value 0..1 to a point between start and end, starting at start and
    /// ending at end.
    /// </summary>
    public static class EasingFunction
    {
        /// <summary>
        /// Names the curves GetEasingFunction can hand out; Linear is also what any unlisted value
        /// maps to.
        /// </summary>
        public enum Ease
        {
            Linear,
            EaseInQuad,
            EaseOutQuad,
            EaseInOutQuad,
            EaseInCubic,
            EaseOutCubic,
            EaseInOutCubic,
            EaseInSine,
            EaseOutSine,
            EaseInOutSine
        }

        /// <summary>
        /// Shared signature of all curves, so a caller can store one and swap the curve without
        /// changing its call.
        /// </summary>
        public delegate float Function(float start, float end, float value);

        /// <summary>
        /// Any value without its own case, Linear included and any integer cast to Ease, falls to
        /// the default and gets Linear.
        /// </summary>
        public static Function GetEasingFunction(Ease easingFunction)
        {
            switch (easingFunction)
            {
                case Ease.EaseInQuad: return EaseInQuad;
                case Ease.EaseOutQuad: return EaseOutQuad;
                case Ease.EaseInOutQuad: return EaseInOutQuad;
                case Ease.EaseInCubic: return EaseInCubic;
                case Ease.EaseOutCubic: return EaseOutCubic;
                case Ease.EaseInOutCubic: return EaseInOutCubic;
                case Ease.EaseInSine: return EaseInSine;
                case Ease.EaseOutSine: return EaseOutSine;
                case Ease.EaseInOutSine: return EaseInOutSine;
                default: return Linear;
            }
        }

        private static float Linear(float start, float end, float value)
        {
            return start + ((end - start) * value);
        }

        private static float EaseInQuad(float start, float end, float value)
        {
            return start + ((end - start) * value * value);
        }

        private static float EaseOutQuad(float start, float end, float value)
        {
            // value * (2 - value) equals 1 - (1 - value)², the quad-in curve mirrored; at value
            // 0.5 it is 0.75, so three quarters of the way already.
            return start + ((end - start) * value * (2f - value));
        }

        /// <summary>
        /// Worked case: value 0.25 gives t = 2 * 0.0625 = 0.125; value 0.75 gives t = 1 - 2 *
        /// 0.0625 = 0.875.
        /// </summary>
        private static float EaseInOutQuad(float start, float end, float value)
        {
            // The first half eases in and the second half eases out, meeting halfway at 0.5.
            var t = value < 0.5f ? 2f * value * value : 1f - (2f * (1f - value) * (1f - value));
            return start + ((end - start) * t);
        }

        private static float EaseInCubic(float start, float end, float value)
        {
            return start + ((end - start) * value * value * value);
        }

        private static float EaseOutCubic(float start, float end, float value)
        {
            var inverse = 1f - value;
            // Mirrors EaseInCubic through 1 - value; at value 0.5 the inverse is 0.5, cubed 0.125,
            // so t = 0.875.
            return start + ((end - start) * (1f - (inverse * inverse * inverse)));
        }

        private static float EaseInOutCubic(float start, float end, float value)
        {
            var inverse = 1f - value;
            // The factor 4 makes both halves reach 0.5 at value 0.5; at value 0.75 the inverse
            // 0.25 cubes to 0.015625, so t = 1 - 0.0625 = 0.9375.
            var t = value < 0.5f ? 4f * value * value * value : 1f - (4f * inverse * inverse * inverse);
            return start + ((end - start) * t);
        }

        private static float EaseInSine(float start, float end, float value)
        {
            // A quarter cosine wave: value 0 gives cos 0 = 1 and factor 0, value 1 gives cos(π/2)
            // = 0 and factor 1.
            return start + ((end - start) * (1f - (float)Math.Cos(value * Math.PI / 2)));
        }

        private static float EaseOutSine(float start, float end, float value)
        {
            return start + ((end - start) * (float)Math.Sin(value * Math.PI / 2));
        }

        private static float EaseInOutSine(float start, float end, float value)
        {
            // Half a cosine wave scaled by 0.5: value 0.5 gives cos(π/2) = 0, so the factor is
            // 0.5, the midpoint.
            return start + ((end - start) * 0.5f * (1f - (float)Math.Cos(value * Math.PI)));
        }
    }
}
