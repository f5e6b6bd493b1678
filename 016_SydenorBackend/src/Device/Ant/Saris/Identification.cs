/*
 * Extension method that turns a ModelIdentification into a display model name when its
 * manufacturer is saris. Any other manufacturer logs a warning on every call and returns null.
 */
using NLog;
using Sydenor.Backend.Device.Ant.Extensions;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Ant.Saris
{
    public static class Identification
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        public static string Model(this ModelIdentification value)
        {
            if (value.RawManufacturerId == ManufacturerId.saris)
            {
                // The raw model number is cast to the ModelNumber enum without a range check, so
                // any unmatched value falls into default.
                switch ((ModelNumber)value.RawModelNumber)
                {
                    case ModelNumber.HammerH1H2: return "Hammer H1/H2";
                    case ModelNumber.HammerH3: return "Hammer H3";
                    case ModelNumber.Magnus:   return "Magnus";
                    case ModelNumber.MagnusM2: return "Magnus M2";
                    default:
                        // Unknown model numbers are logged once under the key "UnknownModelNumber"
                        // rather than on every call, and yield no name.
                        value.LogOnceUnknown("UnknownModelNumber");
                        return null;
                }
            }
            Log.Warn("Bad {Name}: {ManufacturerId}", nameof(ModelIdentification.RawManufacturerId), value.RawManufacturerId);
            return null;
        }
    }
}
