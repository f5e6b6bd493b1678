/*
 * Maps an Elite model number to its display name. It returns null for other manufacturers and for
 * numbers without a name, and the generic Model extension then falls back to the raw model number.
 */
namespace Sydenor.Backend.Device.Ant.Elite
{
    using Extensions;
    using NLog;

    public static class Identification
    {
        private static readonly ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();

        public static string Model(this ModelIdentification value)
        {
            // A non-Elite identification is logged as an error rather than thrown, and null is
            // returned.
            if (value.RawManufacturerId != ManufacturerId.elite)
            {
                Log.Error("Cannot convert to model name, unsupported model: [{ParamName}: {ParamValue}]", nameof(value.RawManufacturerId), value.RawManufacturerId);
                return null;
            }

            switch ((ModelNumber)value.RawModelNumber)
            {
            // Bug gets no warning here. The calling Model extension then reports it through
            // LogOnceUnknown as an unknown model number and returns the raw number.
            case ModelNumber.Bug:
                return null;
            case ModelNumber.RealAxiomBPlus:
                return "RealAxiom B+";
            case ModelNumber.RealTourBPlus:
                return "RealTour B+";
            case ModelNumber.RealEmotionBPlus:
                return "RealEmotion B+";
            case ModelNumber.RealTurboMuinBPlus:
                return "RealTurboMuin B+";
            case ModelNumber.Drivo:
                return "Drivo / Drivo II";
            case ModelNumber.Rampa:
                return "Rampa";
            case ModelNumber.Direto:
                return "Direto";
            case ModelNumber.Zumo:
                return "Zumo";
            case ModelNumber.Nero:
                return "Nero";
            case ModelNumber.FUORIPISTA:
                return "FUORIPISTA";
            case ModelNumber.DIRETO_X:
                return "DIRETO X";
            case ModelNumber.SUITO:
                return "SUITO";
            case ModelNumber.TUO:
                return "TUO";
            case ModelNumber.DIRETO_XR:
                return "DIRETO XR";
            case ModelNumber.Justo:
                return "JUSTO";
            // Unlisted numbers go to LogOnceUnknown under UnknownModelNumber before null is
            // returned.
            default:
                ManufacturerIdentificationExtension.LogOnceUnknown(value, "UnknownModelNumber");
                return null;
            }
        }
    }
}
