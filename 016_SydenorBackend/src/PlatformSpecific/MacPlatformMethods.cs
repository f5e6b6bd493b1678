using PeldaRia.Configurations;

namespace Sydenor.Backend.PlatformSpecific
{
    public class MacPlatformMethods : PlatformMethods
    {
        public MacPlatformMethods(IBuildConfig buildConfig) : base(buildConfig)
        {
        }
    }
}
