/*
 * Builds per-user slugs for the favourite and ride-later route collections by passing the user id
 * and a fixed collection name to ContentCollectionUtils.GetCollectionSlug.
 */
using Sydenor.Backend.ContentProvider.Collection;

namespace Sydenor.Backend.Route.RouteCollection
{
    public static class RouteCollectionUtils
    {
        public static string GetFavouriteSlug(string firebaseUid) =>
            ContentCollectionUtils.GetCollectionSlug(firebaseUid, "favourite");

        public static string GetRideLaterSlug(string firebaseUid) =>
            ContentCollectionUtils.GetCollectionSlug(firebaseUid, "ride-later");
    }
}
