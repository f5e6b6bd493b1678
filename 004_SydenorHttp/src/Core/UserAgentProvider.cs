/*
 * Builds a user agent string once, in the constructor, and keeps it fixed for the life of the
 * instance. The string combines the config's app name and version, the device's operating system
 * text, and a platform name mapped from Unity's runtime platform. For example, an Android device
 * with app name SYDENOR and version 1.0 gives "SYDENOR (<os>) ANDROID/1.0".
 */
using UnityEngine;

namespace Sydenor.Http.Core
{
    public class UserAgentProvider : IUserAgentProvider
    {
        public UserAgentProvider(IHttpConfig config)
        {
            UserAgent = GetUserAgent(config);
        }

        public string UserAgent { get; }

        /// <summary>
        /// The result has the format "AppName (operating system) PLATFORM/AppVersion", for example
        /// "SYDENOR (&lt;os&gt;) ANDROID/1.0".
        /// </summary>
        private static string GetUserAgent(IHttpConfig config)
        {
            return $"{config.AppName} ({UnityEngine.Device.SystemInfo.operatingSystem}) {GetPlatform()}/{config.AppVersion}";
        }

        private static string GetPlatform()
        {

            // The editor and player builds of the same OS map to the same name; any platform not
            // listed here, such as Linux or WebGL, gives UNKNOWN.
            switch (UnityEngine.Device.Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return "WINDOWS";
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    return "OSX";
                case RuntimePlatform.Android:
                    return "ANDROID";
                case RuntimePlatform.IPhonePlayer:
                    return "IOS";
                case RuntimePlatform.tvOS:
                    return "TVOS";
                default:
                    return "UNKNOWN";
            }
        }
    }
}
