// Stand-in for the app's servers: the network check. The app sends HEAD / to its network-check
// address now and then and counts any status below 500 as connected.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace BackendStandIn.Areas
{
    public static class NetworkCheck
    {
        public static void Map(ServerHost host) =>
            host.Routes("NetworkCheckUrl").MapMethods("/", new[] { HttpMethods.Head }, () => Results.Ok());
    }
}
