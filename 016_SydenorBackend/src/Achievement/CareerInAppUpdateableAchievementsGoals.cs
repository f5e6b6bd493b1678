/*
 * Career goal kinds, each unit in the name; Unknown holds 0, the enum default.
 */
namespace Sydenor.Backend.Achievement
{
    public enum CareerInAppUpdateableAchievementsGoals
    {
        Unknown = 0,
        DistanceInMeters = 1,
        ElevationInMeters = 2,
        MovingTimeInSeconds = 3,
        KCalBurned = 4
    }
}
