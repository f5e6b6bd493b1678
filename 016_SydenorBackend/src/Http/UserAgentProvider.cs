/*
 * Builds the user-agent string once, on first access, in the form app token, operating system in
 * parentheses, then platform/version, taking the values from the platform methods and
 * AppConfig.Version.
 */
using System;
using Sydenor.Backend.PlatformSpecific;
using Sydenor.Backend.Settings;
using PeldaRia.Common;

namespace Sydenor.Backend.Http
{
    public static class UserAgentProvider
    {
        private const string App = "ROUVYAPP/1.0";
        public static string UserAgent => userAgent.Value;

        /// <summary>
        /// Lazy created with only a factory initializes thread-safely, so concurrent first reads
        /// compute the string once.
        /// </summary>
        private static readonly Lazy<string> userAgent = new Lazy<string>(GetUserAgent);
        private static readonly Lazy<string> osVersion = new Lazy<string>(GetOsVersion);
        private static readonly Lazy<string> deviceModel = new Lazy<string>(GetDeviceModel);
        private static readonly Lazy<string> platform = new Lazy<string>(GetPlatform);
        private static readonly Lazy<string> appVersion = new Lazy<string>(GetAppVersion);
        

        private static string OsVersion => osVersion.Value;
        private static string DeviceModel => deviceModel.Value;
        private static string Platform => platform.Value;
        private static string AppVersion => appVersion.Value;

        private static string GetUserAgent()
        {
            // The result is cached for the life of the process, so later changes to
            // AppConfig.Version or the platform data do not alter it.
            return $"{App} ({OsVersion}) {Platform}/{AppVersion}";
        }
        
        private static string GetPlatform()
        {
            return PlatformMethods.GetPlatform();
        }

        private static string GetOsVersion()
        {
            return PlatformMethods.OperatingSystem();
        }

        private static string GetAppVersion()
        {
            return AppConfig.Version;
        }

        private static string GetDeviceModel()
        {
            return PlatformMethods.DeviceModel();
        }
    }
}
