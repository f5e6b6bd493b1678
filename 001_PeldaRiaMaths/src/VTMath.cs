/*
 * Static float and double helpers for clamping, inclusive range tests, linear and smoothstep
 * interpolation with their inverses and derivatives, rounding to a step or to an integer,
 * power-of-two checks and point-to-segment projection. The five-argument interpolators normalize x
 * with InverseLerp and then call the three-argument form. Segment distance calls projection, which
 * calls ProjectPointToLineParameter. No state is kept.
 */
using System;

using UnityEngine;

namespace PeldaRia.Maths
{
    public static class VTMath
    {
        /// <summary>
        /// π/180 in double precision; Rad2Deg below is its reciprocal, 180/π.
        /// </summary>
        public const Double Deg2Rad = 0.017453292519943295;

        public const Double Rad2Deg = 57.295779513082321;

        // Clamp------------
        public static int Clamp(this int value, int min, int max)
        {
            // The min test runs first, so when min > max, values below min return min and all
            // others return max: Clamp(5, 10, 0) gives 10.
            if (value < min)
            {
                return min;
            }

            return value > max ? max : value;
        }

        public static Double Clamp(this Double value, Double min, Double max)
        {
            if (value < min)
            {
                return min;
            }

            return value > max ? max : value;
        }

        public static float Clamp(this float value, float min, float max)
        {
            if (value < min)
            {
                return min;
            }

            return value > max ? max : value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0.0f, 1.0f);
        }

        public static Double Clamp01(Double value)
        {
            return Clamp(value, 0.0, 1.0);
        }

        // C值在min和max之间,包括min和max。
        public static bool InBounds(this Double value, Double min, Double max)
        {
            // Both ends are inclusive, and a NaN value gives false.
            return (min <= value) && (value <= max);
        }

        // 整数值在最小和最大之间
        public static bool InBounds(this int value, int min, int max)
        {
            return (min <= value) && (value <= max);
        }

        public static bool InBounds(this byte value, byte min, byte max)
        {
            return (min <= value) && (value <= max);
        }

        // Linear Interpolation----

        // 线性插值。
        public static Double Lerp(Double x1, Double y1, Double x2, Double y2, Double x)
        {
            // 这如何处理x1==x2？
            // 在这种情况下，y1要么y2是正确的，要么x是undefined - 数学上是这样的
            // 所以这不是一个重要的特殊情况。

            Double t = x1 != x2 ? InverseLerp(x1, x2, x) : 0.5;

            // Maps x from x1..x2 onto y1..y2 without clamping: Lerp(0, 10, 2, 20, 1) gives t = 0.5
            // and a result of 15. When x1 equals x2, t is fixed at 0.5, which gives the average of
            // y1 and y2.
            return Lerp(y1, y2, t);
        }
        
        public static float Lerp(float x1, float y1, float x2, float y2, float x)
        {
            float t = x1 != x2 ? InverseLerp(x1, x2, x) : 0.5f;

            return Lerp(y1, y2, t);
        }
        
        public static Double Lerp(Double a, Double b, Double t)
        {
            // The form (1 − t)·a + t·b returns b exactly at t = 1 for finite a. t is not clamped,
            // so values outside 0..1 extrapolate.
            return ((1f - t) * a) + (t * b);
        }
        
        public static float Lerp(float a, float b, float t)
        {
            return ((1f - t) * a) + (t * b);
        }

        public static Double InverseLerp(Double a, Double b, Double value)
        {
            // Returns 0 for an empty range instead of dividing by zero. Otherwise it is unclamped,
            // so a value beyond b gives more than 1.
            return a != b ? (value - a) / (b - a) : 0.0;
        }
        
        public static float InverseLerp(float a, float b, float value)
        {
            return a != b ? (value - a) / (b - a) : 0.0f;
        }

        // 平滑插值。
        public static Double SmoothStep(Double x)
        {
            // The cubic 3x² − 2x³ is 0 at 0, 0.5 at 0.5 and 1 at 1, with zero slope at both ends;
            // x is not clamped.
            return x * x * (3f - 2f * x);
        }
        
        public static float SmoothStep(float x)
        {
            return x * x * (3f - (2f * x));
        }

        public static Double SmoothStep(Double a, Double b, Double t)
        {
            return Lerp(a, b, SmoothStep(t));
        }
        
        public static float SmoothStep(float a, float b, float t)
        {
            return Lerp(a, b, SmoothStep(t));
        }

