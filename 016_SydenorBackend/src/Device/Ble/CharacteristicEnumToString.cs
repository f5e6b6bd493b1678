/*
 * Turns sensor-location enum values into localized display text. Each known value has its own
 * fixed resource key, which is looked up through I18n.Settings.Get. Any value without a case
 * returns the literal text "Unknown", which is not looked up.
 */
using Sydenor.Backend.Device.Ble.HeartRate;
using Sydenor.Backend.Translation;

namespace Sydenor.Backend.Device.Ble
{
    public static class CharacteristicEnumToString
    {
        /// <summary>
        /// Each SensorLocation value maps to the key with the enumSensorLocation prefix plus the
        /// member name. A new enum member needs its own case here, or it falls to the default.
        /// </summary>
        public static string ToString(SensorLocation type)
        {
            switch (type)
            {
                case SensorLocation.Other:
                    return I18n.Settings.Get("enumSensorLocationOther");
                case SensorLocation.TopOfShoe:
                    return I18n.Settings.Get("enumSensorLocationTopOfShoe");
                case SensorLocation.InShoe:
                    return I18n.Settings.Get("enumSensorLocationInShoe");
                case SensorLocation.Hip:
                    return I18n.Settings.Get("enumSensorLocationHip");
                case SensorLocation.FrontWheel:
                    return I18n.Settings.Get("enumSensorLocationFrontWheel");
                case SensorLocation.LeftCrank:
                    return I18n.Settings.Get("enumSensorLocationLeftCrank");
                case SensorLocation.RightCrank:
                    return I18n.Settings.Get("enumSensorLocationRightCrank");
                case SensorLocation.LeftPedal:
                    return I18n.Settings.Get("enumSensorLocationLeftPedal");
                case SensorLocation.RightPedal:
                    return I18n.Settings.Get("enumSensorLocationRightPedal");
                case SensorLocation.FrontHub:
                    return I18n.Settings.Get("enumSensorLocationFrontHub");
                case SensorLocation.RearDropout:
                    return I18n.Settings.Get("enumSensorLocationRearDropout");
                case SensorLocation.Chainstay:
                    return I18n.Settings.Get("enumSensorLocationChainstay");
                case SensorLocation.RearWheel:
                    return I18n.Settings.Get("enumSensorLocationRearWheel");
                case SensorLocation.RearHub:
                    return I18n.Settings.Get("enumSensorLocationRearHub");
                case SensorLocation.Chest:
                    return I18n.Settings.Get("enumSensorLocationChest");
                case SensorLocation.Spider:
                    return I18n.Settings.Get("enumSensorLocationSpider");
                case SensorLocation.ChainRing:
                    return I18n.Settings.Get("enumSensorLocationChainRing");
                default:
                    // Values not listed, including integers cast to the enum, return fixed English
                    // text rather than a translation lookup.
                    return "Unknown";
            }
        }

        /// <summary>
        /// The same pattern applies to body sensor locations, with the enumBodySensorLocation
        /// prefix. The two overloads differ only by parameter type, so the enum type of the
        /// argument picks the method.
        /// </summary>
        public static string ToString(BodySensorLocation type)
        {
            switch (type)
            {
                case BodySensorLocation.Other:
                    return I18n.Settings.Get("enumBodySensorLocationOther");
                case BodySensorLocation.Chest:
                    return I18n.Settings.Get("enumBodySensorLocationChest");
                case BodySensorLocation.Wrist:
                    return I18n.Settings.Get("enumBodySensorLocationWrist");
                case BodySensorLocation.Finger:
                    return I18n.Settings.Get("enumBodySensorLocationFinger");
                case BodySensorLocation.Hand:
                    return I18n.Settings.Get("enumBodySensorLocationHand");
                case BodySensorLocation.EarLobe:
                    return I18n.Settings.Get("enumBodySensorLocationEarLobe");
                case BodySensorLocation.Foot:
                    return I18n.Settings.Get("enumBodySensorLocationFoot");
                default:
                    // As above, a value not listed skips the translation lookup and returns the
                    // fixed text.
                    return "Unknown";
            }
        }
    }
}
