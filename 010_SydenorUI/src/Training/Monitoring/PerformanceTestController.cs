/*
 * Runs a performance test alongside a training ride in a Unity scene. Awake takes the
 * DeviceSetManager from the IoC container, and Initialize must then be called. Initialize starts
 * the FPS measurer, records the start time and sets the simulator to a constant power of 200. Only
 * for route ids listed in TestRoutesTimeFrames, and only in a debug build, it also creates four
 * metric collectors and tags log metadata with a test id and the route. Update forwards each newly
 * recorded continuous sample to those collectors. When the object is destroyed, FinishTest logs
 * overall figures, writes CSV files on desktop, removes the tags and disposes the FPS measurer.
 */
using PeldaRia.UI.Performance.FpsMeasurer;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Logging.Common;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Logging.Metrics.PerformanceTest;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Utils.IO;
using PeldaRia.Common;
using PeldaRia.Configurations;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Units;
using UnityEngine;

namespace Sydenor.UI.Training.Monitoring
{
    public class PerformanceTestController : MonoBehaviour
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Maps a test route id to the window length in seconds that GeneratePerformanceTestId
        /// divides time into: 1200 seconds for route 95204 and 18000 for route 37098.
        /// </summary>
        private static readonly IDictionary<int, double> TestRoutesTimeFrames = new Dictionary<int, double>
        {
            [95204] = TimeSpan.FromMinutes(20).TotalSeconds,
            [37098] = TimeSpan.FromHours(5).TotalSeconds,
        };

        private DeviceSetManager deviceSetManager;

        private AvgFpsPerformanceTestMetricCollector avgFpsCollector;
        private LagsPerformanceTestMetricCollector lagsCollector;
        private MaxGpuMemoryPerformanceTestMetricCollector gpuMemoryCollector;
        private MaxTotalMemoryPerformanceTestMetricCollector totalMemoryCollector;
        private ILoggingMetadataManager loggingMetadataManager;
        private ITrainingFrameRateMonitoring frameRateMonitoring;
        private IBuildConfig buildConfig;
        private string performanceTestId;
        private int performanceTestRouteId;
        private VideoPlayerLogMetadata videoPlayerMetadata;
        /// <summary>
        /// Number of continuous samples already forwarded to the collectors; Update forwards only
        /// the samples past this index.
        /// </summary>
        private int metricsCollected;
        /// <summary>
        /// Set once in Initialize and shared by the test id, the log entry and both CSV file names,
        /// so the two files of one run carry the same stamp.
        /// </summary>
        private DateTime performanceTestStartTime;

        /// <summary>
        /// buildConfig is null until Initialize runs, so this is false before then and Update does
        /// nothing. Non-debug builds never count as a test route.
        /// </summary>
        private bool IsPerformanceTestRoute(int id) => TestRoutesTimeFrames.ContainsKey(id) && buildConfig?.IsDebug == true;

        private void Awake()
        {
            deviceSetManager = IoC.Get<DeviceSetManager>();
        }

        public void Initialize(
            int routeId,
            IBuildConfig buildConfig,
            ITrainingFrameRateMonitoring trainingFrameRateMonitoring
        )
        {
            // Set first because FinishTest treats a null frameRateMonitoring as a sign that
            // Initialize never ran, and then skips everything.
            frameRateMonitoring = trainingFrameRateMonitoring ?? throw new ArgumentNullException(nameof(trainingFrameRateMonitoring));
            this.buildConfig = buildConfig ?? throw new ArgumentNullException(nameof(buildConfig));
            frameRateMonitoring.InitFpsMeasurer();
            performanceTestRouteId = routeId;
            performanceTestStartTime = DateTimeUtils.Now;
            // The collectors and the tag manager are created only in this branch. On other routes
            // they stay null, and CollectContinuousMetric, SetPerformanceTestVideoPlayerMetadata
            // and FinishTest pass over them through null-conditional calls.
            if (IsPerformanceTestRoute(routeId))
            {
                loggingMetadataManager = new LoggingMetadataManager(buildConfig);
                var metricSender = new LogMetricSender();

                avgFpsCollector = new AvgFpsPerformanceTestMetricCollector(loggingMetadataManager, metricSender);
                lagsCollector = new LagsPerformanceTestMetricCollector(loggingMetadataManager, metricSender);
                gpuMemoryCollector = new MaxGpuMemoryPerformanceTestMetricCollector(loggingMetadataManager, metricSender);
                totalMemoryCollector = new MaxTotalMemoryPerformanceTestMetricCollector(loggingMetadataManager, metricSender);

                performanceTestId = GeneratePerformanceTestId(TestRoutesTimeFrames[performanceTestRouteId]);

                loggingMetadataManager.SetCustomTags(
                    new Dictionary<string, string>
                    {
                        ["performance_test_id"] = performanceTestId,
                        ["route"] = performanceTestRouteId.ToString(),
                    }
                );
            }

            // Runs on every route, not only on test routes.
            PrepareTestEnvironment();
        }

