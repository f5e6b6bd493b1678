/*
 * Reads the wallet balance and posts a charge, both through the shared IClient on
 * options.BffUrlHost. Both calls return the balance in the same contract type.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common;

public class BffWalletClient : IBffWalletClient
{
    private const string BalanceEndpoint = "wallet/balance";
    private const string ChargeEndpoint = "wallet/charges/charge";

    private readonly IClient client;
    private readonly BffClientOptions options;

    internal BffWalletClient(IClient client, BffClientOptions options)
    {
        this.options = options;
        this.client = client;
    }
    
    /// <summary>
    /// A plain GET with no ConfigureAwait, unlike Charge, so it resumes on any captured context.
    /// </summary>
    public async Task<BalanceContractData> GetBalance(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, BalanceEndpoint, ct);
        return await client.ExecuteAsync<BalanceContractData>(operation);
    }

    /// <summary>
    /// Posts requestBody to the charge endpoint and returns the resulting BalanceContractData. The
    /// body is not checked here.
    /// </summary>
    public async Task<BalanceContractData> Charge(ChargeRequestBody requestBody, CancellationToken ct = default)
    {
        var operation = client
            .CreatePostOperation(options.BffUrlHost, ChargeEndpoint, ct)
            .WithBody(requestBody);

        return await client.ExecuteAsync<BalanceContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }
}
