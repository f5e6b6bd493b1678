namespace Sydenor.Backend.Device.Ble.CycleOps
{
    /// <summary>
    /// Status byte (the last data byte) of a CycleOps calibration or control-and-target response,
    /// kept as the device sends it.
    /// </summary>
    public enum ResponseStatus : byte
    {
    }
}
