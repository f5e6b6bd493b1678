namespace Sydenor.Backend.Device.Ant.HwInterface
{
    /// <summary>
    /// Outcome of a send that waits for the sensor's acknowledgement.
    /// </summary>
    public enum MessagingReturnCode : byte
    {
        Fail = 0,
        Pass = 1
    }
}
