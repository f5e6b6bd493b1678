/*
 * Pace partner speed state: normal, crawling or stopped.
 */
namespace Sydenor.Backend.Training.Riders
{
    public enum PacePartnerPacing
    {
        Normal,
        Crawling,
        Stopped
    }
}
