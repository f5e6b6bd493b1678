/*
 * Sets up app-wide error capture and the runtime switch to shipping logs to Datadog. The
 * constructor runs Init, which gets loggers, hooks TaskScheduler.UnobservedTaskException and hooks
 * Unity's threaded log callback so Unity exceptions become NLog error events. EnableMonitoring
 * adds a target named "datadog" and two rules to the live NLog configuration. DataDogEnabled
 * detects that target by name, so monitoring is added at most once per configuration. Close
 * unhooks Unity and flushes and shuts down NLog; the metadata methods forward to
 * loggingMetadataManager.
 */
using System.Threading.Tasks;
using Sydenor.Backend.Logging.Datadog;
using Sydenor.Backend.Logging.Datadog.V2.Model;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Logging.Startup;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Utils.Training;
using PeldaRia.Configurations;
using PeldaRia.Utils;
using NLog;
using NLog.Config;
using NLog.Filters;
using NLog.Targets;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sydenor.Backend.Logging
{
    public class LoggingManager : ILoggingManager
    {
        /// <summary>
        /// Used as the name in the warning logged for disposed MobileAuthenticatedStream
        /// exceptions.
        /// </summary>
        public const string TaskSchedulerUnhandledException = "TaskScheduler UnhandledException";
        /// <summary>
        /// Loggers matching this pattern are routed at Info and above by a final rule, whatever
        /// level monitoring was enabled with.
        /// </summary>
        private const string TelemetryLoggerNamePattern = "Telemetry.*";
        private const string StartupTelemetryLoggerName = "Telemetry.Startup";
        private readonly ILoggingMetadataManager loggingMetadataManager;
        private readonly IDeviceStorageErrorReporter storageErrorReporter;
        private NLog.ILogger log;
        private NLog.ILogger startupLog;
        private bool initialized = false;
        private IBuildConfig buildConfig;

        public LoggingManager(IBuildConfig config,
                              ILoggingMetadataManager loggingMetadataManager,
                              IDeviceStorageErrorReporter storageErrorReporter)
        {
            this.loggingMetadataManager = loggingMetadataManager;
            this.storageErrorReporter = storageErrorReporter;
            Init(config);
        }

        private void Init(IBuildConfig config)
        {
            // A second call returns here, so handlers are not subscribed again for this instance.
            if (initialized)
            {
                return;
            }

            initialized = true;
            this.buildConfig = config;
            log = global::PeldaRia.Logging.SydenorLogger.GetLogger(typeof(LoggingManager));
            startupLog = LogManager.GetLogger(StartupTelemetryLoggerName);
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            // Removing before adding leaves exactly one subscription of this instance's handler.
            Application.logMessageReceivedThreaded -= LogMessageHandler;
            Application.logMessageReceivedThreaded += LogMessageHandler;
        }

        private void LogMessageHandler(string condition, string stacktrace, LogType type)
        {
            // Only LogType.Exception is forwarded; Unity errors, warnings and plain logs are
            // ignored here.
            if (type != LogType.Exception) return;
            var logEventBuilder = log.ForErrorEvent().Message(condition);
            // The stack trace string travels as an exception on the event. An empty trace leaves a
            // message-only error.
            if (!string.IsNullOrEmpty(stacktrace))
                logEventBuilder.Exception(new UnityUnhandledException(condition, stacktrace));
            logEventBuilder.Log();
        }

        public void SetScreenName(string screen)
        {
            loggingMetadataManager.SetScreen(screen);
        }

        public void SetActivityMetadata(TrainingPrepareSettingsData settings)
        {
            loggingMetadataManager.SetActivity(settings);
        }

        public void Close()
        {
            // Unity messages are unhooked first; failures from flushing or shutting down NLog are
            // swallowed.
            Application.logMessageReceivedThreaded -= LogMessageHandler;
            try
            {
                LogManager.Flush();
                LogManager.Shutdown();
            }
            catch
            {
                //ignore
            }
        }

        public void FinishActivity()
        {
            loggingMetadataManager.FinishActivity();
        }

        public void EnableMonitoring(DiagnosticsLevelType level)
        {
            // None, or a datadog target already present, makes this a no-op, so the level cannot
            // be changed after the first enable.
            if (level == DiagnosticsLevelType.None || DataDogEnabled)
            {
                return;
            }

            loggingMetadataManager.SetLoggingLevelTag(level);

            // Events are sent in batches of 20, with a 20 000 ms task delay.
            DataDogTarget target = new DataDogTarget
            {
                ApiKey = AppConfig.Secret.DatadogApiKey,
                Layout = DataDogTarget.CreateDefaultLayout(),
                BatchSize = 20,
                IncludeGdc = true,
                TaskDelayMilliseconds =
                    (int)TimeSpan.FromSeconds(20).TotalMilliseconds
            };

            LogManager.Configuration.AddTarget("datadog", target);
            // Covers all loggers from the chosen level up to Fatal; for example, Warn passes Warn,
            // Error and Fatal.
            LoggingRule loggingRule = new LoggingRule("*", level.ToLogLevel(), LogLevel.Fatal, target)
            {
                FilterDefaultAction = FilterResult.Log,
                Filters =
                {
                    new WhenRepeatedFilter
                    {
                        // Events with the same rendered text within 30 s are dropped and counted
                        // in RepeatedCount. A UTC timestamp is added only when sydenor_duration is
                        // set, so timed events render differently and are not collapsed.
                        Layout = @"${level} ${logger} ${message} ${all-event-properties} ${when:when='${event-properties:item=sydenor_duration}'!='':inner=${date:universalTime=true:format=o} }",
                        TimeoutSeconds = 30,
                        Action = FilterResult.Ignore,
                        FilterCountPropertyName = "RepeatedCount",
                        FilterCountMessageAppendFormat = " | Repeated count: {0}"
                    }
                }
            };

            // Rules run in list order, so this final rule is added first. Telemetry events stop
            // here and skip the repeat filter and the general rule.
            LogManager.Configuration.LoggingRules.Add(new LoggingRule(TelemetryLoggerNamePattern, LogLevel.Info, LogLevel.Fatal, target)
            {
                Final = true
            });
            LogManager.Configuration.LoggingRules.Add(loggingRule);
            // Reload applies the new rules; ReconfigExistingLoggers makes loggers that already
            // exist pick them up.
            LogManager.Configuration.Reload();
            LogManager.ReconfigExistingLoggers();
        }

        public void ReportStartupTelemetry(IReadOnlyDictionary<string, object> startupPayload)
        {
            // A null or empty payload logs nothing.
            if (startupPayload == null || startupPayload.Count == 0)
            {
                return;
            }

            // The whole payload is one "startup" property on an Info event from the
            // Telemetry.Startup logger.
            startupLog.ForInfoEvent()
                .Message("App startup completed")
                .Property("startup", startupPayload)
                .Log();
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Each inner exception is handled separately. One storage-full error marks the whole
            // aggregate observed and logs a warning; every other inner exception goes to the
            // overload below.
            foreach (Exception innerException in e.Exception.InnerExceptions)
            {
                if (storageErrorReporter.TryReport(innerException))
                {
                    e.SetObserved();
                    log.Warn(
                        innerException,
                        "Device is out of storage: {Message}",
                        innerException.StrictToString());
                }
                else
                {
                    TaskScheduler_UnobservedTaskException(sender, innerException);
                }
            }
        }

        private void TaskScheduler_UnobservedTaskException(object sender, Exception ex)
        {
            // Disposed-object exceptions whose message mentions MobileAuthenticatedStream are
            // logged as warnings; any other exception is logged as an error with the sender.
            if (ex is ObjectDisposedException
                && ex.Message != null
                && ex.Message.Contains("MobileAuthenticatedStream"))
            {
                log.Warn(
                    ex,
                    "{Name}: {Message}",
                    TaskSchedulerUnhandledException,
                    ex.StrictToString());
                return;
            }

            log.Error(
                ex,
                "Caught unobserved exception! [Exception: {Message}, Sender: {Sender}]",
                ex.StrictToString(),
                sender);
        }

        /// <summary>
        /// Reads the global NLog configuration, so its result is shared by every instance.
        /// </summary>
        private static bool DataDogEnabled => LogManager.Configuration.AllTargets.Any(x => x.Name == "datadog");

        public void HandlePreviousAppCrash()
        {
            // RemoveAll clears Unity's stored crash reports so the same crash is not reported on
            // the next launch. Warn-level monitoring is enabled if it is off, so that the Fatal
            // entry below is shipped.
            CrashReport lastReport = CrashReport.lastReport;
            if (lastReport == null) return;
            CrashReport.RemoveAll();
            if (!DataDogEnabled)
            {
                EnableMonitoring(DiagnosticsLevelType.Warn);
            }
            log.Fatal("App crash at time: {Time} and with text: {CrashText}", lastReport.time, lastReport.text);
        }
    }
}
