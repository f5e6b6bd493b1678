namespace PeldaRia.UI.Performance.FpsMeasurer
{
    /// <summary>
    /// Frame-rate figures over one measuring interval (or over a whole run): averages of the frame
    /// timings, the lags counted so far, and the largest memory readings.
    /// </summary>
    public class FpsInfo
    {
        /// <summary>
        /// Seconds since the measurer started when the interval ended.
        /// </summary>
        public double Timestamp { get; set; }

        public double Fps { get; set; }

        public double MainThreadMs { get; set; }

        public double RenderThreadMs { get; set; }

        public double GpuMs { get; set; }

        public double WaitForPresentMs { get; set; }

        public int Lags { get; set; }

        public int GcCollectionCount { get; set; }

        public long GpuMemory { get; set; }

        public long TotalMemory { get; set; }

        public long TotalUsedMemory { get; set; }

        public long SystemUsedMemory { get; set; }

        public long GcUsedMemory { get; set; }

        public long GcAllocatedPerSec { get; set; }
    }
}
