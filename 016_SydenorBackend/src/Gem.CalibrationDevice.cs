/*
 * Protobuf enum of calibratable parts, whose schema names equal the C# names.
 */
using Google.Protobuf.Reflection;

public enum CalibrationDevice
{
    [OriginalName("Tilt")]
    Tilt = 0,

    [OriginalName("Steer")]
    Steer = 1,

    [OriginalName("LeftBrake")]
    LeftBrake = 2,

    [OriginalName("RightBrake")]
    RightBrake = 3,
}
