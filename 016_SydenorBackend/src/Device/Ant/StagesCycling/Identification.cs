/*
 * Gives a display model name for Stages Cycling devices. Known model numbers map to fixed strings,
 * an unknown one is passed to LogOnceUnknown, and any other manufacturer gets a warning; both
 * failure paths return null.
 */
using Sydenor.Backend.Device.Ant.Extensions;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Ant.StagesCycling
{
    public static class Identification
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
        
        public static string Model(this ModelIdentification value)
        {
            if (value.RawManufacturerId == ManufacturerId.stages_cycling)
            {
                // The cast means only exact enum values reach the named cases.
                switch ((ModelNumber) value.RawModelNumber)
                {
                    case ModelNumber.PowerMeter:
                        return "Power Meter";
                    case ModelNumber.Sb20:
                        return "SB20";
                    default:
                        value.LogOnceUnknown("UnknownStagesModelNumber");
                        return null;
                }
            }

            Log.Warn("Bad {Name}: {ManufacturerId}", nameof(value.RawManufacturerId), value.RawManufacturerId);
            return null;
        }
    }
}
