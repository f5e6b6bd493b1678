// Stand-in for UnityEngine.Device.Application (the engine): the device's application facts, here
// UnityEngine.Application.
namespace UnityEngine.Device
{
    public static class Application
    {
        public static RuntimePlatform platform => UnityEngine.Application.platform;
    }
}