        // 平滑插值。
        public static Double SmoothStep(Double x1, Double y1, Double x2, Double y2, Double x)
        {
            // Same range mapping as the five-argument Lerp, but the normalized t is eased before
            // blending y1 and y2.
            Double t = x1 != x2 ? InverseLerp(x1, x2, x) : 0.5;

            return SmoothStep(y1, y2, t);
        }
        
        public static float SmoothStep(float x1, float y1, float x2, float y2, float x)
        {
            float t = x1 != x2 ? InverseLerp(x1, x2, x) : 0.5f;

            return SmoothStep(y1, y2, t);
        }

        public static Double InverseSmoothStep(Double a, Double b, Double value)
        {
            // Normalizing value into a..b gives SmoothStep(t), so undoing the easing recovers the
            // t that SmoothStep(a, b, t) would need, for values between a and b.
            return InverseSmoothStep(InverseLerp(a, b, value));
        }

        public static Double InverseSmoothStep(Double x)
        {
            // Closed-form inverse of 3x² − 2x³ on [0, 1]: x = 0 gives asin(1) = π/2, then sin(π/6)
            // = 0.5, so the result is 0. Inputs outside [0, 1] push the asin argument past ±1 and
            // give NaN.
            x = 1f - (2f * x);

            return 0.5 - Math.Sin(Math.Asin(x) / 3f);
        }

        public static Double SmoothStepDerivative(Double x)
        {
            // Slope of 3x² − 2x³, peaking at 1.5 when x = 0.5.
            return 6f * x * (1f - x);
        }

        public static Double SmoothStepDerivative(Double a, Double b, Double t)
        {
            // Chain rule on Lerp(a, b, SmoothStep(t)): the easing slope scaled by b − a.
            return 6f * t * (b - a) * (1f - t);
        }

        public static double Round(double value, double step)
        {
            // Snaps to the nearest multiple of a nonzero step. Math.Round sends halves to the even
            // neighbour, so Round(12.5, 5) gives 5 × 2 = 10.
            return step * Math.Round(value / step);
        }
        
        public static float Round(float value, float step)
        {
            return step * Mathf.Round(value / step);
        }
        
        public static double Floor(double value, double step)
        {
            // Rounds toward negative infinity in step units: Floor(-1, 5) gives -5.
            return step * Math.Floor(value / step);
        }
        
        public static float Floor(float value, float step)
        {
            return step * Mathf.Floor(value / step);
        }

        public static double Ceil(double value, double step)
        {
            return step * Math.Ceiling(value / step);
        }
        
        public static float Ceil(float value, float step)
        {
            return step * Mathf.Ceil(value / step);
        }

        [Obsolete("This method is obsolete. Use RoundToInt instead.")]
        public static int RountToInt(this double value)
        {
            return (int)Math.Round(value);
        }

        [Obsolete("This method is obsolete. Use RoundToInt instead.")]
        public static long RountToLong(double value)
        {
            return (long)Math.Round(value);
        }

        public static int RoundToInt(double value)
        {
            // Halves go to the even integer, so 2.5 gives 2 and 3.5 gives 4.
            return (int)Math.Round(value);
        }

        public static long RoundToLong(double value)
        {
            return (long)Math.Round(value);
        }

        public static int FloorToInt(double value)
        {
            // Flooring before the cast matters for negatives: -0.5 gives -1, where a plain cast
            // gives 0.
            return (int)Math.Floor(value);
        }

        public static long FloorToLong(double value)
        {
            return (long)Math.Floor(value);
        }

        public static int CeilToInt(double value)
        {
            return (int)Math.Ceiling(value);
        }

        public static bool IsPowerOf2(int value)
        {
            
            // Zero and negatives are rejected first. This also excludes int.MinValue, whose only
            // set bit is the sign bit.
            if (value <= 0)
            {
                return false;
            }
            
            // Subtracting 1 clears the lowest set bit and sets the bits below it, so the AND is
            // zero only when exactly one bit is set: 8 & 7 = 0, 6 & 5 = 4.
            return (value & (value - 1)) == 0;
        }

        public static int Log2Int(int v)
        {
            int result = 0;
            
            // Counts halvings until the value reaches 0, giving floor(log2 v): 10 goes 5, 2, 1, 0
            // and counts 3. Values of 1 or less return 0, including negatives, which stay negative
            // under the arithmetic shift.
            while ((v >>= 1) > 0)
            {
                result++;
            }
            
            return result;
        }
        
