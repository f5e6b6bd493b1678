/*
 * Analytics outcomes of a new FTP estimate: auto OK, manual save, or no save.
 */
namespace Sydenor.UI.Training.Analytics
{
    public enum NewFtpEstimatedAnalyticsActionType
    {
        AutoModeOk,
        ManualModeSave,
        ManualModeDoNotSave
    }
}
