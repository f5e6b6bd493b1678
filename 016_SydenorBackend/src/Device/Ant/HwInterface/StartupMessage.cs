namespace Sydenor.Backend.Device.Ant.HwInterface
{
    /// <summary>
    /// Reason byte of the radio's startup message, logged after a reset.
    /// </summary>
    public enum StartupMessage : byte
    {
    }
}
