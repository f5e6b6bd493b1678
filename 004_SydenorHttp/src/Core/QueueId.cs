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
        CacheRequests
    }
}
