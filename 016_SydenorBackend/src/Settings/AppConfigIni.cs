namespace Sydenor.Backend.Settings
{
    internal static class AppConfigIni
    {
#if PUBLIC_RELEASE
        public const string Release = @"
ClientId = <client-id>
ClientSecret = <client-secret>
EmailCheckApiKey = <email-check-api-key>
DataDir = data
NetworkCheckUrl = https://api.network-check.example
BffApiUrl = https://soldetia-gateway.trainer.example
SydenorComUrl = https://trainer.example
RidersPortalUrl = https://riders.trainer.example
AccountPortalUrl = https://account.trainer.example
CdnUrl = https://cdn.trainer.example
ImagesServiceUrl = https://images.trainer.example
ImagesServiceSecretKey = <images-service-secret-key>
SetSourcesTogether = true
AppControlCompAppHubUrl = https://appcontrol.trainer.example/ar
NrtcMainHubUrl = https://nrtc.trainer.example/main
NrtcChatHubUrl = https://nrtc.trainer.example/chat
SnowplowEndpoint = trainer-prod1.collector.example
DiagnosticsLevel = 0
DatadogApiKey = <datadog-api-key>
MinFlyByTimeInSeconds = 300
";
        public const string ReleasePlatform = @"
UpdaterInstallerFileName = Sydenor_Installer.exe
";
#endif
        public const string Debug = null;
    }
}
