/*
 * Power-zone variant of the zones summary: the base constructor fills average power, the zone rows
 * and Invalid from the power buffer and the user's power zones, and this class then adds watts per
 * kilogram.
 */
using Sydenor.Backend.Activity.Model;
using PeldaRia.Logging;
using ILogger = NLog.ILogger;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public class ActivitySummaryPowerZonesViewModel : ActivitySummaryZonesViewModel
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
            
        public override string Title => Translation.I18n.Get("ActivitySummaryPowerZonesTitle");
        public override string PrimaryUnit => "W";

        public ActivitySummaryPowerZonesViewModel(ITrainingActivity activity) : base(activity, SydenorAttribute.Power, activity.UserSnapshot.PowerZones, "FTP")
        {
            if (Invalid)
            {
                Log.Warn("Power zones are invalid on summary creation [TrainingSession: {Session}]", activity.TrainingSessionId);
                return;
            }

            SecondaryUnit  = "W/kg";
            // For example, 250 W at 75 kg gives 3.33 W/kg; a weight of zero or less leaves the
            // value null, which hides it.
            SecondaryAvgValue = activity.UserSnapshot.WeightInKg > 0 ? PrimaryAvgValue / activity.UserSnapshot.WeightInKg : null;
        }
    }
}
