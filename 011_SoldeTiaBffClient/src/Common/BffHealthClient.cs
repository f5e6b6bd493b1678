/*
 * Reports whether the service at options.BffUrlHost answers its server-health path with a success
 * status, using the raw response instead of deserializing a body.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SoldeTia.Bff.Client.Common;

public class BffHealthClient : IBffHealthClient
{
    private const string ServerHealthPath = "server-health";

    private readonly IClient client;
    private readonly BffClientOptions options;

    internal BffHealthClient(IClient client, BffClientOptions options)
    {
        this.client = client;
        this.options = options;
    }

    public async Task<bool> GetBffHealthyAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, ServerHealthPath, ct);
        // The response is disposed before returning; an exception from ExecuteRawAsync is not
        // caught, so it is not turned into false.
        using var response = await client.ExecuteRawAsync(operation).ConfigureAwait(false);
        return response.IsSuccessStatusCode;
    }
}
