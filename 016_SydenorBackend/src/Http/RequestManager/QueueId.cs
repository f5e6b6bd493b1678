/*
 * Names the queues that requests and downloads are assigned to.
 */
namespace Sydenor.Backend.Http.RequestManager
{
    public enum QueueId
    {
        Main,
        Videos,
        Activities,
        Models,
        Panoramas,
        ServiceRequests,
        NetworkChecking
    }
}
