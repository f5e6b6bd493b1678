/*
 * Names the model for one manufacturer id. Model number 9 gives a fixed name. Other numbers are
 * logged once as unknown, and any other manufacturer logs a warning; both return null.
 */
using NLog;
using Sydenor.Backend.Device.Ant.Extensions;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Ant.Iiii
{
    public static class Identification
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// This is not an extension method, so callers must write Identification.Model(value).
        /// </summary>
        public static string Model(ModelIdentification value)
        {
            if (value.RawManufacturerId == ManufacturerId._4iiiis)
            {
                if (value.RawModelNumber == 9)
                    return "Fliiiight Smart Trainer";
                
                value.LogOnceUnknown("UnknownModelNumber");
                return null;
            }
            // This warning is written on every call, not once.
            Log.Warn("Bad {Name}: {ManufacturerId}", nameof(ModelIdentification.RawManufacturerId), value.RawManufacturerId);
            return null;
        }
    }
}
