/*
 * Holds fixed route ids for the tutorial and for the default workout recommendation.
 */
namespace Sydenor.Backend.Route
{
    public static class DefaultRoute
    {
        public const int TutorialRouteId = 93394;
        public const int WorkoutDefaultRecommendedRouteId = 317538;
    }
}
