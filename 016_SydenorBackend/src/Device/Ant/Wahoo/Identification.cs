/*
 * Gives Wahoo product names for ANT model identification data. For some models, the hardware
 * revision also decides the name. Any combination that is not matched ends at one shared path,
 * which logs through LogOnceUnknown and returns null.
 */
using Sydenor.Backend.Device.Ant.Extensions;

namespace Sydenor.Backend.Device.Ant.Wahoo
{
    public static class Identification
    {
        #region Logging
        private static readonly NLog.ILogger Log = global::PeldaRia.Logging.SydenorLogger.GetLogger();
        #endregion

        public static string Model(this ModelIdentification value)
        {
            // Only the Wahoo manufacturer id is mapped; any other id reaches the warning at the
            // end.
            if (value.RawManufacturerId == ManufacturerId.wahoo_fitness)
            {
                var model = (ModelNumber) value.RawModelNumber;
                switch (model)
                {
                    case ModelNumber.TickrRun:
                        return "Tickr Run";
                    case ModelNumber.Kickr:
                    // Kickr and Kickr Bike share the revision table, so both get a "Kickr NN" name
                    // from the hardware revision.
                    case ModelNumber.KickrBike:
                        switch ((KickrRevision) value.RawHwRevision)
                        {
                            case KickrRevision.Kickr14:
                                return "Kickr 14";
                            case KickrRevision.Kickr16:
                                return "Kickr 16";
                            case KickrRevision.Kickr17:
                                return "Kickr 17";
                            case KickrRevision.Kickr18:
                                return "Kickr 18";
                        }
                        // An unknown Kickr revision breaks out to the shared unknown path instead
                        // of returning a default Kickr name.
                        break;
                    case ModelNumber.Snap:
                        var snapRevision = (SnapRevision) value.RawHwRevision;
                        // Revisions A and B count as first generation and C and D as second; any
                        // other revision falls through to the unknown path.
                        switch (snapRevision)
                        {
                            case SnapRevision.SnapRevisionA:
                            case SnapRevision.SnapRevisionB:
                                return "Snap 1st Generation";
                            case SnapRevision.SnapRevisionC:
                            case SnapRevision.SnapRevisionD:
                                return "Snap 2nd Generation";
                        }
                        break;
                    case ModelNumber.Core:
                        // Core is named only for hardware revision 1; other revisions give null.
                        if (value.RawHwRevision == 1)
                        {
                            return "Core";
                        }
                        break;
                }

                value.LogOnceUnknown("UnknownModelNumber");
                return null;
            }

            // A non-Wahoo manufacturer id is logged at warning level and gives null.
            Log.Warn("Bad {Name}: {ManufacturerId}", nameof(value.RawManufacturerId), value.RawManufacturerId);
            return null;
        }
    }
}
