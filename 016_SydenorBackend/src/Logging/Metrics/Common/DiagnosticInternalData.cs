namespace Sydenor.Backend.Logging.Metrics.Common
{
    /// <summary>
    /// The diagnostics setting kept on the device: whether remote diagnostics are on, and at
    /// which level.
    /// </summary>
    public class DiagnosticInternalData
    {
        public bool Enabled { get; set; }

        public DiagnosticsLevelType Level { get; set; }
    }
}
