namespace Sydenor.Http.Core
{
    /// <summary>
    /// Names the queue that an operation is placed on.
    /// </summary>
    public enum QueueId
    {
        Main,
        Videos,
        Activities,
        Models,
        Panoramas,
        ServiceRequests,
        NetworkChecking,

        // Other names of the queues above (same values), as the app's code names them; each is a
        // queue that the request manager has. Cached files (avatar assets) go with the models, and
        // CDN and high-priority calls on the main queue, which has no limit.
        CacheRequests = Models,
        Cache = Models,
        Cdn = Main,
        High = Main,
    }
}
