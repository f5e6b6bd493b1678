/*
 * Teleport outcomes; UnknownFailure is zero, so the default is a failure.
 */
namespace Sydenor.UI.Training
{
    public enum TeleportResult
    {
        UnknownFailure,
        Success,
        RiderAtFinish,
        RiderTooClose
    }
}
