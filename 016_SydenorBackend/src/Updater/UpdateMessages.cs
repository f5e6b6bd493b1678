/*
 * Messages published by AppVersionManager.CheckVersions, one for a required update and one for an
 * optional one, each carrying the update info.
 */
namespace Sydenor.Backend.Updater
{
    public class UpdateAvailableMessage
    {
        public VersionUpdateInfo UpdateInfo { get; }
        public UpdateAvailableMessage(VersionUpdateInfo info)
        {
            UpdateInfo = info;
        }
    }
    public class UpdateRequiredMessage
    {
        public VersionUpdateInfo UpdateInfo { get; }
        public UpdateRequiredMessage(VersionUpdateInfo info)
        {
            UpdateInfo = info;
        }
    }
}
