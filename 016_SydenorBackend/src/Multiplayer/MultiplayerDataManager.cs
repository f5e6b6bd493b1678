/*
 * Looks up the multiplayer server address for an event or a route through the BFF client and wraps
 * it in a MultiplayerServerInfo. A non-empty development override endpoint skips the remote call.
 * Exceptions from a lookup are logged, not thrown. A failed event lookup retries through the
 * event's route, and a failed route lookup returns null, so callers must handle a null result.
 */
using System;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using JetBrains.Annotations;
using NLog;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Multiplayer;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;

namespace Sydenor.Backend.Multiplayer
{
    [UsedImplicitly]
    public class MultiplayerDataManager : IMultiplayerDataManager
    {
        public MultiplayerDataManager(IBffMultiplayerDataClient bffClient)
        {
            this.bffClient = bffClient;
        }

        public async Task<MultiplayerServerInfo> GetEventInfoAsync(EventDetail eventDetail)
        {
            try
            {
                var override_ = AppConfig.Development.OverrideMpEndpoint;
                if (!string.IsNullOrEmpty(override_))
                {
                    // The override path keeps the event's own limitation, unlike any route result.
                    return new MultiplayerServerInfo(override_, eventDetail.MultiplayerLimitation);
                }

                var mpEndpoint = await bffClient.GetMultiplayerEventEndpoint(eventDetail.Id);

                return new MultiplayerServerInfo(mpEndpoint.Address, eventDetail.MultiplayerLimitation);
            }
            catch (Exception e)
            {
                Log.Warn(e, "An error occured while getting multiplayer info for event: {EventId} ", eventDetail.Id);
                // Also reached when eventDetail.Route is null, in which case there is no route to
                // fall back to and null is returned.
                return eventDetail.Route == null ? null : await GetRouteInfoAsync(eventDetail.Route.Id);
            }
        }


        public async Task<MultiplayerServerInfo> GetRouteInfoAsync(int routeId)
        {
            try
            {
                var override_ = AppConfig.Development.OverrideMpEndpoint;
                if (!string.IsNullOrEmpty(override_))
                {
                    // Route info never carries a limitation, so the limitation is always the
                    // default value here.
                    return new MultiplayerServerInfo(override_, default);
                }
                
                var mpEndpoint = await bffClient.GetMultiplayerRouteEndpoint(routeId);

                return new MultiplayerServerInfo(mpEndpoint.Address, default);
            }
            catch (Exception e)
            {
                Log.Warn(e, "An error occured while getting multiplayer info for route: {RouteId}", routeId);
                return null;
            }
        }

        private readonly IBffMultiplayerDataClient bffClient;
        private static readonly ILogger Log = SydenorLogger.GetLogger();
    }
}
