/*
 * Choices a rider can make for what to ride next, including challenges.
 */
namespace Sydenor.Backend.Training.Analytics
{
    public enum RideNextMode
    {
        Ride,
        Challenge,
        RideLater,
        ClubChallenge
    }
}
