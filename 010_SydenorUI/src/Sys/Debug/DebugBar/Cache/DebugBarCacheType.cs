/*
 * Cache categories the debug bar distinguishes, from routes to avatar assets.
 */
namespace Sydenor.UI.Sys.Debug.DebugBar.Cache
{
    public enum DebugBarCacheType
    {
        Routes,
        Workouts,
        Challenges,
        Activities,
        AR,
        User,
        Career,
        AvatarPartsMetadata,
        AvatarUserData,
        AvatarAssets
    }
}
