/*
 * Holds the persisted app settings: account and version fields, mode flags, and media preferences
 * whose starting values come from the nested Default class. ResetToDefault restores only those
 * five media preferences and leaves the account, version and mode fields as they are.
 */
namespace Sydenor.Backend.Settings
{
    public class AppSettingsData
    {
        public string LoggedUserFirebaseUid;

        public string LocalFallbackLanguage;
        public string AppVersion;

        public string LastAssetBundleUrl;

        public bool ExhibitionMode;
        public bool UnrestrictedTeleport;

        /// <summary>
        /// These constants serve as both the field initializers and the reset values, so a new
        /// instance and a reset instance agree.
        /// </summary>
        public static class Default
        {
            public const bool VideoAutoQualityEnabled = true;
            public const bool VideoHwAccelerationEnabled = true;
            public const int GraphicsQualityNew = 5;
            public const int VideoQuality = 720;
            public const bool SoundsEnabled = true;
        }

        public int VideoQuality = Default.VideoQuality;
        public bool VideoAutoQuality = Default.VideoAutoQualityEnabled;
        public bool VideoHWAcceleration = Default.VideoHwAccelerationEnabled;
        public int GraphicsQualityNew = Default.GraphicsQualityNew;
        public bool SoundsEnabled = Default.SoundsEnabled;

        public void ResetToDefault()
        {
            VideoQuality = Default.VideoQuality;
            VideoAutoQuality = Default.VideoAutoQualityEnabled;
            VideoHWAcceleration = Default.VideoHwAccelerationEnabled;
            GraphicsQualityNew = Default.GraphicsQualityNew;
            SoundsEnabled = Default.SoundsEnabled;
        }
    }
}
