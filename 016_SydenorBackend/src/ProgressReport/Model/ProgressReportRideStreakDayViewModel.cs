using System;

namespace Sydenor.Backend.ProgressReport.Model
{
    public class ProgressReportRideStreakDayViewModel
    {
        public DateTime Date { get; }
        public bool HasActivity { get; }
        public bool IsToday { get; }

        public ProgressReportRideStreakDayViewModel(DateTime date, bool hasActivity, bool isToday)
        {
            Date = date;
            HasActivity = hasActivity;
            IsToday = isToday;
        }
    }
}
