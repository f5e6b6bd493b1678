using PeldaRia.Configurations;
using Xunit;

namespace Sydenor.Tests.Configurations
{
    public class ConfigurationsTests
    {
        [Fact]
        public void TheBundledSettingsLayerPointsEveryServiceAtThisMachine()
        {
            var parser = new ConfigParser();
            parser.ParseString("BffApiUrl = https://app-gateway.example\nSnowplowEndpoint = collector.example\nDataDir = data", "Release");

            parser.ParseResourceFile("rouvyini", "ReleaseResource", true);

            foreach (var key in new[]
                     {
                         "NetworkCheckUrl", "BffApiUrl", "SydenorComUrl", "RidersPortalUrl", "AccountPortalUrl", "CdnUrl",
                         "ImagesServiceUrl", "AppControlCompAppHubUrl", "NrtcMainHubUrl", "NrtcChatHubUrl", "SnowplowEndpoint"
                     })
            {
                Assert.StartsWith("http://127.0.0.1:", parser.GetValue(key));
            }
            Assert.Equal("data", parser.GetValue("DataDir"));
        }
    }
}
