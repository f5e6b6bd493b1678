namespace Sydenor.Backend.ProgressReport.Model;

public enum ProgressReportCompAppPromoVariant
{
    /// <summary>
    /// CTL is available in both CompApp and App: a CompApp-only comparison cell,
    /// marked CompApp, with a "What's my CTL" derivation link.
    /// </summary>
    TrainingLoadPreview,

    /// <summary>
    /// CTL is subscription-gated (IntervalsAnalysis-tier): all six cells,
    /// the fifth is a locked CTL cell, CompApp-marked.
    /// </summary>
    LockedTrainingInsights
}
