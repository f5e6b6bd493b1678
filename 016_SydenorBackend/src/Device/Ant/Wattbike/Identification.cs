/*
 * Names the Wattbike model and hardware revision from ANT model identification data. Only model
 * number 26 is recognised, as "Atom". The two methods act differently when a value is unknown.
 */
using Sydenor.Backend.Device.Ant.Extensions;

namespace Sydenor.Backend.Device.Ant.Wattbike
{
    public static class Identification
    {
        #region Logging
        private static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();
        #endregion

        public static string HwRevision(this ModelIdentification value)
        {
            if (value.RawManufacturerId == ManufacturerId.wattbike)
            {
                // Known revision labels apply only to model 26; any other model goes straight to
                // the fallback below.
                if (value.RawModelNumber == 26)
                {
                    switch ((HwRevision) value.RawHwRevision)
                    {
                        case Wattbike.HwRevision.AtomR1_2017:
                            return "1 (2017)";
                        case Wattbike.HwRevision.AtomR2_2020:
                            return "2 (2020)";
                    }
                }

                // Unlike Model, the fallback returns the raw revision as a decimal string, so
                // revision 7 gives "7" instead of null.
                value.LogOnceUnknown("UnknownHwRevision");
                return value.RawHwRevision.ToString();
            }

            // A non-Wattbike manufacturer id is logged at warning level and gives null.
            Log.Warn("Bad {Name}: {ManufacturerId}", nameof(value.RawManufacturerId), value.RawManufacturerId);
            return null;
        }

        public static string Model(this ModelIdentification value)
        {
            if (value.RawManufacturerId == ManufacturerId.wattbike)
            {
                if (value.RawModelNumber == 26)
                {
                    return "Atom";
                }

                // Any model number other than 26 is reported and gives null.
                value.LogOnceUnknown("UnknownModelNumber");
                return null;
            }

            Log.Warn("Bad {Name}: {ManufacturerId}", nameof(value.RawManufacturerId), value.RawManufacturerId);
            return null;
        }
    }
}
