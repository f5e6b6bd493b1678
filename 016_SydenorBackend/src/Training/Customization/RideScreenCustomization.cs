/*
 * Top-level ride screen settings: a global scaling multiplier, a just-ride UI flag, and
 * per-variant widget settings keyed by RideScreenVariant and serialized through a custom
 * converter. The copy constructor copies each variant entry through its own copy constructor, so
 * the new dictionary holds new objects rather than shared ones. CreateDefault picks a smaller
 * scale on iOS and Android.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using PeldaRia.Common;

namespace Sydenor.Backend.Training.Customization
{
    public class RideScreenCustomization
    {
        [JsonConverter(typeof(RideVariantScreenCustomizationConverter))]
        public Dictionary<RideScreenVariant, RideVariantScreenCustomization> RideVariantSettings = new Dictionary<RideScreenVariant, RideVariantScreenCustomization>();

        public float RideScreenScalingMultiplier { get; set; } = 1.00f;
        public bool JustRideUIVisibility { get; set; } = true; 
        
        public RideScreenCustomization() { }

        public RideScreenCustomization(RideScreenCustomization other)
        {
            RideScreenScalingMultiplier = other.RideScreenScalingMultiplier;
            JustRideUIVisibility = other.JustRideUIVisibility;
            RideVariantSettings = new Dictionary<RideScreenVariant, RideVariantScreenCustomization>();
            
            foreach (var variantSetting in other.RideVariantSettings)
            {
                RideVariantSettings[variantSetting.Key] = new RideVariantScreenCustomization(variantSetting.Value);
            }
        }

        public static RideScreenCustomization CreateDefault()
        {
            // The defaults leave RideVariantSettings empty; no per-variant entries are created
            // here.
            return new RideScreenCustomization()
            {
                RideScreenScalingMultiplier = DefaultRideScreenScalingMultiplier(),
                JustRideUIVisibility = true
            };
        }
        
        public static float DefaultRideScreenScalingMultiplier()
        {
            // The tag is compared as an exact lowercase string, so any other tag gets 1.0.
            if (Platform.RuntimePlatform.ToPlatformTag() is "ios" or "android")
            {
                return 0.837f;
            }

            return 1.0f;
        }

        public static float MaxMobileScaleToDisableElements()
        {
            return 1.03f;
        }
    }
}
