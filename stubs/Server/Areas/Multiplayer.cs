// Stand-in for the app's servers: where the multiplayer server of a route's free ride or of an
// event is reached. Both hand a signed-in user the relay of this server (127.0.0.1 and its port).
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using SoldeTia.Bff.Model.Response;

namespace BackendStandIn.Areas
{
    public static class Multiplayer
    {
        public static void Map(ServerHost host)
        {
            var bff = host.Routes("BffApiUrl");
            IResult Endpoint(HttpContext context) =>
                host.State.SignedIn(context) == null
                    ? Replies.NotSignedIn(context)
                    : Replies.Ok(new MultiplayerEndpointContractData { Address = "127.0.0.1:" + host.RelayPort });
            bff.MapGet("/multiplayer/endpoint/route/{routeId:int}", (HttpContext context, int routeId) => Endpoint(context));
            bff.MapGet("/multiplayer/endpoint/event/{eventId}", (HttpContext context, string eventId) => Endpoint(context));
        }
    }
}
