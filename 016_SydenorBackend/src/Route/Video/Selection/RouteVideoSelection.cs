/*
 * Picks which route video files to play. The selector filters a route's video generations using
 * the user's local settings and a 60 fps feature flag. It returns an immutable RouteVideoSelection
 * that holds one frame-rate variant's playable videos, sorted by ascending quality, plus an
 * optional preview. Generations are tried newest first through SelectFromGeneration, which caps
 * quality, applies the fps preference, drops previews and keeps a single fps group. The first
 * generation that yields a playable video wins; null input or no match returns the shared None
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.User;

namespace Sydenor.Backend.Route.Video.Selection
{
    public static class RouteVideoFpsUtils
    {
        /// <summary>
        /// Rates at or above this count as 60 fps, so "50" or "59.94" map to Fps60 and "29.97" maps
        /// to Fps30.
        /// </summary>
        private const double Fps60Threshold = 45.0;

        public static RouteVideoFps Parse(string fps)
        {
            // Null or unparseable strings give 0 and so fall to Fps30.
            var rate = ParseValue(fps);
            return rate >= Fps60Threshold ? RouteVideoFps.Fps60 : RouteVideoFps.Fps30;
        }

        public static double ParseValue(string fps)
        {
            // The invariant culture makes "29.97" parse the same under every locale, and a failed
            // parse returns 0 instead of throwing.
            return double.TryParse(fps, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 0;
        }
    }

    public class RouteVideoSelection
    {
        /// <summary>
        /// Sentinel for nothing to play: generation -1 and an empty list, so HasPlayableVideo is
        /// false and MaxQuality is 0.
        /// </summary>
        public static readonly RouteVideoSelection None = new RouteVideoSelection(
            generation: -1,
            fps: RouteVideoFps.Fps30,
            previewVideo: null,
            playableVideos: new List<RouteVideoData>()
        );

        public int Generation { get; }
        public RouteVideoFps Fps { get; }

        public bool HasPlayableVideo => PlayableVideos.Count > 0;

        /// <summary>
        /// Relies on PlayableVideos being in ascending quality order, as SelectSingleFpsVariant
        /// produces, so the last entry is the highest.
        /// </summary>
        public int MaxQuality => !HasPlayableVideo ? 0 : PlayableVideos[PlayableVideos.Count - 1].Quality;

        public RouteVideoData PreviewVideo { get; }
        public IReadOnlyList<RouteVideoData> PlayableVideos { get; }

        public RouteVideoSelection(
            int generation,
            RouteVideoFps fps,
            RouteVideoData previewVideo,
            IReadOnlyList<RouteVideoData> playableVideos
        )
        {
            Generation = generation;
            Fps = fps;
            PreviewVideo = previewVideo;
            PlayableVideos = playableVideos;
        }

        public RouteVideoData GetVideoForQuality(int quality)
        {
            // Returns null when no video has exactly this quality.
            return PlayableVideos.FirstOrDefault(v => v.Quality == quality);
        }

        public List<RouteVideoData> GetVideosUpTo(int highestQuality)
        {
            // Keeps the list's ascending order; with qualities 720, 1080 and 1440 and
            // highestQuality 1080, this gives 720 and 1080.
            return PlayableVideos.Where(v => v.Quality <= highestQuality).ToList();
        }
    }

    public class RouteVideoSelector : IRouteVideoSelector
    {
        /// <summary>
        /// A user setting can lower this bound but never raise it.
        /// </summary>
        public const int MaxSupportedGeneration = 2;

        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IUserSettingsManager userSettingsManager;

        public RouteVideoSelector(IFeatureFlagManager featureFlagManager, IUserSettingsManager userSettingsManager)
        {
            this.featureFlagManager = featureFlagManager;
            this.userSettingsManager = userSettingsManager;
        }

        public RouteVideoSelection Select(RouteDetail route)
        {
            // A null route passes on as null generations and yields None.
            return Select(route?.VideoGenerations);
        }

        public RouteVideoSelection Select(IReadOnlyList<RouteVideoGeneration> generations)
        {
            if (generations == null)
            {
                return RouteVideoSelection.None;
            }

            var settings = userSettingsManager?.GetLocalSettings();
            var fpsPreference = settings?.VideoFpsPreference ?? VideoFpsPreference.Default;

            var maxGenerationSetting = settings?.MaxVideoGeneration ?? 0;
            // Zero or a negative value means no user cap: a setting of 1 gives 1, 5 gives 2, and 0
            // gives 2.
            var maxGeneration = maxGenerationSetting > 0
                ? Math.Min(maxGenerationSetting, MaxSupportedGeneration)
                : MaxSupportedGeneration;

            // Only the Default preference consults this flag; the Force preferences ignore it.
            var allow60Fps = featureFlagManager.GetBool(FeatureFlag.Video60Fps, false);

            // Videos above 1440 are excluded in every generation.
            var maxQuality = 1440;

            // Evaluation is lazy, so older generations are examined only when every newer one
            // returned null.
            return generations
                .Where(g => g.Generation <= maxGeneration)
                .OrderByDescending(g => g.Generation)
                .Select(g => SelectFromGeneration(g, fpsPreference, allow60Fps, maxQuality))
                .FirstOrDefault(s => s != null) ?? RouteVideoSelection.None;
        }

        private static RouteVideoSelection SelectFromGeneration(
            RouteVideoGeneration generation,
            VideoFpsPreference fpsPreference,
            bool allow60Fps,
            int maxQuality
        )
        {
            // A null Videos list gives null here, and the generation is skipped.
            var cappedSourceVideos = generation.Videos
                ?.Where(v => v.Quality <= maxQuality)
                .ToList();

            if (cappedSourceVideos == null || cappedSourceVideos.Count == 0)
            {
                return null;
            }

            // Preview entries go through the fps filter too, so the preview picked below obeys the
            // same preference.
            var sourceVideos = ApplyFpsPreference(cappedSourceVideos, fpsPreference, allow60Fps);

            var availableVideos = SelectSingleFpsVariant(
                sourceVideos
                    .Where(v => !v.IsPreview)
                    .ToList()
            );

            if (availableVideos.Count == 0)
            {
                return null;
            }

            // Takes the lowest-quality preview; a missing preview is null and does not prevent a
            // selection.
            var previewVideo = sourceVideos
                .Where(v => v.IsPreview)
                .OrderBy(v => v.Quality)
                .FirstOrDefault();

            // All available videos come from one Fps string, so the first one represents the
            // group.
            var fps = RouteVideoFpsUtils.Parse(availableVideos[0].Fps);

            return new RouteVideoSelection(
                generation: generation.Generation,
                fps: fps,
                previewVideo: previewVideo,
                playableVideos: availableVideos
            );
        }

        private static List<RouteVideoData> ApplyFpsPreference(
            List<RouteVideoData> videos,
            VideoFpsPreference fpsPreference,
            bool allow60Fps
        )
        {
            // The Force cases fall back to the full list when nothing matches, so forcing a rate
            // never empties it. Default with the flag off drops 60 fps videos and has no such
            // fallback.
            switch (fpsPreference)
            {
                case VideoFpsPreference.Force30Fps:
                    return FilterByFps(videos, RouteVideoFps.Fps30);
                case VideoFpsPreference.Force60Fps:
                    return FilterByFps(videos, RouteVideoFps.Fps60);
                default:
                    return allow60Fps
                        ? videos
                        : videos.Where(v => RouteVideoFpsUtils.Parse(v.Fps) == RouteVideoFps.Fps30).ToList();
            }

            List<RouteVideoData> FilterByFps(List<RouteVideoData> a, RouteVideoFps fps)
            {
                var filtered = a.Where(v => RouteVideoFpsUtils.Parse(v.Fps) == fps).ToList();
                return filtered.Count > 0 ? filtered : a;
            }
        }

        private static List<RouteVideoData> SelectSingleFpsVariant(List<RouteVideoData> videos)
        {
            // Groups by the raw fps string, with null treated as empty, and takes the group with
            // the highest numeric rate: "30" and "60" pick "60". Strings with equal values, such
            // as "60" and "60.0", stay separate groups.
            var selectedFpsGroup = videos
                .GroupBy(v => v.Fps ?? string.Empty)
                .OrderByDescending(g => RouteVideoFpsUtils.ParseValue(g.Key))
                .FirstOrDefault();

            if (selectedFpsGroup == null)
            {
                return new List<RouteVideoData>();
            }

            // Sorts ascending and keeps the first video for each quality, so duplicate qualities
            // collapse to one entry.
            return selectedFpsGroup
                .OrderBy(v => v.Quality)
                .GroupBy(v => v.Quality)
                .Select(g => g.First())
                .ToList();
        }
    }
}
