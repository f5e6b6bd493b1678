/*
 * Training preparation outcomes: success, cancel, per-part timeouts, or a map error.
 */
namespace Sydenor.UI.Training
{
    public enum TrainingPreparedResult
    {
        Success,
        Cancel,
        VideoTimeout,
        ARTimeout,
        MapTimeout,
        MapError
    }
}
