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
        Cdn,
        High,

        // Other names of the models queue (same value), as the app's code names it: cached files
        // (avatar assets) go with the models.
        CacheRequests = Models,
        Cache = Models,
    }
}
