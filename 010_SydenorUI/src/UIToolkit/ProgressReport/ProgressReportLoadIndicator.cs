/*
 * Positions the parts of a training load bar: the optimal zone, a glow over the part of the bar
 * the load falls in, and an indicator that marks the load. All positions are fractions of the bar
 * width from 0 to 1, turned into percent styles. When the view model has an optimal load range,
 * the zone is first refitted so that zero load sits at the left edge. The indicator then maps that
 * range linearly onto the zone.
 */
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ProgressReport
{
    public static class ProgressReportLoadIndicator
    {
        public static void Set(
            VisualElement indicator,
            VisualElement optimalZone,
            VisualElement zoneGlow,
            float zoneStart,
            float zoneShare,
            ProgressReportTrainingInsightsViewModel trainingInsights,
            float load)
        {
            indicator.SetDisplay(trainingInsights.HasOptimalLoad);
            if (trainingInsights.HasOptimalLoad)
            {
                // The refit applies only when an optimal range exists; otherwise the zone is drawn
                // exactly as the caller gave it.
                FitZoneToZeroLoad(trainingInsights, ref zoneStart, ref zoneShare);
            }

            var zoneEnd = zoneStart + zoneShare;
            SetSpan(optimalZone, zoneStart, zoneShare);
            if (trainingInsights.IsBelowOptimalLoad)
            {
                SetSpan(zoneGlow, 0, zoneStart);
            }
            else if (trainingInsights.IsAboveOptimalLoad)
            {
                SetSpan(zoneGlow, zoneEnd, 1 - zoneEnd);
            }
            else
            {
                SetSpan(zoneGlow, zoneStart, zoneShare);
            }

            if (!trainingInsights.HasOptimalLoad)
            {
                return;
            }

            var optimalRange = trainingInsights.OptimalLoadMax - trainingInsights.OptimalLoadMin;
            // Example: a zone from 0.4 to 0.6, an optimal range of 100 to 200 and a load of 150
            // give 0.4 + 0.5 × 0.2 = 0.5, which is 50%. A load of 400 reaches 1.0, and any value
            // past the edges is clamped.
            var progress = zoneStart + (load - trainingInsights.OptimalLoadMin) / optimalRange * zoneShare;
            indicator.style.left = Length.Percent(Mathf.Clamp01(progress) * 100);
        }

        private static void FitZoneToZeroLoad(
            ProgressReportTrainingInsightsViewModel trainingInsights,
            ref float zoneStart,
            ref float zoneShare)
        {
            // Negative minimums count as zero.
            var minimumLoad = Mathf.Max(0, (float)trainingInsights.OptimalLoadMin);
            var maximumLoad = trainingInsights.OptimalLoadMax;
            // Extrapolates where zero load would land on the zone's scale; if that point is at or
            // left of the bar start, the zone stays as given. Example: a zone from 0.4 to 0.6 with
            // an optimal range of 100 to 200 puts zero at 0.2. The zone is then refitted to start
            // at 100 / 200 × 0.6 = 0.3, keeping its end at 0.6.
            if (zoneStart - minimumLoad / (maximumLoad - minimumLoad) * zoneShare <= 0)
            {
                return;
            }

            var zoneEnd = zoneStart + zoneShare;
            zoneStart = minimumLoad / maximumLoad * zoneEnd;
            zoneShare = zoneEnd - zoneStart;
        }

        private static void SetSpan(VisualElement element, float start, float share)
        {
            element.style.left = Length.Percent(start * 100);
            element.style.width = Length.Percent(share * 100);
        }
    }
}
