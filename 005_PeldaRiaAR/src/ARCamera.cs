/*
 * Builds once a culling mask with bits 9 through 31 set, so a camera using it renders only layers
 * 9 and above.
 */
using UnityEngine;

namespace PeldaRia.AR
{
    public static class ARCamera
    {
        private static readonly int cullingMask;

        static ARCamera()
        {
            var mask = 0;
            for (var bit = 9; bit < 32; ++bit)
                mask += 1 << bit;
            cullingMask = mask;
        }

        public static int CullingMask => cullingMask;
    }
}
