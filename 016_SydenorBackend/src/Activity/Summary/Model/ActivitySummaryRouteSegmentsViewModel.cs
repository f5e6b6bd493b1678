/*
 * Holds the given route segment results for the summary view; the list reference is stored as
 * given, not copied.
 */
using System.Collections.Generic;
using Sydenor.Backend.Training.Route.RouteSegments;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public class ActivitySummaryRouteSegmentsViewModel
    {
        public IReadOnlyList<RouteSegmentResult> SegmentsResults { get; }

        public ActivitySummaryRouteSegmentsViewModel(IReadOnlyList<RouteSegmentResult> segmentsResults)
        {
            SegmentsResults = segmentsResults;
        }
    }
}
