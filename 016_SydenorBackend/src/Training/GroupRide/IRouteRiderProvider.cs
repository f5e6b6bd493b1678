/*
 * Contract that looks up a route rider by Firebase UID.
 */
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Training.GroupRide
{
    public interface IRouteRiderProvider
    {
        IRouteRider GetRider(string firebaseUid);
    }
}
