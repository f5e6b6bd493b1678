/*
 * Supplies analytics settings that are fixed once at construction. The client id is the device id,
 * and the app name is platform-specific. The app version, JSON formatting flag and Snowplow
 * endpoint come from AppConfig, while the namespace, app code and app id are constants. Every
 * property is read-only, so later changes to AppConfig are not picked up by an existing instance.
 */
using System;
using JetBrains.Annotations;
using PeldaRia.Analytics;
using Sydenor.Backend.PlatformSpecific;
using Sydenor.Backend.Settings;
using PeldaRia.Common;

namespace Sydenor.Backend.AnalyticsNew.Common
{
    [UsedImplicitly]
    public class BasicAnalyticConfig : IAnalyticConfig
    {
        private const string AnalyticAppName = "SYDENOR-AR";
        private const string AnalyticAppCode = "ROUVYAPP";
        private const string AnalyticNamespace = "sydenor-app-ar-main";
        private const string AnalyticsAppId = "app";
        
        public BasicAnalyticConfig(PlatformMethods platformMethods)
        {
            ClientId = platformMethods.DeviceId();
            // The constant name goes through the runtime platform's ToAppAnalyticValue, so the
            // reported app name depends on the platform the app runs on.
            AppNameType = Platform.RuntimePlatform.ToAppAnalyticValue(AnalyticAppName);
            AppVersion = AppConfig.Version;
            ForceNiceJson = AppConfig.Storage.StorageNiceJson;
            SnowplowEndpoint = AppConfig.Services.SnowplowEndpoint;
            EventNamespace = AnalyticNamespace;
            AppCode = AnalyticAppCode;
        }
        
        /// <summary>
        /// Not neeed anymore - deprecated after GA analytics removal.
        /// </summary>
        [Obsolete("Not neeed anymore - deprecated after GA analytics removal.")]
        public Uri AnalyticServiceUrl { get; }
        public string SnowplowEndpoint { get; }
        public string EventNamespace { get; }
        public string ClientId { get; }
        public string AppNameType { get; }
        public string AppCode { get; }
        public string AppVersion { get; }
        public bool ForceNiceJson { get; }
        public string AppId => AnalyticsAppId;
    }
}
