using System;
using System.Collections.Generic;
using System.Linq;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.ProgressReport.Model
{
    /// <summary>
    /// The current week, Monday to Sunday, with the days ridden, and the weeks in a row with rides.
    /// </summary>
    public class ProgressReportRideStreakViewModel
    {
        public IReadOnlyList<ProgressReportRideStreakDayViewModel> Days { get; }
        public int? WeeksStreak { get; }
        public bool HasDays => Days is { Count: > 0 };
        public bool HasStreak => WeeksStreak > 0;

        /// <summary>
        /// rideFrequency must not be null; rodeToday marks today as ridden whatever the data says
        /// (after a ride the data is from before it).
        /// </summary>
        public ProgressReportRideStreakViewModel(RideFrequencyContractData rideFrequency, DateTime today, bool rodeToday)
        {
            today = today.Date;
            var rideDays = new HashSet<DateTime>((rideFrequency.RideDays ?? new List<DateTime>()).Select(d => d.Date));
            // DayOfWeek counts from Sunday (0); the week here starts on Monday.
            var monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));

            Days = Enumerable.Range(0, 7)
                .Select(i => monday.AddDays(i))
                .Select(d => new ProgressReportRideStreakDayViewModel(d, rideDays.Contains(d) || (rodeToday && d == today), d == today))
                .ToList();
            WeeksStreak = rideFrequency.WeeksStreak;
        }
    }
}
