/*
 * Ride mode values, with zero reserved for Unknown.
 */
namespace MPCommon.Messages
{
    public enum MpRideMode
    {
        Unknown = 0,

        Ride = 1,

        GroupRide = 2,

        Race = 3,

        Workout = 4
    }
}
