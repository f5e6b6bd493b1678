namespace Sydenor.Backend.Device.Ble.Ftms
{
    /// <summary>
    /// Op code of a Fitness Machine Status (0x2ADA) notification.
    /// </summary>
    public enum StatusOpCode : byte
    {
        Reset = 0x01,
        StoppedOrPausedByUser = 0x02,
        StoppedBySafetyKey = 0x03,
        StartedOrResumedByUser = 0x04,
        TargetSpeedChanged = 0x05,
        TargetInclineChanged = 0x06,
        TargetResistanceLevelChanged = 0x07,
        TargetPowerChanged = 0x08,
        TargetHeartRateChanged = 0x09,
        IndoorBikeSimulationParametersChanged = 0x12,
        WheelCircumferenceChanged = 0x13,
        SpinDownStatus = 0x14,
        TargetedCadenceChanged = 0x15,
        ControlPermissionLost = 0xFF
    }
}
