using PeldaRia.Configurations;

namespace Sydenor.Backend.PlatformSpecific
{
    /// <summary>
    /// The device id comes from the registered IDeviceIdProvider.
    /// </summary>
    public class TVOSPlatformMethods : PlatformMethods
    {
        private readonly IDeviceIdProvider deviceIdProvider;

        public TVOSPlatformMethods(IBuildConfig buildConfig, IDeviceIdProvider deviceIdProvider) : base(buildConfig)
        {
            this.deviceIdProvider = deviceIdProvider;
        }

        public override string DeviceId() => deviceIdProvider.GetDeviceId();
    }
}
