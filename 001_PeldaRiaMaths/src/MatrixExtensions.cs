/*
 * Extension methods that read rotation, translation and scale back out of a TRS matrix straight
 * from its columns.
 */
using UnityEngine;

namespace PeldaRia.Maths
{
    public static class MatrixExtensions
    {
        /// <summary> 获取矩阵的rotation Quaternion对象 </summary>
        public static Quaternion ExtractRotation(this Matrix4x4 matrix)
        {
            Vector3 forward;
            forward.x = matrix.m02;
            forward.y = matrix.m12;
            forward.z = matrix.m22;

            Vector3 upwards;
            upwards.x = matrix.m01;
            upwards.y = matrix.m11;
            upwards.z = matrix.m21;

            // The third and second columns are the transformed forward and up axes. LookRotation
            // uses only their directions, so scale in the matrix does not change the rotation.
            return Quaternion.LookRotation(forward, upwards);
        }

        /// <summary> 获取矩阵的position这个Vector3对象 </summary>
        public static Vector3 ExtractPosition(this Matrix4x4 matrix)
        {
            Vector3 position;
            position.x = matrix.m03;
            position.y = matrix.m13;
            position.z = matrix.m23;

            return position;
        }

        /// <summary> 获取矩阵的scale这个Vector3对象 </summary>
        public static Vector3 ExtractScale(this Matrix4x4 matrix)
        {
            Vector3 scale;
            // Each scale component is the length of one basis column. The bottom-row entry is zero
            // in an affine matrix, so it adds nothing.
            scale.x = new Vector4(matrix.m00, matrix.m10, matrix.m20, matrix.m30).magnitude;
            scale.y = new Vector4(matrix.m01, matrix.m11, matrix.m21, matrix.m31).magnitude;
            scale.z = new Vector4(matrix.m02, matrix.m12, matrix.m22, matrix.m32).magnitude;

            return scale;
        }
    }
}
