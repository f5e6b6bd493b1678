/*
 * Kind of ride: a standard route or an online race.
 */
namespace MPCommon.Messages
{
    public enum RideKind
    {
        Route,

        OnlineRace
    }
}
