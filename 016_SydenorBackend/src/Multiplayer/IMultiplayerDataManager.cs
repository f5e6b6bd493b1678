/*
 * Looks up multiplayer server info asynchronously, either for an event detail or for a route id.
 */
using System.Threading.Tasks;
using Sydenor.Backend.Event.Model;

namespace Sydenor.Backend.Multiplayer
{
    public interface IMultiplayerDataManager
    {
        Task<Model.MultiplayerServerInfo> GetEventInfoAsync(EventDetail eventDetail);
        Task<Model.MultiplayerServerInfo> GetRouteInfoAsync(int routeId);
    }
}
