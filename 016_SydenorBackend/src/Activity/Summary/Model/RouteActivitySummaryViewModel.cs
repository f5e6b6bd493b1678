/*
 * Builds the summary for a free route ride, adding earned coins, fly-by riders and route segments;
 * the base receives no event and no workout.
 */
using System.Collections.Generic;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Route.Detail;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public class RouteActivitySummaryViewModel : ActivitySummaryViewModel
    {
        #region Constructors

        public RouteActivitySummaryViewModel(ITrainingActivity activity, IEnumerable<CareerTrainingSession> sessions, RouteDetail route, ActivitySummaryRouteSegmentsViewModel routeSegments, List<PersonalRecords.Model.PersonalRecordItem> personalRecords, IReadOnlyList<Career.Levels.CareerLevelData> careerLevels) :
            base(activity, sessions, route, personalRecords, null, null)
        {
            // Coins are the route's coins per metre times the distance ridden, truncated by the
            // int cast. Completion is not checked, so there is no full-coin case as there is for
            // events.
            EarnedCoins = (int)(route.RouteOverview.CoinsForCompletion / route.RouteOverview.DistanceMeters * activity.ElapsedDistanceInMeters);
            FlyByRiders = new ActivitySummaryFlyByRidersViewModel(activity, careerLevels);
            RouteSegments = routeSegments;
        }
        #endregion

        #region Public Properties

        public ActivitySummaryRouteSegmentsViewModel RouteSegments { get; }

        public ActivitySummaryFlyByRidersViewModel FlyByRiders { get; }

        #endregion
    }
}