        // 找到大于等于v的最小2次方数
        public static int NextPowerOf2(int v)
        {
            var result = 1;
            
            // Doubles from 1 until reaching v: for 5 the sequence is 1, 2, 4, 8, so it returns 8.
            // Any v ≤ 1 returns 1 at once.
            while (result < v)
            {
                result <<= 1;
            }
            
            return result;
        }

        /// <summary>
        /// 计算点到线段的距离。
        /// </summary>
        /// <param name="point">点</param>
        /// <param name="lineStart">线段起点</param>
        /// <param name="lineEnd">线段终点</param>
        /// <returns></returns>
        public static double DistancePointToLineSegment(Vector3d point, Vector3d lineStart, Vector3d lineEnd)
        {
            return Vector3d.Magnitude(ProjectPointToLineSegment(point, lineStart, lineEnd) - point);
        }

        /// <summary>
        /// 计算点到线段的距离。
        /// </summary>
        /// <param name="point">点</param>
        /// <param name="lineStart">线段起点</param>
        /// <param name="lineEnd">线段终点</param>
        /// <returns></returns>
        
        public static float DistancePointToLineSegment(Vector3 point, Vector3 lineStart, Vector3 lineEnd)
        {
            return Vector3.Magnitude(ProjectPointToLineSegment(point, lineStart, lineEnd) - point);
        }
        
        /// <summary>
        /// 返回线段lineStart-lineEnd上距离点最近的点。
        /// </summary>
        /// <param name="point">点</param>
        /// <param name="lineStart">线段起点</param>
        /// <param name="lineEnd">线段终点</param>
        /// <returns></returns>
        public static Vector3d ProjectPointToLineSegment(Vector3d point, Vector3d lineStart, Vector3d lineEnd)
        {
            var x = ProjectPointToLineParameter(point, lineStart, lineEnd);
            return Vector3d.LerpClamped(lineStart, lineEnd, x);
        }
        
        /// <summary>
        /// 返回线段lineStart-lineEnd上距离点最近的点。
        /// </summary>
        /// <param name="point">点</param>
        /// <param name="lineStart">线段起点</param>
        /// <param name="lineEnd">线段终点</param>
        /// <returns></returns>
        public static Vector3 ProjectPointToLineSegment(Vector3 point, Vector3 lineStart, Vector3 lineEnd)
        {
            float x = ProjectPointToLineParameter(point, lineStart, lineEnd);
            // Vector3.Lerp clamps x to [0, 1], so a point past either end projects onto that
            // endpoint, and the distance above is measured to the segment, not the infinite line.
            return Vector3.Lerp(lineStart, lineEnd, x);
        }

        /// <summary>
        /// 计算点到线段投影的系数。返回值用于计算投影点并用于判断，如果小于0，则投影点不在线段上，并且投影点离线段起点比较近，如果大于1，则投影点也不在线段上，并且投影点离线段终点比较近。如果返回结果在0和1之间，投影点则在线段上。
        /// </summary>
        /// <param name="point">点</param>
        /// <param name="lineStart">线段起点</param>
        /// <param name="lineEnd">线段终点</param>
        /// <returns></returns>
        public static double ProjectPointToLineParameter(Vector3d point, Vector3d lineStart, Vector3d lineEnd)
        {
            var diff = point - lineStart;
            var drct = lineEnd - lineStart;

            // The dot product with the direction, over the direction's squared length, gives the
            // fraction along the segment. Start (0,0,0), end (2,0,0) and point (1,5,0) give 2/4 =
            // 0.5. Start and end must differ, or the division is by zero.
            return Vector3d.Dot(drct, diff) / Vector3d.SqrMagnitude(drct);
        }
        
        // ReSharper disable once InconsistentNaming
        
        /// <summary>
        /// 计算点到线段投影的系数。返回值用于计算投影点并用于判断，如果小于0，则投影点不在线段上，并且投影点离线段起点比较近，如果大于1，则投影点也不在线段上，并且投影点离线段终点比较近。如果返回结果在0和1之间，投影点则在线段上。
        /// </summary>
        /// <param name="point">点</param>
        /// <param name="lineStart">线段起点</param>
        /// <param name="lineEnd">线段终点</param>
        /// <returns></returns>
        public static float ProjectPointToLineParameter(Vector3 point, Vector3 lineStart, Vector3 lineEnd)
        {
            Vector3 diff = point - lineStart;
            Vector3 drct = lineEnd - lineStart;

            return Vector3.Dot(drct, diff) / Vector3.SqrMagnitude(drct);
        }
    }
}
