/*
 * Finds the center of the circle through three 3D points. It returns false when the points are
 * (nearly) collinear or the result is not finite. It builds the plane normal, takes in-plane
 * directions perpendicular to P0P1 and P0P2, and uses the law of sines to find how far the center
 * lies from the midpoint of P0P2.
 */
using System;

using UnityEngine;

namespace PeldaRia.Maths
{
    public static class Geometry
    {
        /// <summary>
        ///     给出3个点的坐标位置，求外接圆心（如果共线返回FALSE）
        /// </summary>
        /// <param name="aP0">点0</param>
        /// <param name="aP1">点1</param>
        /// <param name="aP2">点2</param>
        /// <param name="center">中心</param>
        /// <returns></returns>
        public static bool CircleCenter(Vector3 aP0, Vector3 aP1, Vector3 aP2, out Vector3 center)
        {
            var v10 = aP1 - aP0; // 向量P0P1
            var v20 = aP2 - aP0; // 向量P0P2

            var normal = Vector3.Cross(v10, v20);

            // The squared cross-product length is four times the squared triangle area, so a tiny
            // value means the points are collinear or coincide.
            var lengthVal = normal.sqrMagnitude;

            // 按照1e-14f处理，高了程序会强制判断为TRUE，造成错误结果
            if (lengthVal < 1e-14f)
            {
                // 共线，不存在外接圆心
                center = Vector3.zero; // 此时外接圆心无长度
                return false;
            }

            // 上面单位化了
            normal.Normalize();

            lengthVal = normal.sqrMagnitude;

            if (lengthVal < 1e-14f)
            {
                // 共线，不存在外接圆心
                center = Vector3.zero; // 此时外接圆心无长度
                return false;
            }

            var vB0 = Vector3.Cross(v10, normal).normalized;
            var vB1 = Vector3.Cross(v20, normal).normalized;
            var vSub = (v10 - v20) * 0.5f;

            var angleB = Vector3.Angle(vB0, vB1);
            var angleSub = Vector3.Angle(vSub, vB0);

            // Law of sines in the triangle made by the two edge midpoints and the center gives the
            // distance from P0P2's midpoint to the center. For P0=(0,0,0), P1=(2,0,0), P2=(0,2,0):
            // |vSub|=√2, angleSub=45°, angleB=90°, length=1, and the else branch gives (1,1,0).
            float length = (vSub.magnitude * Mathf.Sin(angleSub * Mathf.Deg2Rad)) / Mathf.Sin(angleB * Mathf.Deg2Rad);

            // 向量v10与v21点积>0:证明其夹角是锐角，否则为钝角
            var tmp = Vector3.Dot(v10, aP2 - aP1);
            // length is never negative, so this sign picks which way along vB1 the center lies.
            if (tmp > 0.0f)
            {
                center = aP0 + v20 * 0.5f - vB1 * length;
            }
            else
            {
                center = aP0 + v20 * 0.5f + vB1 * length;
            }

            if (float.IsInfinity(center.x) || float.IsNaN(center.x) || float.IsInfinity(center.y) ||
                float.IsNaN(center.y) || float.IsInfinity(center.z) || float.IsNaN(center.z))
            {
                return false;
            }

            return true;
        }
    }
}
