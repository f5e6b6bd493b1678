/*
 * Four lighting parameters that are serialized and blended. Default builds a new instance on every
 * access, so callers may change it freely. Lerp blends each field on its own into a new instance,
 * leaving both inputs unchanged; neither input may be null.
 */
using System;
using PeldaRia.Maths;

namespace PeldaRia.AR
{
    [Serializable]
    public class ARLightingData
    {
        public float Intensity;
        public float ShadowStrength;
        public float Temperature;
        public float Ambient;

        public static ARLightingData Default =>
            new ARLightingData
            {
                Intensity = 1f,
                ShadowStrength = .6f,
                Temperature = 1f,
                Ambient = 1f
            };

        public static ARLightingData Lerp(ARLightingData a, ARLightingData b, float t)
        {
            return new ARLightingData
            {
                Intensity = VTMath.Lerp(a.Intensity, b.Intensity, t),
                ShadowStrength = VTMath.Lerp(a.ShadowStrength, b.ShadowStrength, t),
                Temperature = VTMath.Lerp(a.Temperature, b.Temperature, t),
                Ambient = VTMath.Lerp(a.Ambient, b.Ambient, t),
            };
        }
    }
}
