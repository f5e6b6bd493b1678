using PeldaRia.Configurations;

namespace Sydenor.Backend.PlatformSpecific
{
    public class AndroidPlatformMethods : PlatformMethods
    {
        public AndroidPlatformMethods(IBuildConfig buildConfig) : base(buildConfig)
        {
        }
    }
}
