/*
 * Builds the Snowplow context entities attached to tracked events. Three base contexts (platform,
 * application, device) are built once in the constructor from Unity's SystemInfo and the analytics
 * config, so their values stay fixed for the object's lifetime. Custom contexts are registered and
 * unregistered at runtime. GetCustomContext filters them by event name and appends the base
 * contexts, and the event processor attaches that list to each event. Keys of unregistered
 * contexts go back to the shared context pool.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using NLog;
using PeldaRia.Analytics.Model;
using PeldaRia.Common;
using PeldaRia.Logging;
using SnowplowTracker.Payloads;
using SnowplowTracker.Payloads.Contexts;
using UnityEngine;

namespace PeldaRia.Analytics.Snowplow
{
    [UsedImplicitly]
    public class BasicSnowplowContextFactory : ISnowplowContextFactory
    {
        private const string ApplicationContextSchemaId = "iglu:com.sydenor/application-context/jsonschema/1-0-4";
        private const string DeviceContextSchemaId = "iglu:com.sydenor/device_context/jsonschema/1-1-0";

        private static readonly ILogger AnalyticsLog = SydenorLogger.GetLogger("Analytics");

        private readonly IAnalyticConfig analyticConfig;
        /// <summary>
        /// Keyed by the registered AnalyticContext itself, so registering the same key again
        /// replaces its converted context. The concurrent dictionary lets registration and event
        /// processing run on different threads.
        /// </summary>
        private readonly IDictionary<AnalyticContext, IContext> customContexts;
        private readonly IContext[] baseContexts;
        private readonly IAnalyticContextPool contextPool;

        public BasicSnowplowContextFactory(IAnalyticContextPool contextPool, IAnalyticConfig analyticConfig)
        {
            this.contextPool = contextPool;
            this.analyticConfig = analyticConfig;
            customContexts = new ConcurrentDictionary<AnalyticContext, IContext>();
            baseContexts = new[] { CreatePlatformContext(), CreateApplicationContext(), CreateDeviceContext() };
        }

        /// <summary>
        /// A context whose ApplyForEvents is empty applies to every event; otherwise it applies
        /// only to the listed names. The base contexts always come last. A new list is built on
        /// each call, so callers may add to it without changing shared state.
        /// </summary>
        public List<IContext> GetCustomContext(string eventName)
        {
            var contexts = customContexts
                .Where(g => g.Key.ApplyForEvents.Count == 0 || g.Key.ApplyForEvents.Contains(eventName))
                .Select(i => i.Value)
                .ToList();

            contexts.AddRange(baseContexts);
            return contexts;
        }

        /// <summary>
        /// The context is converted once, at registration. Later changes to its Parameters are not
        /// reflected unless it is registered again.
        /// </summary>
        public void RegisterContext(AnalyticContext context)
        {
            var ctx = ConvertContext(context);
            customContexts[context] = ctx;

            if (AnalyticsLog.IsDebugEnabled)
            {
                AnalyticsLog.Debug("Snowplow - New custom context: {Name} was registered: {Value}", context.Name,
                    ctx.GetJson());
            }
        }

        public void UnregisterContext(string contextName)
        {
            // When no name matches, FirstOrDefault yields a default pair whose Key is null, which
            // ends the call. If several registered contexts share a name, only the first one found
            // is removed.
            var key = customContexts.FirstOrDefault(cc => cc.Key.Name == contextName).Key;
            if (key == null)
            {
                return;
            }

            var removed = customContexts.Remove(key);
            // Only a context that was actually found goes back to the pool.
            contextPool.Return(key);
            AnalyticsLog.Debug("Snowplow - Context: {Name} was removed [{Result}]", contextName, removed);
        }

        private static IContext ConvertContext(AnalyticContext context)
        {
            return CreateAdhocContext(context.Name, context.Parameters, context.Version);
        }

        /// <summary>
        /// The schema URI is built from the name and version, for example name
        /// "app_element_context" with version "1-0-1". Parameters are copied into a new dictionary,
        /// and a null dictionary gives a context that carries only the schema.
        /// </summary>
        public static IContext CreateAdhocContext(string name, Dictionary<string, object> paramsValue,
            string version = "1-0-0")
        {
            var context = new GenericContext().SetSchema($"iglu:com.sydenor/{name}/jsonschema/{version}");

            if (paramsValue is {} parameters)
            {
                context.AddDict(new Dictionary<string, object>(parameters));
            }

            return context.Build();
        }

        /// <summary>
        /// Mobile builds report OS, model and manufacturer. They put the device identifier in the
        /// Android IDFA field on Android and in the Apple IDFV field on every other mobile
        /// platform. Non-mobile builds also report processor count and always mark the OS as
        /// 64-bit.
        /// </summary>
        private IContext CreatePlatformContext()
        {
            if (Platform.IsMobile)
            {
                var mobileContext = new MobileContext()
                    .SetOsType(GetMobileOsType())
                    .SetOsVersion(SystemInfo.operatingSystem)
                    .SetDeviceModel(SystemInfo.deviceModel)
                    .SetDeviceManufacturer(SystemInfo.deviceName);

                if (Platform.IsAndroid)
                {
                    mobileContext.SetAndroidIdfa(SystemInfo.deviceUniqueIdentifier);
                }
                else
                {
                    mobileContext.SetAppleIdfv(SystemInfo.deviceUniqueIdentifier);
                }

                return mobileContext.Build();
            }
            else
            {
                var desktopContext = new DesktopContext()
                    .SetDeviceManufacturer(SystemInfo.deviceName)
                    .SetOsType(GetDesktopOsType())
                    .SetOsVersion(SystemInfo.operatingSystem)
                    .SetDeviceModel(SystemInfo.deviceModel)
                    .SetDeviceProcessorCount(SystemInfo.processorCount)
                    .SetOsIs64Bit(true);

                return desktopContext.Build();
            }
        }

        private string GetMobileOsType()
        {
            if (Platform.IsAndroid)
            {
                return "Android";
            }
            if (Platform.IsIos)
            {
                return "iOS";
            }

            // Mobile platforms other than Android and iOS fall back to Unity's operating-system
            // family name.
            return SystemInfo.operatingSystemFamily.ToString();
        }

        private string GetDesktopOsType()
        {
            if (Platform.IsTvOs)
            {
                return "tvOS";
            }

            // Every case except tvOS falls back to Unity's operating-system family name.
            return SystemInfo.operatingSystemFamily.ToString();
        }

        /// <summary>
        /// GPU memory and dedicated status are computed once, here, through AnalyticsUtils.
        /// </summary>
        private static IContext CreateDeviceContext()
        {
            return new GenericContext()
                .SetSchema(DeviceContextSchemaId)
                .Add("device_unique_identifier", SystemInfo.deviceUniqueIdentifier)
                .Add("device_graphics_name", SystemInfo.graphicsDeviceName)
                .Add("device_processor_type", SystemInfo.processorType)
                .Add("gpu_memory", AnalyticsUtils.GetVideoMemoryGb())
                .Add("is_gpu_dedicated", AnalyticsUtils.IsGpuDedicated())
                .Build();
        }

        /// <summary>
        /// App code, version and client id are read from the config at construction, so later
        /// config changes are not picked up.
        /// </summary>
        private IContext CreateApplicationContext()
        {
            return new GenericContext()
                .SetSchema(ApplicationContextSchemaId)
                .Add("app_name", analyticConfig.AppCode)
                .Add("app_version", analyticConfig.AppVersion)
                .Add("client_id", analyticConfig.ClientId)
                .Build();
        }
    }
}