        public void Update()
        {
            if (IsPerformanceTestRoute(performanceTestRouteId))
            {
                // The early return skips frames that added no samples. Example: with 5 samples
                // already forwarded and 8 now in the list, Skip(5) forwards samples 5 to 7 and the
                // counter becomes 8.
                var metrics = frameRateMonitoring.ContinuousMetrics;
                if (metrics.Count <= metricsCollected)
                {
                    return;
                }

                metrics.Skip(metricsCollected).ForEach(CollectContinuousMetric);
                metricsCollected = metrics.Count;
            }
        }

        /// <summary>
        /// Call this method to set video player info for the next performance test.
        /// </summary>
        /// <remarks>
        /// Also, this method can be called in the middle of the performance test,
        /// if you need to change the video player in the middle of the test.
        /// </remarks>
        public void SetPerformanceTestVideoPlayerMetadata(VideoPlayerLogMetadata metadata)
        {
            // Stored even when no tag manager exists, because LogOverallPerformanceData writes it
            // into the overall log entry on every route.
            videoPlayerMetadata = metadata;

            // Tags are set only on test routes, where Initialize created loggingMetadataManager. A
            // later call sends the three video tags again with the new values, and the hardware
            // flag is written as lowercase "true" or "false".
            loggingMetadataManager?.SetCustomTags(
                new Dictionary<string, string>
                {
                    ["video_player"] = metadata.Name,
                    ["video_player_hw_acc"] = metadata.HardwareAccelerated.ToString().ToLower(),
                    ["video_player_quality"] = metadata.VideoQuality.ToString()
                }
            );
        }

        private void PrepareTestEnvironment()
        {
            deviceSetManager.SimulatorPower = 200;
            deviceSetManager.SimulatorConstantPower = true;
        }

        private void OnDestroy()
        {
            // Unity calls OnDestroy when the object is destroyed; in this class, this is the only
            // path that reaches FinishTest.
            FinishTest();
        }

        private void FinishTest()
        {
            // Null means Initialize never ran, so there is nothing to log, export or dispose.
            if (frameRateMonitoring == null)
            {
                return;
            }

            LogOverallPerformanceData();
            
            // Export happens on desktop for every initialized route, not only test routes; the
            // file name then marks the build as dev or prod.
            if (Platform.IsDesktop)
            {
                TryExportPerformanceTestMetrics();
            }
            
            // Lists all five tags that Initialize and SetPerformanceTestVideoPlayerMetadata can
            // add, whether or not the video tags were ever set.
            loggingMetadataManager?.TryRemoveCustomTags(
                new[]
                {
                    "performance_test_id",
                    "route",
                    "video_player",
                    "video_player_hw_acc",
                    "video_player_quality"
                }
            );

            // Disposed last because the log and the exports above read OverallMetrics and
            // ContinuousMetrics from the measurer. Afterwards ContinuousMetrics is null and
            // OverallMetrics is all zero.
            frameRateMonitoring?.DisposeFpsMeasurer();
        }

