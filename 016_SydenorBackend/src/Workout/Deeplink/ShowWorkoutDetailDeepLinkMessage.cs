/*
 * Deep link message that opens one workout's detail view, reading an integer workout-id parameter
 * from the URI in its constructor.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;

namespace Sydenor.Backend.Workout.Deeplink
{
    public class ShowWorkoutDetailDeepLinkMessage : BaseSydenorDeepLinkMessage
    {
        public new const string UriHostAction = "show-workout-detail";

        private const string WorkoutIdParameterCaption = "workout-id";

        public int WorkoutId { get; }

        public ShowWorkoutDetailDeepLinkMessage(Uri uri) : base(UriHostAction, uri)
        {
            var parameters = ParseParametersFromUri(uri);

            // When TryGetParameterAsInt fails, construction throws ArgumentException with the host
            // and the original URL, so no instance exists without a WorkoutId.
            if (!TryGetParameterAsInt(parameters, WorkoutIdParameterCaption, out var workoutId))
            {
                throw new ArgumentException($"Cannot process deeplink: '{uri.Host}'. " +
                                            $"Missing parameter: '{WorkoutIdParameterCaption}' in the url: {uri.OriginalString}");
            }

            WorkoutId = workoutId;
        }
    }
}
