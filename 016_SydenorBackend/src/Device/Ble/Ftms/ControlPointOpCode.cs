/*
 * First byte of every control point request. The machine answers with 0x80, the request's op code
 * and a result byte.
 */
namespace Sydenor.Backend.Device.Ble.Ftms
{
    /// <summary>
    /// Fitness Machine Control Point (0x2AD9) op codes.
    /// </summary>
    public enum ControlPointOpCode : byte
    {
        /// <summary>
        /// Control has to be granted first; otherwise requests get ControlNotPermitted.
        /// </summary>
        RequestControl = 0x00,
        Reset = 0x01,
        TargetSpeed = 0x02,
        TargetInclination = 0x03,
        TargetResistanceLevel = 0x04,
        TargetPower = 0x05,
        TargetHeartRate = 0x06,
        StartOrResume = 0x07,
        StopOrPause = 0x08,
        IndoorBikeSimulationParameter = 0x11,
        WheelCircumference = 0x12,
        SpinDown = 0x13,
        TargetCadence = 0x14,
        ResponseOpCode = 0x80
    }
}
