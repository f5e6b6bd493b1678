/*
 * Gives an Xplova model name. Every Xplova model number is named "Noza S", and other manufacturers
 * give null.
 */
using Sydenor.Backend.Device.Ant.Extensions;

namespace Sydenor.Backend.Device.Ant.Xplova
{
    public static class Identification
    {
        #region Logging
        private static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();
        #endregion

        public static string Model(this ModelIdentification value)
        {
            // temporary until Xplova new firmware arrive with other models than S1
            if (value.RawManufacturerId == ManufacturerId.xplova)
            {
                // Logs through LogOnceUnknown on every Xplova call, even though the returned name
                // is fixed.
                value.LogOnceUnknown("UnknownXplovaModelNumber");
                return "Noza S";
            }

            // A non-Xplova manufacturer id is logged at warning level and gives null.
            Log.Warn("Bad {Name}: {ManufacturerId}", nameof(value.RawManufacturerId), value.RawManufacturerId);
            return null;
        }
    }
}
