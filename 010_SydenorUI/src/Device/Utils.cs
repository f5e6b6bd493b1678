/*
 * Small device helpers for the UI: they map a signal strength to one of four preloaded signal
 * icons and a device source type to its icon resource path. The four sprites are loaded once in
 * the static constructor and reused for every lookup.
 */
using Sydenor.Backend.Device;
using UnityEngine;

namespace Sydenor.UI.Device
{
    public static class Utils
    {
        private static readonly Sprite[] SignalStrengthSprites;

        static Utils()
        {
            SignalStrengthSprites = new Sprite[4];
            for (var i = 0; i < 4; ++i)
            {
                // Index i holds icon level i, so the array order matches the strength order.
                SignalStrengthSprites[i] = Resources.Load<Sprite>($"Images/Design3/icon-wifi-{i}");
            }
        }

        public static Sprite GetSignalStrengthSprite(this SignalStrength signalStrength)
        {
            var spriteIdx = SignalStrength2SpriteIndex(signalStrength.Value);
            return SignalStrengthSprites[spriteIdx];
        }

        private static int SignalStrength2SpriteIndex(int value)
        {
            // Integer division in steps of 33 gives 0–32 → 0, 33–65 → 1, 66–98 → 2, and 99 and up
            // → 3; negative values clamp to 0.
            return UnityEngine.Mathf.Clamp(value / 33, 0, 3);
        }

        public static string GetIconPath(this DeviceSourceType type)
        {
            switch (type)
            {
                case DeviceSourceType.CyclingPower:
                    return "Images/Design3/icon-power";
                case DeviceSourceType.CyclingSpeedToPower:
                    return "Images/Design3/icon-speed";
                case DeviceSourceType.HeartRate:
                    return "Images/Design3/icon-heart-rate";
                case DeviceSourceType.CyclingCadence:
                    return "Images/Design3/icon-cadence";
                case DeviceSourceType.CyclingControllable:
                    return "Images/Design3/icon-controllable-device";
                case DeviceSourceType.RemoteControl:
                    return "Images/Design3/icon-handlebars";
                default:
                    // Types without an icon, including combined flag values, throw.
                    throw new System.ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
