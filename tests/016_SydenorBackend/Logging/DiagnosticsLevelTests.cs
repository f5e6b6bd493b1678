/*
 * Checks that a stored diagnostics level survives a change to an unrelated feature flag and is
 * read by the next MetricManager. The config points storage at a fresh temporary folder, and
 * diagnostics are stored as enabled at the Metrics level. One manager handles a change to another
 * flag. A second manager built on the same storage must then create the basic multiplayer metrics
 * manager.
 */
using System;
using System.IO;
using Caliburn.Micro;
using Sydenor.Backend.FeatureFlags.Messages;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Multiplayer.Metrics.Basic;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Storage;
using Sydenor.Tests.SydenorUI;
using Xunit;

namespace Sydenor.Tests.Backend.Logging
{
    /// <summary>
    /// The diagnostics level MetricManager keeps in the app's storage from the feature flags, and
    /// reads again on the next start.
    /// </summary>
    [Collection("EngineLoop")]
    public class DiagnosticsLevelTests : IDisposable
    {
        /// <summary>
        /// A new folder for each test instance, deleted with its contents in Dispose.
        /// </summary>
        private readonly string dataDir = Path.Combine(Path.GetTempPath(), "sydenor-diagnostics-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dataDir))
                Directory.Delete(dataDir, true);
        }

        [Fact]
        public void AnotherFlagChangingLeavesTheStoredLevelForTheNextStart()
        {
            AppConfig.LoadForTests($"DataDir = {dataDir}\nDiagnosticsLevel = 0\nDiagnosticsLevelDebug = 0\nDiagnosticsLevelDev = 0");
            // IoC answers only IEventAggregator, with a new instance on each call, and null for
            // every other type.
            IoC.GetInstance = (type, key) => type == typeof(IEventAggregator) ? new EventAggregator() : null;
            var storage = new StorageManager(new DummyMetricManager());
            // Stores the level before any manager is built, as a previous run would have left it.
            new LogMetricDao(storage).Save(new DiagnosticInternalData { Enabled = true, Level = DiagnosticsLevelType.Metrics });
            IHandle<FeatureFlagChangedMessage> running = new MetricManager(null, Fake.Of<ILoggingManager>(), storage, null);

            running.Handle(new FeatureFlagChangedMessage("tileViewAnalytics", false, true));

            var nextStart = new MetricManager(null, Fake.Of<ILoggingManager>(), storage, null);
            Assert.IsType<BasicMultiplayerMetricsManager>(nextStart.CreateMultiplayerMetricsManager());
        }
    }
}
