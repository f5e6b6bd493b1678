// Stand-in for UnityEngine.Mathf (the engine): float maths helpers, computed with System.Math.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int value) => Math.Abs(value);
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Round(float f) => (float)Math.Round(f);
        public static float Floor(float f) => (float)Math.Floor(f);
        public static float Ceil(float f) => (float)Math.Ceiling(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);

        public static float Clamp(float value, float min, float max)
        {
            if (value < min) return min;
            return value > max ? max : value;
        }

        public static float Clamp01(float value) => Clamp(value, 0f, 1f);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;

        // Equal within a small fraction of the larger magnitude (or of the smallest float).
        public static bool Approximately(float a, float b) =>
            Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);

        // Eases from one value to the other, slow at both ends.
        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp01(t);
            t = -2f * t * t * t + 3f * t * t;
            return to * t + from * (1f - t);
        }
            public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;

        /// <summary>
        /// Smooth 2D gradient noise in 0..1 (a classic Perlin noise over a fixed permutation).
        /// </summary>
        public static float PerlinNoise(float x, float y)
        {
            // Values differ from Unity's for the same inputs, as the permutation here comes from a
            // seeded shuffle; Unity's result can also stray slightly outside 0..1, while this one
            // is clamped.
            int xi = (int)Math.Floor(x) & 255, yi = (int)Math.Floor(y) & 255;
            float xf = x - (float)Math.Floor(x), yf = y - (float)Math.Floor(y);
            float u = Fade(xf), v = Fade(yf);
            int aa = Perm(Perm(xi) + yi), ab = Perm(Perm(xi) + yi + 1);
            int ba = Perm(Perm(xi + 1) + yi), bb = Perm(Perm(xi + 1) + yi + 1);
            float x1 = Lerp(Grad(aa, xf, yf), Grad(ba, xf - 1, yf), u);
            float x2 = Lerp(Grad(ab, xf, yf - 1), Grad(bb, xf - 1, yf - 1), u);
            float n = x1 + (x2 - x1) * v;
            return Clamp01((n + 1f) * 0.5f);
        }

        private static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);

        private static float Grad(int hash, float x, float y)
        {
            switch (hash & 3)
            {
                case 0: return x + y;
                case 1: return -x + y;
                case 2: return x - y;
                default: return -x - y;
            }
        }

        // Permutation of 0..255 from a fixed linear congruential shuffle.
        private static readonly int[] PerlinPermutation = BuildPermutation();

        private static int Perm(int i) => PerlinPermutation[i & 255];

        private static int[] BuildPermutation()
        {
            var p = new int[256];
            for (var i = 0; i < 256; i++) p[i] = i;
            uint seed = 12345;
            for (var i = 255; i > 0; i--)
            {
                seed = seed * 1664525u + 1013904223u;
                var j = (int)(seed % (uint)(i + 1));
                (p[i], p[j]) = (p[j], p[i]);
            }
            return p;
        }

        public static int Min(int a, int b) => a < b ? a : b;

        public static int FloorToInt(float f) => (int)Math.Floor(f);

        public static float Atan(float f) => (float)Math.Atan(f);

        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);

        public static float Log(float f, float p) => (float)Math.Log(f, p);

        // Moves current towards target by at most maxDelta, never past it.
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (Math.Abs(target - current) <= maxDelta)
                return target;
            return current + Math.Sign(target - current) * maxDelta;
        }

        public const float Infinity = float.PositiveInfinity;

        public static int Max(params int[] values)
        {
            if (values.Length == 0)
                return 0;
            var max = values[0];
            for (var i = 1; i < values.Length; i++)
                if (values[i] > max)
                    max = values[i];
            return max;
        }

        public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);

        public static float PingPong(float t, float length)
        {
            t = Repeat(t, length * 2f);
            return length - Abs(t - length);
        }

        public static float Pow(float f, float p) => (float)Math.Pow(f, p);

        public static float Log(float f) => (float)Math.Log(f);

        public static int Min(params int[] values)
        {
            if (values.Length == 0)
                return 0;
            var min = values[0];
            for (var i = 1; i < values.Length; i++)
                if (values[i] < min)
                    min = values[i];
            return min;
        }

        public static float Min(params float[] values)
        {
            if (values.Length == 0)
                return 0f;
            var min = values[0];
            for (var i = 1; i < values.Length; i++)
                if (values[i] < min)
                    min = values[i];
            return min;
        }

        public static float Max(params float[] values)
        {
            if (values.Length == 0)
                return 0f;
            var max = values[0];
            for (var i = 1; i < values.Length; i++)
                if (values[i] > max)
                    max = values[i];
            return max;
        }
        public static float Tan(float f) => (float)Math.Tan(f);

        // 1 for zero and positive values, -1 for negative ones, as the engine gives.
        public static float Sign(float f) => f >= 0f ? 1f : -1f;


        public static float Exp(float power) => (float)Math.Exp(power);
    }
}
