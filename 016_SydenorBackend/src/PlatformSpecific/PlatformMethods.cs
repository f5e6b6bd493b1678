using PeldaRia.Configurations;
using UnityEngine;

namespace Sydenor.Backend.PlatformSpecific
{
    /// <summary>
    /// What differs between the platforms the app runs on. The container holds one subclass, the
    /// one for the platform the app runs on (see the app's ContainerConfigurer).
    /// </summary>
    public abstract class PlatformMethods
    {
        private readonly IBuildConfig buildConfig;

        protected PlatformMethods(IBuildConfig buildConfig)
        {
            this.buildConfig = buildConfig;
        }

        /// <summary>
        /// The platform's name as the app reports it (user agent, multiplayer client id, activity
        /// platform; lower-cased in AR asset names).
        /// </summary>
        public static string GetPlatform()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return "Windows";
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    return "MacOS";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.tvOS:
                    return "tvOS";
                default:
                    return Application.platform.ToString();
            }
        }

        public static string OperatingSystem() => SystemInfo.operatingSystem;

        public static string DeviceModel() => SystemInfo.deviceModel;

        /// <summary>
        /// Runs once when the app's services are set up.
        /// </summary>
        public virtual void Init()
        {
        }

        /// <summary>
        /// The app version followed by the build number ("4.8.0.1234"), or the version alone when
        /// the build has no number.
        /// </summary>
        public virtual string GetApplicationVersionWithBuild()
        {
            var build = buildConfig?.BuildNumber;
            return string.IsNullOrEmpty(build) ? Application.version : Application.version + "." + build;
        }

        /// <summary>
        /// An id of this device that stays the same between runs.
        /// </summary>
        public virtual string DeviceId() => SystemInfo.deviceUniqueIdentifier;

        public virtual string MachineName() => SystemInfo.deviceName;

        /// <summary>
        /// Whether the platform asks the user for Bluetooth (location) permission before scanning.
        /// </summary>
        public virtual bool ShouldCheckLocationPermission() => false;

        public virtual bool CheckBluetoothPermission() => true;

        public virtual void AskBluetoothPermission()
        {
        }

        public virtual void BringAppWindowToFront()
        {
        }
    }
}
