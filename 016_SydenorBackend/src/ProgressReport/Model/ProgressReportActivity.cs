/*
 * Holds one activity collected during a ride, with its career session, segment results and
 * completion flag. The training load preview and personal records arrive later and are filled in
 * through the internal setters.
 */
using System;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.PersonalRecords.Model;
using Sydenor.Backend.Training.Route.RouteSegments;

namespace Sydenor.Backend.ProgressReport.Model
{
    public class ProgressReportActivity
    {
        public ITrainingActivity Activity { get; }
        public CareerTrainingSession CareerSession { get; }
        public IReadOnlyList<RouteSegmentResult> SegmentResults { get; }
        public bool WorkoutCompleted { get; }

        public TrainingLoadPreviewContractData TrainingLoadPreview { get; internal set; }
        /// <summary>
        /// Starts empty so readers need no null check before personal records arrive.
        /// </summary>
        public IReadOnlyList<PersonalRecordItem> PersonalRecords { get; internal set; } = Array.Empty<PersonalRecordItem>();

        public ProgressReportActivity(ITrainingActivity activity, CareerTrainingSession careerSession,
            IReadOnlyList<RouteSegmentResult> segmentResults, bool workoutCompleted)
        {
            // Only the activity is required. The career session may be null, and null segment
            // results become an empty list.
            Activity = activity ?? throw new ArgumentNullException(nameof(activity));
            CareerSession = careerSession;
            SegmentResults = segmentResults ?? Array.Empty<RouteSegmentResult>();
            WorkoutCompleted = workoutCompleted;
        }
    }
}
