namespace Sydenor.Backend.Device.Ble.CycleOps
{
    /// <summary>
    /// Command of the CycleOps control point, a 16-bit value at the start of a request and echoed
    /// at bytes 2-3 of the 10-byte response. SetControlAndTarget is the 0x1000 that CycleOpsFactory
    /// writes; the others are numbered after it.
    /// </summary>
    public enum ControlPointOpCode : short
    {
        SetControlAndTarget = 0x1000,
        GetControlAndTarget = 0x1001,
        SetGearRatio = 0x1002,
        GetGearRatio = 0x1003,
        GetCalibrationValue = 0x1004,
        MeasuredRollDownTimeIndication = 0x1005,
        GetWheelCircumference = 0x1006,
        BeamOutOfBoundsIndication = 0x1007,
        SetHubAddress = 0x1008,
        GetHubAddress = 0x1009,
        PairToHub = 0x100A,
        SetRollDownManualCalibration = 0x100B
    }
}
