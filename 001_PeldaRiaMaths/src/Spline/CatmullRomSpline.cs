/*
 * Evaluates a uniform Catmull-Rom segment that runs from p1 at t = 0 to p2 at t = 1, with p0 and
 * p3 shaping the ends. GetTangent is the derivative of GetPosition's cubic.
 */
using UnityEngine;

namespace PeldaRia.Maths.Spline
{
    public static class CatmullRomSpline
    {
        public static Vector3 GetPosition(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            Vector3 a = 2f * p1;
            Vector3 b = p2 - p0;
            Vector3 c = 2f * p0 - 5f * p1 + 4f * p2 - p3;
            Vector3 d = -p0 + 3f * p1 - 3f * p2 + p3;

            // At t = 0 this is 0.5·2p1 = p1; at t = 1 the four terms sum to 2p2, giving p2.
            return 0.5f * (a + (b * t) + (t * t * c) + (t * t * t * d));
        }

        public static Vector3 GetTangent(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            Vector3 a = p2 - p0;
            Vector3 b = 2f * p0 - 5f * p1 + 4f * p2 - p3;
            Vector3 c = -p0 + 3f * p1 - 3f * p2 + p3;

            return 0.5f * (a + (2f * t * b) + (3f * t * t * c));
        }

        public static Vector3 GetTangentNormalized(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            return GetTangent(t, p0, p1, p2, p3).normalized;
        }

        public static (Vector3 p0, Vector3 p3) NormalizeControlPoints(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            // Moves each outer point along its original direction so that it sits exactly |p1p2|
            // from its neighbour. A zero-length direction leaves p0 on p1, or p3 on p2.
            float distance = Vector3.Distance(p1, p2);

            // --向量归一化
            var drct1 = (p0 - p1).normalized;
            p0 = p1 + (drct1 * distance);

            var drct2 = (p3 - p2).normalized;
            p3 = p2 + (drct2 * distance);

            return (p0, p3);
        }
    }
}
