// Stand-in for ANT_Managed_Library.ANT_DeviceCapabilities (the ANT+ USB stick library): what the
// stand-in's stick offers.
namespace ANT_Managed_Library
{
    public class ANT_DeviceCapabilities
    {
        public readonly byte maxANTChannels;

        public ANT_DeviceCapabilities(byte maxANTChannels)
        {
            this.maxANTChannels = maxANTChannels;
        }

        public string printCapabilities() => $"Max ANT channels: {maxANTChannels}";
    }
}
