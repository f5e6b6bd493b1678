/*
 * Shares a single float constant, StartRegionDistance, across common code.
 */
using UnityEngine;

namespace PeldaRia.Common
{
    public static class CommonConstants
    {
        public const float StartRegionDistance = 200.0f;
    }
}
