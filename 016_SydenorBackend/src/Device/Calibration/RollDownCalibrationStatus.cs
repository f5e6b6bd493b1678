/*
 * Roll-down calibration states. Members after NotCalibrated count up from 1, giving WarmUp 2
 * through Failed 6.
 */
namespace Sydenor.Backend.Device.Calibration
{
    public enum RollDownCalibrationStatus
    {
        NotSupported = 0,
        NotCalibrated = 1,
        WarmUp,
        Initializing,
        InProgress,
        Success,
        Failed,
    }
}
