/*
 * Fills a scrolling container with one segment leaderboard per route segment result, each cloned
 * from a template found under the root; with no data the whole element is hidden instead. Results
 * without an expected result are skipped with a warning, and every leaderboard receives the
 * callback for opening its full leaderboard.
 */
using System;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ActivitySummary.RouteSegments
{
    public class RouteSegmentsSummary : UitkTemplateScript
    {
        private readonly VisualTreeAsset leaderboardTemplate;
        private readonly VisualElement scrollViewContent;

        public RouteSegmentsSummary(VisualElement root) : base(root)
        {
            leaderboardTemplate = root.AssertQ("SegmentResultsLeaderboard").GetTemplate();
            scrollViewContent = root.AssertQ("Content");
        }

        public void Set(ActivitySummaryRouteSegmentsViewModel data, Action<string> showFullLeaderboardAction)
        {
            if (data == null || data.SegmentsResults.IsNullOrEmpty())
            {
                SetDisplay(false);
                return;
            }

            // Earlier leaderboards are removed first, so calling Set again replaces the content
            // rather than appending to it.
            scrollViewContent.Clear();
            for (var i = 0; i < data.SegmentsResults.Count; i++)
            {
                if (data.SegmentsResults[i].ExpectedResult == null)
                {
                    Log.Warn("RouteSegmentsSummary: Segment result missing expected result, skipping leaderboard.");
                    continue;
                }
                
                var result = new SegmentResultsLeaderboard(leaderboardTemplate.CloneTree(), data.SegmentsResults[i], showFullLeaderboardAction);
                // Spacing follows the index in SegmentsResults: entry 0 gets no left margin, and
                // every later entry gets 24.
                result.Root.style.marginLeft = i == 0 ? 0 : 24;
                scrollViewContent.Add(result.Root);
            }
        }
    }
}
