/*
 * Sends analytic events to a Snowplow collector. The constructor builds an emitter and a tracker,
 * seeds the tracker with the current subject and session, and subscribes to the subject factory
 * and session manager so later changes reach the tracker. Each published event goes through the
 * event processor and is tracked if that produced a Snowplow event. It is then optionally logged
 * as JSON and returned to the event pool. Publishing runs synchronously and reports the outcome
 * through an already completed task. Dispose unsubscribes and stops tracking and emitting.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Newtonsoft.Json;
using NLog;
using PeldaRia.Analytics.Model;
using PeldaRia.Configurations;
using PeldaRia.Logging;
using SnowplowTracker;
using SnowplowTracker.Emitters;
using SnowplowTracker.Enums;
using SnowplowTracker.Storage;
using DevicePlatforms = SnowplowTracker.Enums.DevicePlatforms;
using HttpMethod = SnowplowTracker.Enums.HttpMethod;

namespace PeldaRia.Analytics.Snowplow
{
    [UsedImplicitly]
    public class SnowplowAnalyticEventPublisher : IAnalyticEventPublisher, IDisposable
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private static readonly ILogger AnalyticsLog = SydenorLogger.GetLogger("Analytics");

        /// <summary>
        /// This serializer is used only for debug logging. Reference loops are skipped and every
        /// serialization error is marked handled, so awkward object graphs produce partial JSON
        /// instead of an exception.
        /// </summary>
        private static readonly JsonSerializer LogSerializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Error = delegate(object _, Newtonsoft.Json.Serialization.ErrorEventArgs args) { args.ErrorContext.Handled = true; }
        });

        // Application id platform constants
        private const string ApplicationId = "{0}-{1}-{2}";
        /// <summary>
        /// These constants fill the platform slot of the application id. For example, a dev
        /// environment, app id "game" and a Windows build give "dev-game-win".
        /// </summary>
        private const string OsxAppIdPlatform = "osx";
        private const string WinAppIdPlatform = "win";
        private const string AndroidAppIdPlatform = "android";
        private const string IphoneAppIdPlatform = "ios";
        private const string AppleTvAppIdPlatform = "tvos";
        private const string OtherAppIdPlatform = "other";

        // Application id environment constants
        private const string DevEnvironment = "dev";
        private const string ProdEnvironment = "prod";

        // Store event id database name
        private const string EmitterDatabaseDebugFile = "snowplow_events_lite_debug.db";

        private readonly IEmitter emitter;
        private readonly Tracker tracker;

        private readonly ISnowplowEventProcessor eventProcessor;
        private readonly ISnowplowUserSubjectFactory subjectFactory;
        private readonly ISnowplowUserSessionManager snowplowUserSessionManager;
        private readonly IAnalyticConfig config;
        private readonly IAnalyticEventPool eventPool;

        public SnowplowAnalyticEventPublisher(IAnalyticConfig config,
            IBuildConfig buildConfig,
            ISnowplowEventProcessor eventProcessor,
            ISnowplowUserSubjectFactory subjectFactory,
            ISnowplowUserSessionManager snowplowUserSessionManager,
            IAnalyticEventPool eventPool)
        {
            this.config = config;
            this.eventProcessor = eventProcessor;
            this.subjectFactory = subjectFactory;
            this.snowplowUserSessionManager = snowplowUserSessionManager;
            this.eventPool = eventPool;

            // Turns off the Snowplow library's own logging before the emitter and tracker are
            // created.
            SnowplowTracker.Log.Off();

            //Create emitter
            emitter = CreateEmitter(buildConfig, config.SnowplowEndpoint);

            //Create snowplow trackers
            var platformGroup = GetPlatformGroup();
            // The tracker starts with the subject and session that exist now; the handlers
            // subscribed below keep them current afterwards.
            tracker = new Tracker(emitter,
                config.EventNamespace, GetApplicationId(buildConfig),
                subjectFactory.GetSubject(),
                snowplowUserSessionManager.GetSession(),
                platformGroup,
                true, false, false);

            subjectFactory.SubjectChanged += SubjectFactoryOnSubjectChanged;
            this.snowplowUserSessionManager.SessionChanged += SnowplowUserSessionManagerOnSessionChanged;
            // Both subscriptions are in place before tracking starts.
            tracker.StartEventTracking();
        }

        private void SnowplowUserSessionManagerOnSessionChanged(object sender, EventArgs e)
        {
            tracker.SetSession(snowplowUserSessionManager.GetSession());
        }

        /// <summary>
        /// The work runs synchronously on the caller's thread. The returned task is already
        /// completed, and its result is false when processing or tracking threw.
        /// </summary>
        public Task<bool> PublishAsync(AnalyticEvent ae)
        {
            try
            {
                PublishEventInternal(ae);
                return Task.FromResult(true);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Analytic event publishing failed");
                return Task.FromResult(false);
            }
        }

        /// <summary>
        /// Events are handled in order, and handling stops at the first exception. Earlier events
        /// stay tracked, later ones are not published, and the result is false. Null entries are
        /// skipped.
        /// </summary>
        public Task<bool> PublishAllAsync(IEnumerable<AnalyticEvent> events)
        {
            try
            {
                foreach (var ae in events)
                {
                    PublishEventInternal(ae);
                }
                return Task.FromResult(true);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Analytic events publishing failed");
                return Task.FromResult(false);
            }
        }

        /// <summary>
        /// Unsubscribing first stops subject or session changes from reaching a tracker that is
        /// being stopped. Any failure is logged and swallowed, so disposal does not throw.
        /// </summary>
        public void Dispose()
        {
            try
            {
                subjectFactory.SubjectChanged -= SubjectFactoryOnSubjectChanged;
                snowplowUserSessionManager.SessionChanged -= SnowplowUserSessionManagerOnSessionChanged;
                tracker?.StopEventTracking();
                emitter?.Stop();
            }
            catch (Exception e)
            {
                Log.Warn(e, "Snowplow event publisher disposing error");
            }
        }

        private void SubjectFactoryOnSubjectChanged(object sender, EventArgs e)
        {
            tracker.SetSubject(subjectFactory.GetSubject());
        }

        /// <summary>
        /// A null result from the processor means nothing is tracked, but the event is still logged
        /// and returned to the pool. Because the event is returned to the pool here, callers must
        /// not use it after publishing. If Process or Track throws, the event is not returned and
        /// the exception reaches the calling Publish method.
        /// </summary>
        private void PublishEventInternal(AnalyticEvent ae)
        {
            if (ae == null)
            {
                return;
            }

            var spEvent = eventProcessor.Process(ae);
            if (spEvent != null)
            {
                tracker.Track(spEvent);
            }

            // The event is serialized only when debug logging is on.
            if (AnalyticsLog.IsDebugEnabled)
            {
                AnalyticsLog.Debug("SNOWPLOW: event {Name} was sent with body: {Body}", ae.Name, SerializeForLog(ae));
            }

            eventPool.Return(ae);
        }

        private static string SerializeForLog(AnalyticEvent ae)
        {
            try
            {
                using var sw = new StringWriter(CultureInfo.InvariantCulture);
                LogSerializer.Serialize(sw, ae);
                return sw.ToString();
            }
            catch (Exception ex)
            {
                return "<not serializable: " + ex.Message + ">";
            }
        }

        /// <summary>
        /// Checks run in order, so a platform flagged as both mobile and tvOS reports Mobile.
        /// Anything not matched reports General.
        /// </summary>
        private static DevicePlatforms GetPlatformGroup()
        {
            //Enum.DevicePlatforms - https://snowplow.github.io/snowplow-dotnet-tracker/csharp-tracker/html/Enums/DevicePlatforms.html
            if (global::PeldaRia.Common.Platform.IsMobile)
            {
                return DevicePlatforms.Mobile;
            }

            if (global::PeldaRia.Common.Platform.IsTvOs)
            {
                return DevicePlatforms.ConnectedTV;
            }

            if (global::PeldaRia.Common.Platform.IsDesktop)
            {
                return DevicePlatforms.Desktop;
            }

            return DevicePlatforms.General;
        }

        /// <summary>
        /// Desktop builds try a file-backed event store, using a separate debug database file in
        /// dev environments. If creating it throws, the warning is logged and control falls through
        /// to the in-memory store that every other platform uses.
        /// </summary>
        private static IEmitter CreateEmitter(IBuildConfig buildConfig, string endpoint)
        {
            //Try to create emitter with persisted event store
            if (global::PeldaRia.Common.Platform.IsDesktop)
            {
                try
                {
                    if (IsDevEnvironment(buildConfig))
                    {
                        return new AsyncEmitter(endpoint, HttpProtocol.HTTPS, HttpMethod.POST, 500, 52000, 52000,
                            new EventStore(EmitterDatabaseDebugFile, true));
                    }

                    return new AsyncEmitter(endpoint, HttpProtocol.HTTPS, HttpMethod.POST, 500, 52000, 52000,
                        new EventStore("snowplow_events_lite.db", true));

                }
                catch (Exception ex)
                {
                    Log.Warn(ex, "Cannot create new instance of snowplow emitter (with persisted event store), cause: {Message}", ex.Message);
                    Log.Info("Trying to create emitter with in-memory event store");
                }
            }

            return new AsyncEmitter(endpoint, HttpProtocol.HTTPS, HttpMethod.POST, 500, 52000, 52000, new InMemoryEventStore(10000));
        }

        private string GetApplicationId(IBuildConfig buildConfig)
        {
            return string.Format(ApplicationId, GetEnvironment(buildConfig), config.AppId, GetPlatform());
        }

        private static string GetEnvironment(IBuildConfig buildConfig)
        {
            return IsDevEnvironment(buildConfig) ? DevEnvironment : ProdEnvironment;
        }

        /// <summary>
        /// A debug build, the editor or the system dev flag each counts as dev. Dev selects both
        /// the "dev" application id prefix and the debug database file.
        /// </summary>
        private static bool IsDevEnvironment(IBuildConfig buildConfig)
        {
            return buildConfig.IsDebug || buildConfig.IsEditor || SystemConfig.IsDev;
        }

        /// <summary>
        /// Editor and player on the same OS share a suffix; unlisted platforms such as LinuxPlayer
        /// use "other".
        /// </summary>
        private static string GetPlatform()
        {
            return global::PeldaRia.Common.Platform.RuntimePlatform switch
            {
                UnityEngine.RuntimePlatform.OSXEditor => OsxAppIdPlatform,
                UnityEngine.RuntimePlatform.OSXPlayer => OsxAppIdPlatform,
                UnityEngine.RuntimePlatform.WindowsPlayer => WinAppIdPlatform,
                UnityEngine.RuntimePlatform.WindowsEditor => WinAppIdPlatform,
                UnityEngine.RuntimePlatform.IPhonePlayer => IphoneAppIdPlatform,
                UnityEngine.RuntimePlatform.Android => AndroidAppIdPlatform,
                UnityEngine.RuntimePlatform.tvOS => AppleTvAppIdPlatform,
                _ => OtherAppIdPlatform,
            };
        }
    }
}
