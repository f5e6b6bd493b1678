/*
 * Maps Zycle model numbers to product names. Two manufacturer ids, bkool and versa_design, share
 * one model-number table. Unknown model numbers are reported through LogOnceUnknown and give null.
 * A wrong manufacturer is logged at error level rather than at the warning level the other
 * Identification classes use.
 */
using Sydenor.Backend.Device.Ant.Extensions;

namespace Sydenor.Backend.Device.Ant.Zycle
{
    public static class Identification
    {
        #region Logging
        private static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();
        #endregion

        public static string Model(this ModelIdentification value)
        {
            // Both manufacturer ids reach the same switch, so one model number gives the same name
            // under either manufacturer.
            if (value.RawManufacturerId == ManufacturerId.bkool
                || value.RawManufacturerId == ManufacturerId.versa_design)
            {
                switch ((ModelNumber) value.RawModelNumber)
                {
                    case ModelNumber.ZBike:
                        return "ZBike";
                    case ModelNumber.ZPro:
                        return "ZPro";
                    case ModelNumber.ZDrive:
                        return "ZDrive";
                    case ModelNumber.ZDrivePlus:
                        // The returned name includes the "+" sign for the plus variant.
                        return "ZDrive+";
                    case ModelNumber.Classic1:
                        return "Classic 1";
                    case ModelNumber.Classic2:
                        return "Classic 2";
                    case ModelNumber.Go:
                        return "Go";
                    case ModelNumber.Go2:
                        return "Go 2";
                    case ModelNumber.Pro1:
                        return "Pro 1";
                    case ModelNumber.Pro2:
                        return "Pro 2";
                    case ModelNumber.Pro3:
                        return "Pro 3";
                    case ModelNumber.Air:
                        return "Air";
                    case ModelNumber.AirLite:
                        return "Air Lite";
                    case ModelNumber.BikeV1:
                        return "Bike V1";
                    case ModelNumber.BikeV2:
                        return "Bike V2";
                    default:
                        // Unlisted model numbers from either accepted manufacturer give null after
                        // being reported.
                        value.LogOnceUnknown("UnknownModelNumber");
                        return null;
                }
            }

            // Any other manufacturer id is logged as an error and gives null.
            Log.Error("Cannot convert to model name, unsupported model: [{ParamName}: {ParamValue}]", nameof(value.RawManufacturerId), value.RawManufacturerId);
            return null;
        }
    }
}
