// Stand-in for ANT_Managed_Library.ANT_Common (the ANT+ USB stick library): no stick is plugged in
// unless a test or the start plugs one in through DetectedUSBDevices, or the devices file has one.
namespace ANT_Managed_Library
{
    public static class ANT_Common
    {
        // The stand-in's own entry (not the library's API): how many ANT USB sticks are plugged in.
        public static uint DetectedUSBDevices { get; set; }

        public static uint getNumDetectedUSBDevices() =>
            DetectedUSBDevices > 0 ? DetectedUSBDevices : DevicesFile.Load()?.AntStick == true ? 1u : 0u;
    }
}
