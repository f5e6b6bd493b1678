/*
 * Protobuf enum of calibration progress. CalibrationIdle is 0, the value of an unset field.
 */
using Google.Protobuf.Reflection;

public enum CalibrationStatus
{
    [OriginalName("CALIBRATION_IDLE")]
    CalibrationIdle = 0,

    [OriginalName("CALIBRATION_IN_PROGRESS")]
    CalibrationInProgress = 1,

    [OriginalName("CALIBRATION_FINISHED")]
    CalibrationFinished = 2,

    [OriginalName("CALIBRATION_ERROR")]
    CalibrationError = 3,
}
