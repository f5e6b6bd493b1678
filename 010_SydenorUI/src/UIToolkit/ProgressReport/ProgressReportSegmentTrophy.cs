/*
 * Picks the title, trophy image and glow image for a route segment result. GetPosition turns the
 * result into a place: the expected position when in the top 10, place 1 when the personal best
 * was beaten, and null otherwise. Each public method then chooses the place-specific text or
 * texture, or the personal-best variant when the place is null.
 */
using Sydenor.Backend.Training.Route.RouteSegments;
using Sydenor.Backend.Translation;
using Sydenor.UI.RouteSegments;
using UnityEngine;

namespace Sydenor.UI.UIToolkit.ProgressReport;

public static class ProgressReportSegmentTrophy
{

    /// <summary>
    /// Indexed by place minus one, so positions must lie in 1 to 10.
    /// </summary>
    private static readonly string[] PlaceKeys =
    {
        "ProgressReportSegmentPlace1", "ProgressReportSegmentPlace2", "ProgressReportSegmentPlace3", "ProgressReportSegmentPlace4", "ProgressReportSegmentPlace5",
        "ProgressReportSegmentPlace6", "ProgressReportSegmentPlace7", "ProgressReportSegmentPlace8", "ProgressReportSegmentPlace9", "ProgressReportSegmentPlace10"
    };

    public static string GetTitle(RouteSegmentResult result)
    {
        var position = GetPosition(result);

        return position != null
            ? I18n.Get(PlaceKeys[position.Value - 1])
            : I18n.Get("ProgressReportSegmentPrBeaten");
    }

    public static Texture2D GetImage(RouteSegmentResult result)
    {
        var position = GetPosition(result);

        return position != null
            ? RouteSegmentResources.GetTrophyImage(position.Value)
            : RouteSegmentResources.GetPrTrophyImage();
    }

    public static Texture2D GetGlowImage(RouteSegmentResult result)
    {
        var position = GetPosition(result);

        return position != null
            ? RouteSegmentResources.GetTrophyGlowImage(position.Value)
            : RouteSegmentResources.GetPrTrophyGlowImage();
    }

    private static int? GetPosition(RouteSegmentResult result)
    {
        // Top-10 is checked first, so a top-10 result uses its expected position even if it also
        // beat the personal best.
        if (result.InTop10) return result.ExpectedResult.Position;
        return result.OvercomeBest ? 1 : null;
    }
}
