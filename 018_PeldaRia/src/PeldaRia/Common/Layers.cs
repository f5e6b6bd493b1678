/*
 * Holds the ARObject layer index as a compile-time constant.
 */
using UnityEngine;

namespace PeldaRia.Common
{
    public static class Layers
    {
        public const int ARObject = 9;
    }
}
