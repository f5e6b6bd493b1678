/*
 * Carries the promo variant and the ride's training load, and can only be built through the static
 * factory.
 */
using System;

namespace Sydenor.Backend.ProgressReport.Model
{
    public class ProgressReportCompAppPromoViewModel
    {
        public ProgressReportCompAppPromoVariant Variant { get; }
        public int? RideTrainingLoad { get; }

        private ProgressReportCompAppPromoViewModel(ProgressReportCompAppPromoVariant variant, int? rideTrainingLoad)
        {
            Variant = variant;
            RideTrainingLoad = rideTrainingLoad;
        }

        public static ProgressReportCompAppPromoViewModel CreateUnlessCompAppConnected(
            bool compAppConnected,
            int? rideTrainingLoad,
            Func<ProgressReportCompAppPromoVariant> getVariant)
        {
            // Null means no promo; getVariant runs only when the app is not connected, so no
            // variant is picked for connected users.
            if (compAppConnected)
                return null;
            return new ProgressReportCompAppPromoViewModel(getVariant(), rideTrainingLoad);
        }
    }
}
