/*
 * Protobuf enum of commands to start, stop or query a calibration, keeping schema names.
 */
using Google.Protobuf.Reflection;

public enum CalibrationCommand
{
    [OriginalName("CALIBRATION_START")]
    CalibrationStart = 0,

    [OriginalName("CALIBRATION_STOP")]
    CalibrationStop = 1,

    [OriginalName("CALIBRATION_GET_STATUS")]
    CalibrationGetStatus = 2,
}
