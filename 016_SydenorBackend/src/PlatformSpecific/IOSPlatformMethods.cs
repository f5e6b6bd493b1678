using PeldaRia.Configurations;

namespace Sydenor.Backend.PlatformSpecific
{
    /// <summary>
    /// The device id comes from the registered IDeviceIdProvider.
    /// </summary>
    public class IOSPlatformMethods : PlatformMethods
    {
        private readonly IDeviceIdProvider deviceIdProvider;

        public IOSPlatformMethods(IBuildConfig buildConfig, IDeviceIdProvider deviceIdProvider) : base(buildConfig)
        {
            this.deviceIdProvider = deviceIdProvider;
        }

        public override string DeviceId() => deviceIdProvider.GetDeviceId();
    }
}
