/*
 * Collects progress report data for each ride, keyed by a ride session Guid. A ride is started,
 * then gets activities added with their career session and segment results. It is then read back
 * as a list of activities plus the user's progress from before the ride. Finally it can be
 * dropped.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.Backend.Training.Route.RouteSegments;

namespace Sydenor.Backend.ProgressReport
{
    public interface IProgressReportCollector
    {
        void StartRide(Guid rideSessionId);

        /// <summary>
        /// workoutCompleted defaults to false when the caller leaves it out.
        /// </summary>
        void AddActivity(Guid rideSessionId, ITrainingActivity activity,
            CareerTrainingSession careerSession,
            IReadOnlyList<RouteSegmentResult> segmentResults,
            bool workoutCompleted = false);

        IReadOnlyList<ProgressReportActivity> GetActivities(Guid rideSessionId);
        UserProgressContractData GetProgressBeforeRide(Guid rideSessionId);
        void DropRide(Guid rideSessionId);
    }
}
