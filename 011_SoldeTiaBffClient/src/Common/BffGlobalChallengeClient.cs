/*
 * Wraps the global challenge endpoints at options.BffUrlHost: reading the challenge, registering,
 * claiming rewards and reading the leaderboard. Register and claim are POSTs with no body that
 * return the updated challenge, so callers can refresh their view from the response. Each call is
 * a single request through the shared IClient.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common;

public class BffGlobalChallengeClient : IBffGlobalChallengeClient
{
    private const string GetPath = "global-challenge";
    private const string RegisterPath = "global-challenge/register";
    private const string ClaimPath = "global-challenge/claim";
    private const string LeaderboardPath = "global-challenge/leaderboard";

    private const string FriendsOnlyQueryParamName = "friends-only";

    private readonly IClient client;
    private readonly BffClientOptions options;

    internal BffGlobalChallengeClient(IClient client, BffClientOptions options)
    {
        this.client = client;
        this.options = options;
    }

    public async Task<GlobalChallengeContractData> GetAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, GetPath, ct);
        return await client.ExecuteAsync<GlobalChallengeContractData>(operation).ConfigureAwait(false);
    }

    public async Task<GlobalChallengeContractData> RegisterAsync(CancellationToken ct = default)
    {
        var operation = client.CreatePostOperation(options.BffUrlHost, RegisterPath, ct);
        return await client.ExecuteAsync<GlobalChallengeContractData>(operation).ConfigureAwait(false);
    }

    public async Task<GlobalChallengeContractData> ClaimRewardsAsync(CancellationToken ct = default)
    {
        var operation = client.CreatePostOperation(options.BffUrlHost, ClaimPath, ct);
        return await client.ExecuteAsync<GlobalChallengeContractData>(operation).ConfigureAwait(false);
    }

    public async Task<GlobalChallengeLeaderboardContractData> GetLeaderboardAsync(bool friendsOnly = false, CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, LeaderboardPath, ct);
        // Unlike the optional paging in other clients, friends-only is passed to WithQuery whether
        // it is true or false.
        operation.WithQuery(FriendsOnlyQueryParamName, friendsOnly);
        return await client.ExecuteAsync<GlobalChallengeLeaderboardContractData>(operation).ConfigureAwait(false);
    }
}
