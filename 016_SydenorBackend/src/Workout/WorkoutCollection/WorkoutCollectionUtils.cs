/*
 * Supplies workout collection slugs: a constant for the FTP test collection, the fixed "created"
 * slug, and a favourite slug built for each user from the given firebaseUid.
 */
using Sydenor.Backend.ContentProvider.Collection;

namespace Sydenor.Backend.Workout.WorkoutCollection
{
    public static class WorkoutCollectionUtils
    {
        public const string FtpTestCollectionSlug = "ftp-test";

        public static string GetFavouriteCollectionSlug(string firebaseUid)
        {
            return ContentCollectionUtils.GetCollectionSlug(firebaseUid, "favourite");
        }

        public static string GetCreatedCollectionSlug()
        {
            return "created";
        }
    }
}
