/*
 * Reads byte 1 of a stride speed and distance capabilities page as SdmCapabilitiesFlags without
 * validation.
 */
namespace Sydenor.Backend.Device.Ant.StrideSpeedAndDistance
{
    /// <summary>
    /// #72.2.1.0 pg58
    /// </summary>
    public class SdmCapabilitiesPageValue : SdmBasePageValue
    {
        public SdmCapabilitiesFlags Capabilities { get; }

        public SdmCapabilitiesPageValue(byte[] data) : base(data)
        {
            Capabilities = (SdmCapabilitiesFlags)data[1];
        }
    }
}
