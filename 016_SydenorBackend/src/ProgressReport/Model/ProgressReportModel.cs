/*
 * Groups one ride session's activities with the user's progress before the ride. It also describes
 * a single calendar day for the report, marking whether that day had an activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Training.Route.RouteSegments;

namespace Sydenor.Backend.ProgressReport.Model
{
    internal class ProgressReportRide
    {
        public Guid RideSessionId { get; }
        public SoldeTia.Bff.Model.Response.UserProgressContractData ProgressBefore { get; set; }
        public List<ProgressReportActivity> Activities { get; } = new();

        public ProgressReportRide(Guid rideSessionId)
        {
            RideSessionId = rideSessionId;
        }

        /// <summary>
        /// Returns the first activity whose LocalId matches, or null when none does.
        /// </summary>
        public ProgressReportActivity FindActivity(Guid localId) => Activities.FirstOrDefault(a => a.Activity.LocalId == localId);
    }

    public class ProgressReportRideDayViewModel
    {
        public DateTime Date { get; }
        /// <summary>
        /// Checked against the local date on each read, so the result can change after midnight;
        /// the constructor has already dropped the time of day.
        /// </summary>
        public bool IsToday => Date == DateTime.Now.Date;
        public bool HasActivity { get; }

        public ProgressReportRideDayViewModel(DateTime date, bool hasActivity)
        {
            Date = date.Date;
            HasActivity = hasActivity;
        }
    }

}
