// ReSharper disable once CheckNamespace
namespace Sydenor.Backend.Training.Analytics
{
    /// <summary>
    /// Five frame-rate duration buckets held as public fields; WithFpsData writes each one to its
    /// own fps_*_duration parameter.
    /// </summary>
    public class TrainingAnalyticsFpsData
    {
        public double From0To10Duration;
        public double From10To20Duration;
        public double From20To25Duration;
        public double From25To30Duration;
        public double From30ToInfDuration;
    }
}
