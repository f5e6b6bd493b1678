/*
 * Decides from a diagnostics level whether logging monitoring and metric collection run, and hands
 * out real or no-op metric helpers to match. The constructor reads the level once: a non-None
 * value from AppConfig wins, and otherwise the level stored through LogMetricDao is used. When
 * metrics are off, each factory returns an Off or Dummy object with the same interface, so callers
 * never check the level themselves. The two feature flag handlers only write a new level to
 * storage. Because the level field is readonly, the running instance keeps the level it started
 * with.
 */
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Multiplayer.Metrics;
using Sydenor.Backend.Multiplayer.Metrics.Basic;
using Sydenor.Backend.Multiplayer.Metrics.Dummy;
using PeldaRia.Logging;
using PeldaRia.Utils.Performance;
using PeldaRia.Utils.Clocks;
using System;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.FeatureFlags.Messages;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Storage;

namespace Sydenor.Backend.Logging.Metrics.Common
{
   [UsedImplicitly]
   public class MetricManager : EventAggregatorSubscriber, IMetricManager,
      IHandle<FeatureFlagChangedMessage>,
      IHandle<FeatureFlagManagerInitializedMessage>
   {
      private static readonly ILogger Log = SydenorLogger.GetLogger();

      private readonly ILoggingMetadataManager metadataManager;
      private readonly ILogMetricDao dao;
      private readonly IMetricSender metricSender;
      /// <summary>
      /// Fixed at construction; every factory method and both enablement checks read it.
      /// </summary>
      private readonly DiagnosticsLevelType level;
      private readonly IClock clock;

      public MetricManager(
         ILoggingMetadataManager metadataManager,
         ILoggingManager loggingManager,
         IStorageManager storageManager,
         IClock clock,
         IMetricSender metricSender = null
      )
      {
         this.metadataManager = metadataManager;
         // Without an injected sender, metrics are sent through the logger.
         this.metricSender = metricSender ?? new LogMetricSender();
         this.clock = clock;
         // Created before GetDiagnosticsLevel runs, because that method reads through it and may
         // write through it.
         dao = new LogMetricDao(storageManager);
         level = GetDiagnosticsLevel();
         if (IsEnabledLogging)
         {
             // Any level other than None turns monitoring on at that level.
             loggingManager.EnableMonitoring(level);
         }
      }

      public IMetricDataCollector CreateFpsMetricCollector(IFpsCounter fpsCounter) =>
         AreEnabledMetrics
            ? new FpsMetricDataCollector(metadataManager, metricSender, fpsCounter)
            : new DummyMetricDataCollector();

      private bool IsEnabledLogging => level != DiagnosticsLevelType.None;

      /// <summary>
      /// Only Metrics and Debug enable the metric scopes and FPS collection; Warn and Info enable
      /// logging alone.
      /// </summary>
      private bool AreEnabledMetrics => level is DiagnosticsLevelType.Metrics or DiagnosticsLevelType.Debug;

      public IDurationLogScope CreateDurationMetricScope(LogEventBuilder leb,
         [CallerMemberName] string memberName = "") => AreEnabledMetrics
         ? new DurationLogScope(leb, memberName)
         : new OffDurationLogScope();

      public IHttpDurationLogScope CreateHttpDurationMetricScope(LogEventBuilder leb,
         [CallerMemberName] string memberName = "") => AreEnabledMetrics
         ? new HttpDurationLogScope(leb, memberName)
         : new OffHttpDurationLogScope();

      public IIntervalDurationLogScope CreateIntervalDurationScope(LogEventBuilder leb,
         [CallerMemberName] string memberName = "") => AreEnabledMetrics
         ? new IntervalDurationLogScope(leb, memberName)
         : new OffIntervalDurationLogScope();

      public IMultiplayerMetricsManager CreateMultiplayerMetricsManager()
      {
         // An ordering comparison, so every enum value ordered at or above Metrics gets the basic
         // manager.
         return level >= DiagnosticsLevelType.Metrics
            ? new BasicMultiplayerMetricsManager(clock)
            : new DummyMultiplayerMetricsManager();
      }

      private DiagnosticsLevelType GetDiagnosticsLevel()
      {
         var levelFromAppConfig = GetDiagnosticsLevelFromAppConfig();

         // A level set in AppConfig overrides the stored one, but a None there falls through to
         // storage.
         if (levelFromAppConfig != DiagnosticsLevelType.None)
         {
            return levelFromAppConfig;
         }

         var data = dao.Load();

         // Stored data marked enabled but with no level is upgraded to Metrics and saved, so later
         // loads see Metrics directly.
         if (data.Enabled && data.Level == DiagnosticsLevelType.None)
         {
            data.Level = DiagnosticsLevelType.Metrics;
            dao.Save(data);
         }

         return data.Level;
      }

      private void SaveNewLevel(DiagnosticsLevelType newLevel)
      {
         var data = dao.Load();
         var isEnabled = newLevel != DiagnosticsLevelType.None;

         // Writes only when the level or the derived enabled flag differs. For example, moving
         // from Info to None stores Enabled false and Level None, while None to None writes
         // nothing.
         if (data.Level != newLevel || data.Enabled != isEnabled)
         {
            data.Enabled = isEnabled;
            data.Level = newLevel;
            this.dao.Save(data);
         }
      }

      private static DiagnosticsLevelType GetDiagnosticsLevelFromAppConfig()
      {
         try
         {
            // The configured value is cast to the enum. If that throws, a warning is logged and
            // None is returned, so the stored level decides.
            return (DiagnosticsLevelType)AppConfig.Monitoring.DiagnosticsLevel;
         }
         catch (Exception ex)
         {
            Log.Warn(ex, "Cannot convert AppConfig:{AppConfigName} = {AppConfigValue} to DiagnosticLevel",
               nameof(AppConfig.Monitoring.DiagnosticsLevel), AppConfig.Monitoring.DiagnosticsLevel);
            return DiagnosticsLevelType.None;
         }
      }

      #region Handlers

      void IHandle<FeatureFlagChangedMessage>.Handle(FeatureFlagChangedMessage message)
      {
         // Only a change to the diagnostics level flag is saved; other flags leave the stored
         // level as it was.
         var levelString = DiagnosticsLevelType.None;

         if (message.Flag.IsFeatureFlag(FeatureFlag.DiagnosticsLevel))
         {
            // Matching ignores case. A null or unrecognised value maps to None, which saves
            // diagnostics as disabled.
            levelString = message.NewAsString?.ToLower() switch
            {
               "warn" => DiagnosticsLevelType.Warn,
               "info" => DiagnosticsLevelType.Info,
               
               "metrics" => DiagnosticsLevelType.Metrics,
               "debug" => DiagnosticsLevelType.Debug,

               _ => DiagnosticsLevelType.None
            };

            SaveNewLevel(levelString);
         }
      }

      void IHandle<FeatureFlagManagerInitializedMessage>.Handle(FeatureFlagManagerInitializedMessage _)
      {
         // Resolved from the IoC container when this message arrives. If no instance is returned,
         // the stored level is left unchanged.
         var featureFlagManager = IoC.Get<IFeatureFlagManager>();
         if (featureFlagManager == null)
         {
            Log.Warn($"Failed to get instance of {typeof(IFeatureFlagManager)} from IoC.");
            return;
         }

         var ffString = featureFlagManager.GetString(FeatureFlag.DiagnosticsLevel);

         DiagnosticsLevelType levelString;
         // Same mapping as the change handler: case is ignored, and anything unknown or null
         // becomes None.
         switch (ffString?.ToLower())
         {
            case "warn":
               levelString = DiagnosticsLevelType.Warn;
               break;
            case "info":
               levelString = DiagnosticsLevelType.Info;
               break;
            case "metrics":
               levelString = DiagnosticsLevelType.Metrics;
               break;
            case "debug":
               levelString = DiagnosticsLevelType.Debug;
               break;
            default:
               levelString = DiagnosticsLevelType.None;
               break;
         }
      
         // Syncs storage with the flag's current value. Stored levels are only read when a
         // MetricManager is constructed.
         SaveNewLevel(levelString);
      }

      #endregion
   }
}
