namespace Sydenor.Backend.Updater
{
    /// <summary>
    /// Values are explicit, so renaming a member is safe but renumbering is not.
    /// </summary>
    public enum InstallerFileDownloadStatus
    {
        None = 0,
        DownloadInProgress = 1,
        Downloaded = 2,
        Failed = 3,

        // The names the update screen uses for the same states.
        NotAvailable = None,
        NotDownloaded = None,
        InProgress = DownloadInProgress,
        Complete = Downloaded
    }
}
