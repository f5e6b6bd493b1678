namespace Sydenor.Backend.Device.Ant.HwInterface
{
    /// <summary>
    /// Extended assignment byte of a channel; 0 (no member) asks for nothing extra.
    /// </summary>
    public enum ChannelTypeExtended : byte
    {
        AlwaysSearch_0x01 = 0x01
    }
}