        private void LogOverallPerformanceData()
        {
            var info = frameRateMonitoring.OverallMetrics;
            // Without a measurer, OverallMetrics reports an average FPS of zero; in that case, and
            // for any other zero average, no entry is written.
            if (info.Fps == 0d)
            {
                return;
            }

            // The @ in the template makes NLog serialize the anonymous object's properties. Id
            // falls back to "-" on routes without a test id.
            Log.Info(
                "Performance Test - OverallMeasurements: {@Measurements}",
                new
                {
                    TimeStamp = performanceTestStartTime,
                    RouteId = performanceTestRouteId.ToString(),
                    VideoPlayerMetadata = videoPlayerMetadata,
                    Id = performanceTestId ?? "-",
                    Measurements = new
                    {
                        AvgFps = Format(info.Fps),
                        AvgMainThreadMs = Format(info.MainThreadMs),
                        AvgRenderThreadMs = Format(info.RenderThreadMs),
                        AvgGpuMs = Format(info.GpuMs),
                        AvgWaitForPresentMs = Format(info.WaitForPresentMs),
                        Lags = Format(info.Lags),
                        TotalGcCollections = Format(info.GcCollectionCount),
                        MaxGpuMemory = FormatMemory(info.GpuMemory),
                        MaxTotalMemory = FormatMemory(info.TotalMemory),
                        MaxTotalUsedMemory = FormatMemory(info.TotalUsedMemory),
                        MaxSystemUsedMemory = FormatMemory(info.SystemUsedMemory),
                        MaxGcUsedMemory = FormatMemory(info.GcUsedMemory),
                        MaxGcAllocatedPerSec = FormatMemory(info.GcAllocatedPerSec),
                    },
                }
            );
        }

        private void CollectContinuousMetric(FpsInfo info)
        {
            avgFpsCollector?.Append(info.Fps);
            lagsCollector?.Append(info.Lags);
            gpuMemoryCollector?.Append(info.GpuMemory);
            totalMemoryCollector?.Append(info.TotalMemory);
        }

