/*
 * Fetches tutorial ride data with a single GET on options.BffUrlHost through the shared IClient.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common;
public class BffTutorialRideClient : IBffTutorialRideClient
{
    private const string TutorialRideEndpoint = "tutorial-ride";
    private readonly IClient client;
    private readonly BffClientOptions options;

    internal BffTutorialRideClient(IClient client, BffClientOptions options)
    {
        this.client = client;
        this.options = options;
    }

    /// <summary>
    /// There is no ConfigureAwait here, so the continuation resumes on any captured synchronization
    /// context.
    /// </summary>
    public async Task<TutorialRideContractData> GetTutorialRideDataAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, TutorialRideEndpoint, ct);

        return await client.ExecuteAsync<TutorialRideContractData>(operation);
    }
}
