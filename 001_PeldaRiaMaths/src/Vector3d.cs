using System;

namespace PeldaRia.Maths
{
    /// <summary>
    /// Double-precision 3D vector, the double counterpart of Unity's Vector3 for VTMath.
    /// </summary>
    public struct Vector3d
    {
        public double x;
        public double y;
        public double z;

        public Vector3d(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3d operator -(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static double Dot(Vector3d lhs, Vector3d rhs)
        {
            return (lhs.x * rhs.x) + (lhs.y * rhs.y) + (lhs.z * rhs.z);
        }

        public static double SqrMagnitude(Vector3d vector)
        {
            return Dot(vector, vector);
        }

        public static double Magnitude(Vector3d vector)
        {
            return Math.Sqrt(SqrMagnitude(vector));
        }

        /// <summary>
        /// t is clamped to 0..1, so the result stays between a and b.
        /// </summary>
        public static Vector3d LerpClamped(Vector3d a, Vector3d b, double t)
        {
            t = VTMath.Clamp01(t);
            return new Vector3d(a.x + ((b.x - a.x) * t), a.y + ((b.y - a.y) * t), a.z + ((b.z - a.z) * t));
        }
    }
}
