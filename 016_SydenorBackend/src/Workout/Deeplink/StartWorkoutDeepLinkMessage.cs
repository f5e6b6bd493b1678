/*
 * Deep link message that starts a workout on a route. Its constructor requires both an integer
 * workout-id and an integer route-id parameter from the URI, and throws if either is absent.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Workout.Deeplink
{
    public class StartWorkoutDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public new const string UriHostAction = "start-workout";

        private const string RouteIdParameterCaption = "route-id";
        private const string WorkoutIdParameterCaption = "workout-id";

        public int WorkoutId { get; }
        public int RouteId { get; }

        public StartWorkoutDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            var parameters = ParseParametersFromUri(uri);

            // workout-id is checked first, so a link that lacks both parameters reports only
            // workout-id in its ArgumentException.
            if (!TryGetParameterAsInt(parameters, WorkoutIdParameterCaption, out var workoutId))
            {
                throw new ArgumentException($"Cannot process deeplink: '{uri.Host}'. " +
                                            $"Missing parameter: '{WorkoutIdParameterCaption}' in the url: {uri.OriginalString}");
            }
            if (!TryGetParameterAsInt(parameters, RouteIdParameterCaption, out var routeId))
            {
                throw new ArgumentException($"Cannot process deeplink: '{uri.Host}'. " +
                                            $"Missing parameter: '{RouteIdParameterCaption}' in the url: {uri.OriginalString}");
            }

            // Neither property is assigned until both checks pass, and any failure throws, so a
            // half-filled message never exists.
            WorkoutId = workoutId;
            RouteId = routeId;
        }
    }
}
