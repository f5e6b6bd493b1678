/*
 * Connection state of a group ride leader: connecting, online or offline.
 */
namespace Sydenor.Backend.Training.GroupRide
{
    public enum GroupRideLeaderPresence
    {
        Connecting,
        Online,
        Offline
    }
}
