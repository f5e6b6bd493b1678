/*
 * Frame-rate monitoring around a training video. It initialises and disposes the FPS measurer,
 * checks frame rate per video and GUI state, and finishes per video. Callers then read the lag
 * count, the FpsInfo metrics and the VideoPerformanceData.
 */
using PeldaRia.UI.Performance.FpsMeasurer;
using System.Collections.Generic;
using Sydenor.Backend.Training.Analytics;
using Sydenor.UI.Sys.Video;

namespace Sydenor.UI.Training.Monitoring
{
    public interface ITrainingFrameRateMonitoring
    {
        bool VideoIsDownloaded { set; }
        int LagsCount { get; }
        VideoPerformanceData GetResult();
        List<FpsInfo> ContinuousMetrics { get; }
        FpsInfo OverallMetrics { get; }
        void CheckFrameRate(RouteVideo video,  bool guiAbove);
        void Finish(RouteVideo video);
        void InitFpsMeasurer();
        void DisposeFpsMeasurer();
    }
}
