namespace Sydenor.Backend.ContentProvider.Collection
{
    /// <summary>
    /// Slugs of the collections each user owns (favourites, ride later, ...).
    /// </summary>
    public static class ContentCollectionUtils
    {
        /// <summary>
        /// The user's id and the collection name joined into one slug, e.g. "uid-favourite".
        /// </summary>
        public static string GetCollectionSlug(string firebaseUid, string collectionName)
        {
            return $"{firebaseUid}-{collectionName}";
        }
    }
}
