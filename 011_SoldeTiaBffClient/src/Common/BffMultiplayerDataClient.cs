/*
 * Looks up multiplayer connection endpoints at options.BffUrlHost, either for a route by numeric
 * id or for an event by string id. Both calls are one GET through the shared IClient that returns
 * a MultiplayerEndpointContractData.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common;

internal class BffMultiplayerDataClient : IBffMultiplayerDataClient
{
    private const string RouteEndpoint = "multiplayer/endpoint/route/{0}";
    private const string EventEndpoint = "multiplayer/endpoint/event/{0}";

    private readonly IClient client;
    private readonly BffClientOptions options;

    internal BffMultiplayerDataClient(IClient client, BffClientOptions options)
    {
        this.client = client;
        this.options = options;
    }

    public async Task<MultiplayerEndpointContractData> GetMultiplayerRouteEndpoint(int routeId, CancellationToken ct = default)
    {
        // The int id is formatted into the path, so routeId 42 gives
        // multiplayer/endpoint/route/42.
        var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(RouteEndpoint, routeId), ct);
        return await client.ExecuteAsync<MultiplayerEndpointContractData>(operation).ConfigureAwait(false);
    }

    public async Task<MultiplayerEndpointContractData> GetMultiplayerEventEndpoint(string eventId, CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(EventEndpoint, eventId), ct);
        return await client.ExecuteAsync<MultiplayerEndpointContractData>(operation).ConfigureAwait(false);
    }
}
