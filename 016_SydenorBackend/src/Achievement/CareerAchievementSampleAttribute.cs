/*
 * Career sample attributes numbered 1001 to 1004: distance, time, elevation, kcal.
 */
namespace Sydenor.Backend.Achievement
{
    public enum CareerAchievementSampleAttribute
    {
        Distance = 1001,
        Time = 1002,
        Elevation = 1003,
        KCal = 1004
    }
}
