/*
 * Specializes the shared zones view model for heart rate. It passes the heart rate attribute, the
 * snapshot's heart rate zones and a translated max abbreviation to the base, and supplies a
 * translated title and the bpm unit.
 */
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Translation;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public class ActivitySummaryHeartRateZonesViewModel : ActivitySummaryZonesViewModel
    {
        /// <summary>
        /// Translated once, when the type is first initialized, and reused after that.
        /// </summary>
        private static readonly string MaxHeartRateAbbreviation = I18n.Get("ActivitySummaryHeartRateZonesMaxHeartRateAbbreviation");

        public override string Title => I18n.Get("ActivitySummaryHeartRateZonesTitle");
        public override string PrimaryUnit => "bpm";

        public ActivitySummaryHeartRateZonesViewModel(ITrainingActivity activity) : base(activity,
            SydenorAttribute.HeartRate, activity.UserSnapshot.HearRateZones, MaxHeartRateAbbreviation)
        {
        }
    }
}
