/*
 * Wraps the long-term challenge endpoints at options.BffUrlHost: reading a single challenge,
 * listing all of them, and registering for one by id. Each call is one request through the shared
 * IClient, and the result is deserialized to the matching contract type.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common;

public class BffLongTermChallengeClient : IBffLongTermChallengeClient
{
    private const string GetListPath = "long-term-challenges";
    /// <summary>
    /// The singular path returns one challenge; the plural path lists them and, with an id, is used
    /// to register.
    /// </summary>
    private const string GetPath = "long-term-challenge";
    private const string RegisterWithIdPath = "long-term-challenges/{0}/register";

    private readonly IClient client;
    private readonly BffClientOptions options;

    internal BffLongTermChallengeClient(IClient client, BffClientOptions options)
    {
        this.client = client;
        this.options = options;
    }

    public async Task<LongTermChallengeContractData> GetAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, GetPath, ct);
        return await client.ExecuteAsync<LongTermChallengeContractData>(operation).ConfigureAwait(false);
    }

    public async Task<IEnumerable<LongTermChallengeContractData>> GetListAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, GetListPath, ct);
        return await client.ExecuteAsync<IEnumerable<LongTermChallengeContractData>>(operation).ConfigureAwait(false);
    }

    public async Task<LongTermChallengeUserContractData?> RegisterWithIdAsync(string longTermChallengeId, CancellationToken ct = default)
    {
        // Registration is a POST with no body; id 7 gives long-term-challenges/7/register. The
        // response is the user's registration data rather than the challenge itself.
        var operation = client.CreatePostOperation(options.BffUrlHost, string.Format(RegisterWithIdPath, longTermChallengeId), ct);
        return await client.ExecuteAsync<LongTermChallengeUserContractData>(operation).ConfigureAwait(false);
    }
}
