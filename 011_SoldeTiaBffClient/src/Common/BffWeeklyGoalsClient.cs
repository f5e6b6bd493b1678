/*
 * Lists weekly goals with HTTP metadata and claims one goal by id. Both go through the shared
 * IClient on options.BffUrlHost.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common;
public class BffWeeklyGoalsClient : IBffWeeklyGoalsClient
{
    private const string GetWeeklyGoals = "weekly-goals";
    private const string ClaimWeeklyGoal = "weekly-goals/{0}/claim";
    private readonly IClient client;
    private readonly BffClientOptions options;

    internal BffWeeklyGoalsClient(IClient client, BffClientOptions options)
    {
        this.options = options;
        this.client = client;
    }

    /// <summary>
    /// Uses ExecuteWithMetadataAsync, so the goals arrive inside ContractWithHttpMetadataWrapper.
    /// </summary>
    public async Task<ContractWithHttpMetadataWrapper<WeeklyGoalsContractData>> GetWeeklyGoalsAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, GetWeeklyGoals, ct);
        return await client.ExecuteWithMetadataAsync<WeeklyGoalsContractData>(operation);
    }

    /// <summary>
    /// goalId is formatted into the path without checks. For example, "g1" gives
    /// "weekly-goals/g1/claim", sent as a POST with no body and no result.
    /// </summary>
    public async Task ClaimWeeklyGoalAsync(string goalId, CancellationToken ct = default)
    {
        var operation = client.CreatePostOperation(options.BffUrlHost, string.Format(ClaimWeeklyGoal, goalId), ct);

        await client.ExecuteAsync(operation).ConfigureAwait(continueOnCapturedContext: false);
    }
}
