/*
 * Gives Tacx product names for ANT model identification data as an extension method. Data from a
 * different manufacturer is logged as a warning and returns null.
 */
using Sydenor.Backend.Device.Ant.Extensions;

namespace Sydenor.Backend.Device.Ant.Tacx
{
    public static class Identification
    {
        #region Logging
        private static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();
        #endregion

        public static string Model(this ModelIdentification value)
        {
            // Only a Tacx manufacturer id is mapped; any other id skips the switch and reaches the
            // warning below.
            if (value.RawManufacturerId == ManufacturerId.tacx)
            {
                switch ((ModelNumber) value.RawModelNumber)
                {
                    case ModelNumber.SatoriSmart:
                        return "Satori Smart";
                    case ModelNumber.FlowSmart:
                        return "Flow Smart";
                    case ModelNumber.VortexSmart:
                        return "Vortex Smart";
                    case ModelNumber.BushidoSmart:
                        return "Bushido Smart";
                    case ModelNumber.GeniusSmart:
                        return "Genius Smart";
                    case ModelNumber.NeoSmart:
                        return "Neo Smart";
                    case ModelNumber.Neo2Smart:
                        return "Neo 2 Smart";
                    case ModelNumber.Neo2TSmart:
                        return "Neo 2T Smart";
                    case ModelNumber.NeoSmartBike:
                        return "Neo Smart Bike";
                    case ModelNumber.FluxSmart:
                        // One model number covers both Flux variants, so one combined name is
                        // returned.
                        return "Flux Smart / Flux S Smart";
                    case ModelNumber.Flux2Smart:
                        return "Flux 2 Smart";
                    case ModelNumber.Magnum:
                        return "Magnum";
                    case ModelNumber.HearRateBeltSmart:
                        return "HearRateBelt Smart";
                    default:
                        // Unlisted Tacx model numbers are reported through LogOnceUnknown with
                        // this key and give null, so callers need another naming fallback.
                        value.LogOnceUnknown("UnknownModelNumber");
                        return null;
                }
            }

            // A non-Tacx manufacturer id is logged at warning level and gives null.
            Log.Warn("Bad {Name}: {ManufacturerId}", nameof(value.RawManufacturerId), value.RawManufacturerId);
            return null;
        }
    }
}
