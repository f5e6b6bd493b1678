/*
 * Rider lifecycle states from Prepared through Finished, plus Disconnected.
 */
namespace MPCommon.Messages
{
    public enum RiderStatus
    {
        Prepared = 0,

        Running = 1,

        Paused = 2,

        Finished = 3,

        Disconnected = 4
    }
}