        private bool TryExportPerformanceTestMetrics()
        {
            // The overall file is built before the continuous one, so an exception while building
            // it also skips the continuous file. Write errors do not reach here, because WriteCsv
            // catches its own.
            try
            {
                ExportOverallPerformanceTestMetrics();
                ExportContinuousPerformanceTestMetrics();

                return true;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "ExportPerformanceTestMetrics failed: {Message}", ex.StrictToString());
                return false;
            }
        }

        private void ExportContinuousPerformanceTestMetrics()
        {
            var continuousMetrics = frameRateMonitoring.ContinuousMetrics;
            // Null when no FPS measurer exists, in which case no continuous file is written.
            if (continuousMetrics == null)
            {
                return;
            }

            var testResultsFileName = GetTestResultsFileName("continuous");
            string[] header =
            {
                "Timestamp",
                "Fps",
                "MainThreadMs",
                "RenderThreadMs",
                "GpuMs",
                "WaitForPresentMs",
                "Lags",
                "GcCollections",
                "GpuMemory",
                "TotalMemory",
                "TotalUsedMemory",
                "SystemUsedMemory",
                "GcUsedMemory",
                "GcAllocatedPerSec",
            };
            var lines = new List<string> { string.Join(",", header) };
            foreach (var info in continuousMetrics)
            {
                // The column order must match the header above. Timestamp uses three decimals,
                // other numbers use one, and memory columns are in megabytes with two.
                string[] line =
                {
                    Format(info.Timestamp, 3),
                    Format(info.Fps),
                    Format(info.MainThreadMs),
                    Format(info.RenderThreadMs),
                    Format(info.GpuMs),
                    Format(info.WaitForPresentMs),
                    Format(info.Lags),
                    Format(info.GcCollectionCount),
                    FormatMemory(info.GpuMemory),
                    FormatMemory(info.TotalMemory),
                    FormatMemory(info.TotalUsedMemory),
                    FormatMemory(info.SystemUsedMemory),
                    FormatMemory(info.GcUsedMemory),
                    FormatMemory(info.GcAllocatedPerSec),
                };
                var lineToAdd = string.Join(",", line);
                lines.Add(lineToAdd);
            }

            WriteCsv(testResultsFileName, lines);
        }

        private void ExportOverallPerformanceTestMetrics()
        {
            var info = frameRateMonitoring.OverallMetrics;
            var overallFileName = GetTestResultsFileName("overall");
            string[] overallHeader =
            {
                "AvgFps",
                "AvgMainThreadMs",
                "AvgRenderThreadMs",
                "AvgGpuMs",
                "AvgWaitForPresentMs",
                "Lags",
                "TotalGcCollections",
                "MaxGpuMemory",
                "MaxTotalMemory",
                "MaxTotalUsedMemory",
                "MaxSystemUsedMemory",
                "MaxGcUsedMemory",
                "MaxGcAllocatedPerSec",
            };
            string[] overallLine =
            {
                Format(info.Fps),
                Format(info.MainThreadMs),
                Format(info.RenderThreadMs),
                Format(info.GpuMs),
                Format(info.WaitForPresentMs),
                Format(info.Lags),
                Format(info.GcCollectionCount),
                FormatMemory(info.GpuMemory),
                FormatMemory(info.TotalMemory),
                FormatMemory(info.TotalUsedMemory),
                FormatMemory(info.SystemUsedMemory),
                FormatMemory(info.GcUsedMemory),
                FormatMemory(info.GcAllocatedPerSec),
            };
            // The overall file holds exactly two lines: the header and one row of averages, totals
            // and maxima.
            var overallLines = new List<string> { string.Join(",", overallHeader), string.Join(",", overallLine) };
            WriteCsv(overallFileName, overallLines);
        }

        /// <summary>
        /// Missing directories are created first. Any exception is logged with the path and not
        /// rethrown.
        /// </summary>
        private static void WriteCsv(string filePath, IEnumerable<string> lines)
        {
            try
            {
                FilesystemUtils.EnsureDirsForFile(filePath);
                File.WriteAllLines(filePath, lines);
            }
            catch (Exception ex)
            {
                Log.Warn(ex, $"{nameof(WriteCsv)} failed: path: {{FilePath}}, error: {{Message}}", filePath, ex.StrictToString());
            }
        }

        private static string Format(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private static string Format(double value, int decimalPlaces = 1)
        {
            // "F" plus decimalPlaces fixes the number of fraction digits, so 59.94 with the
            // default of 1 gives "59.9" and 12.3456 with 3 gives "12.346". Invariant culture keeps
            // the decimal point a dot, so it cannot clash with the comma column separator.
            var format = $"F{decimalPlaces}";
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        public static string FormatMemory(long bytes)
        {
            return UnitConverter
                .ConvertInformation(bytes, Unit.Byte, Unit.Megabyte)
                .ToString("F2", CultureInfo.InvariantCulture);
        }

        private string GetTestResultsFileName(string suffix)
        {
            // Files go under persistentDataPath/performance_tests with names such as <start
            // stamp>_95204_dev_overall.csv for route 95204 in a debug build; "prod" appears only
            // in non-debug builds.
            var path = Path.Combine(Application.persistentDataPath, "performance_tests");
            var environment = buildConfig.IsDebug ? "dev" : "prod";
            var fileName = Path.Combine(
                path,
                $"{performanceTestStartTime:yyMMdd_HHmmss}_{performanceTestRouteId}_{environment}_{suffix}.csv"
            );

            return fileName;
        }

        private string GeneratePerformanceTestId(double frameLength)
        {
            var timeStamp = ((DateTimeOffset)performanceTestStartTime).ToUnixTimeSeconds();
            // Yields a number from 1 to 10: the tenth of the current frameLength window in which
            // the start time falls. The first term is a multiple of 10 and drops out of the final
            // % 10. Example with frameLength 1200 and timeStamp 1000000: 833 * 10 = 8330, 1000000
            // % 1200 = 400, and 400 / 120 = 3.33. Then 8333.33 % 10 = 3.33, which truncates to 3,
            // plus 1 gives "4".
            var id = ((int)((timeStamp / (int)frameLength * 10 + timeStamp % frameLength / (frameLength / 10)) % 10)) + 1;
            return id.ToString();
        }
    }
}
