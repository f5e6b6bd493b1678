namespace Sydenor.Backend.Route.RouteCollection
{
    /// <summary>
    /// Kind of a route collection, read case-insensitively from the collection type name.
    /// </summary>
    public enum RouteCollectionType
    {
        Unknown,
        Favorites,
        History,
        Downloads,
        Gpx,
        SyncedRoutes,
        CompAppChallenge
    }
}
