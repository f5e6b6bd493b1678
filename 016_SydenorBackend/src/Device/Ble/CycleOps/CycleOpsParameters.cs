namespace Sydenor.Backend.Device.Ble.CycleOps
{
    /// <summary>
    /// Values written to the CycleOps control point. The commands are the control point's own
    /// (the device echoes them in its response).
    /// </summary>
    public static class CycleOpsParameters
    {
        public enum CommunicationControlPointCommands : short
        {
            SetTargetGear = ControlPointOpCode.SetGearRatio,
            GetCurrentGear = ControlPointOpCode.GetGearRatio,
            GetCalibrationValue = ControlPointOpCode.GetCalibrationValue,
            SetRollDownManualCalibration = ControlPointOpCode.SetRollDownManualCalibration
        }

        /// <summary>
        /// Step of a manual roll-down calibration, the byte after the command.
        /// </summary>
        public enum ManualRollDownCalibration : byte
        {
            WarmUp = 0x00,
            Start = 0x01,
            Abort = 0x02
        }
    }
}
