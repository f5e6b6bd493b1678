using System.Collections.Generic;
using UnityEngine;

namespace PeldaRia.Maths.Spline
{
    public class SplineArcLength
    {
        /// <summary>
        /// Cumulative chord length at evenly spaced t values, rising from (0, 0) to (1, Length).
        /// </summary>
        private List<(float t, float length)> samples;

        private SplineArcLength()
        {
        }

        /// <summary>
        /// Arc length points sampled. Not always every curve type supports this natively, so this method samples a curve for arc length values.
        /// </summary>
        /// <param name="sampleCount">Number of samples taken along the Catmull-Rom segment.</param>
        public static SplineArcLength CreateCatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, int sampleCount = 10)
        {
            // Holds sampleCount + 1 entries, because the start at t = 0 is included; sampleCount
            // must be positive or t divides by zero.
            var samples = new List<(float t, float length)>(sampleCount + 1);
            samples.Add((0, 0));

            float length = 0;
            // A Catmull-Rom segment starts at p1 when t is 0, so the chord sum starts there.
            var p_1 = p1;
            for (int i = 1; i <= sampleCount; ++i)
            {
                float t = (float)i / sampleCount;
                var p = CatmullRomSpline.GetPosition(t, p0, p1, p2, p3);
                // Summed chord lengths slightly underestimate the true arc length; more samples
                // bring the sum closer.
                length += Vector3.Distance(p_1, p);
                samples.Add((t, length));
                p_1 = p;
            }

            return new SplineArcLength()
            {
                samples = samples
            };
        }

        public float Length => samples[samples.Count - 1].length;

        /// <summary>
        /// Returns distance travelled along the spline. The result of this method is undefined for t values out of the 0 - 1 range.
        /// </summary>
        /// <param name="t">Curve parameter; the distance travelled from 0 to this value is returned.</param>
        public float GetLength(float t)
        {
            int index = GetIndexForT(t);
            if (index == 0)
                return samples[0].length;
            if (index == samples.Count)
                return samples[samples.Count - 1].length;

            // Linear interpolation between neighbouring samples. Example: with 10 samples, t=0.15
            // lies halfway between the samples at 0.1 and 0.2.
            return VTMath.Lerp(samples[index - 1].t, samples[index - 1].length, samples[index].t, samples[index].length, t);
        }

        /// <summary>
        /// Get T value for a given distance travelled. The result of this method is undefined for s values larger than <see cref="Length"/>.
        /// </summary>
        /// <param name="s">The distance travelled.</param>
        /// <returns>The T value.</returns>
        public float GetT(float s)
        {
            int index = GetIndexForS(s);
            if (index == 0)
                return samples[0].t;
            if (index == samples.Count)
                return samples[samples.Count - 1].t;

            // The inverse lookup swaps the roles of length and t; this relies on length never
            // decreasing, which holds because distances are never negative.
            return VTMath.Lerp(samples[index - 1].length, samples[index - 1].t, samples[index].length, samples[index].t, s);
        }

        /// <summary>
        /// Linear scan, which is fine for the small sample counts used here.
        /// </summary>
        private int GetIndexForT(float t)
        {
            for (int i = 0; i < samples.Count; ++i)
            {
                if (samples[i].t >= t)
                    return i;
            }
            return samples.Count;
        }

        private int GetIndexForS(float s)
        {
            for (int i = 0; i < samples.Count; ++i)
            {
                if (samples[i].length >= s)
                    return i;
            }
            return samples.Count;
        }
    }
}
