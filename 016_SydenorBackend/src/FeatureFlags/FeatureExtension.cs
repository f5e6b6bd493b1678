/*
 * Decides which features are on by combining the debug build setting with flags read from an
 * IFeatureFlagManager. The developer checks nest: CanShowDevSettings falls through to
 * CanUseTestRiders, so it is true for a debug build, the AdvancedMember flag or the TestRiders
 * flag. Two checks negate "disable" flags, so a flag set to true turns the feature off.
 */
using PeldaRia.Configurations;
using PeldaRia.Common;

namespace Sydenor.Backend.FeatureFlags
{
    public static class FeatureExtension
    {
        public static bool CanShowDevSettings(this IFeatureFlagManager fm)
            => BuildConfig.GetInstance().IsDebug
               || fm.IsAdvancedUser()
               || fm.CanUseTestRiders();

        public static bool ShowAdvancedDevOptions(this IFeatureFlagManager fm) => fm.CanShowDevSettings();

        public static bool CanUseTestRiders(this IFeatureFlagManager fm)
            => BuildConfig.GetInstance().IsDebug
               || fm.IsAdvancedUser()
               || fm.GetBool(FeatureFlag.TestRiders);

        /// <summary>
        /// The result is the inverse of DisableOcclusion, and Platform.IsAndroid is passed as
        /// GetBool's second argument.
        /// </summary>
        public static bool UseVideoOcclusion(this IFeatureFlagManager fm) =>
            !fm.GetBool(FeatureFlag.DisableOcclusion, Platform.IsAndroid);

        public static bool CapVirtualLeaderWkg(this IFeatureFlagManager fm) =>
            !fm.GetBool(FeatureFlag.DisableVirtualLeaderWkgCap);
        
        private static bool IsAdvancedUser(this IFeatureFlagManager fm)
            => fm.GetBool(FeatureFlag.AdvancedMember);
    }
}
