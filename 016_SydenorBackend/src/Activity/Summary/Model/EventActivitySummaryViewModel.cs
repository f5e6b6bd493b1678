/*
 * Builds the summary for an event ride. It adds earned coins, a race leaderboard, fly-by riders
 * and route segments to what ActivitySummaryViewModel supplies. The base receives the event detail
 * and no workout.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public class EventActivitySummaryViewModel : ActivitySummaryViewModel
    {
        #region Constructors

        public EventActivitySummaryViewModel(ITrainingActivity activity, IEnumerable<CareerTrainingSession> sessions, RouteDetail route, EventDetail eventDetail, ActivitySummaryRouteSegmentsViewModel routeSegments, IReadOnlyList<PersonalRecords.Model.PersonalRecordItem> personalRecords, IReadOnlyList<Career.Levels.CareerLevelData> careerLevels, IReadOnlyList<UserEventFinishResult> eventFinishResults) :
            base(activity, sessions, route, personalRecords, eventDetail, null)
        {
            // A finish time earns the event's full completion coins. Without one, the route's
            // coins per metre are multiplied by the distance ridden and truncated by the int cast.
            // The two branches read coins from different objects: eventDetail and
            // eventDetail.Route.
            EarnedCoins = activity.FinishTimeSeconds.HasValue
                ? eventDetail.CoinsForCompletion
                : (int)(eventDetail.Route.CoinsForCompletion / eventDetail.Route.DistanceMeters * activity.ElapsedDistanceInMeters);
            // The leaderboard is given the rider's FirebaseUid from the user snapshot alongside
            // the results.
            Leaderboard = new ActivitySummaryEventLeaderboardViewModel(activity.UserSnapshot.FirebaseUid, eventFinishResults, careerLevels);
            FlyByRiders = new ActivitySummaryFlyByRidersViewModel(activity, careerLevels);

            Event = eventDetail;
            RouteSegments = routeSegments;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The leaderboard shows only for races and fly-by riders only for group rides, and each
        /// also needs content.
        /// </summary>
        public bool HasLeaderboard => Event.Type == EventType.Race && Leaderboard.HasResults;

        public bool HasFlyByRiders => Event.Type == EventType.GroupRide && FlyByRiders.HasRiders;

        public ActivitySummaryRouteSegmentsViewModel RouteSegments { get; }

        public ActivitySummaryFlyByRidersViewModel FlyByRiders { get; }

        public ActivitySummaryEventLeaderboardViewModel Leaderboard { get; }

        public EventDetail Event { get; }

        #endregion
    }
}
