// Stand-in for UnityEngine.Device.SystemInfo (the engine): the device's facts, here
// UnityEngine.SystemInfo.
namespace UnityEngine.Device
{
    public static class SystemInfo
    {
        public static string deviceModel => UnityEngine.SystemInfo.deviceModel;

        public static string operatingSystem => UnityEngine.SystemInfo.operatingSystem;
    }
}
