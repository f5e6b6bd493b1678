/*
 * Reads the latest consent overview with a GET and records a consent with a PUT, both built on the
 * shared IClient against options.BffUrlHost. Both calls await with ConfigureAwait(false), so their
 * continuations do not resume on the caller's synchronization context.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common;
public class BffTermsOfServiceClient : IBffTermsOfServiceClient
{
    private const string ConsentOverviewEndpoint = "terms-of-service/latest-consent-overview";
    private const string ConfirmConsentEndpoint = "terms-of-service/consents/confirm";
    private readonly IClient client;
    private readonly BffClientOptions options;

    internal BffTermsOfServiceClient(IClient client, BffClientOptions options)
    {
        this.options = options;
        this.client = client;
    }

    /// <summary>
    /// Sends a GET with no query or body and returns the response typed as
    /// ConsentOverviewContractData.
    /// </summary>
    public async Task<ConsentOverviewContractData> ConsentOverview(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, ConsentOverviewEndpoint, ct);

        return await client.ExecuteAsync<ConsentOverviewContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task ConfirmConsent(ConfirmConsentRequestBody requestBody, CancellationToken ct = default)
    {
        // The confirmation goes out as a PUT carrying requestBody and returns no data.
        var operation = client.CreatePutOperation(options.BffUrlHost, ConfirmConsentEndpoint, ct).WithBody(requestBody);
        await client.ExecuteAsync(operation).ConfigureAwait(continueOnCapturedContext: false);
    }
}
