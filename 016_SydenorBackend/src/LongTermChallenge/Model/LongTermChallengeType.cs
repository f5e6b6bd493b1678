/*
 * Routes is 0 and Workouts is 1; Unknown is fixed at 99.
 */
namespace Sydenor.Backend.LongTermChallenge.Model
{
    public enum LongTermChallengeType
    {
        Routes,
        Workouts,
        Unknown = 99
    }
}
