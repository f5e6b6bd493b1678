/*
 * Fetches the loading-screen data from the service at options.BffUrlHost with a single GET through
 * the shared IClient and returns it as a LoadingScreensContractData.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common;

public class BffLoadingScreensClient : IBffLoadingScreensClient
{
    private const string GetPath = "loading-screens";

    private readonly IClient client;
    private readonly BffClientOptions options;

    internal BffLoadingScreensClient(IClient client, BffClientOptions options)
    {
        this.client = client;
        this.options = options;
    }

    public async Task<LoadingScreensContractData> GetAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, GetPath, ct);
        return await client.ExecuteAsync<LoadingScreensContractData>(operation).ConfigureAwait(false);
    }
}
