/*
 * Wraps the training plan endpoints: listing with paging and filters, detail, registration,
 * unregistration and tags. Per-plan paths are built by substituting the plan id into a format
 * template. Every call goes through the shared IClient on options.BffUrlHost and awaits with
 * ConfigureAwait(false).
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common;
public class BffTrainingPlansClient : IBffTrainingPlansClient
{
    private const string TrainingPlansList = "training-plans";
    /// <summary>
    /// Each "{0}" template is filled by string.Format; for example, trainingPlanId 42 gives
    /// "training-plans/42".
    /// </summary>
    private const string TrainingPlansDetail = "training-plans/{0}";
    private const string TrainingPlansRegister = "training-plans/{0}/register";
    private const string TrainingPlansUnregister = "training-plans/{0}/unregister";
    private const string TrainingPlanTagsEndpoint = "training-plans/tags";
    private const string LimitQueryParamName = "limit";
    private const string OffsetQueryParamName = "offset";
    private const string TagIdsQueryParamName = "tagIds";
    private const string HoursPerWeekQueryParamName = "hoursPerWeek";

    private readonly IClient client;
    private readonly BffClientOptions options;

    internal BffTrainingPlansClient(IClient client, BffClientOptions options)
    {
        this.options = options;
        this.client = client;
    }

    /// <summary>
    /// offset and limit are always passed to WithQuery, even when null. tagIds and hoursPerWeek are
    /// added only if they pass the checks below.
    /// </summary>
    public async Task<IList<TrainingPlanContractData>> GetTrainingPlansAsync(int? offset = null, int? limit = null, string? tagIds = null, string? hoursPerWeek = null, CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, TrainingPlansList, ct)
            .WithQuery(OffsetQueryParamName, offset)
            .WithQuery(LimitQueryParamName, limit);

        // tagIds is skipped only when null or empty, so a whitespace-only value is still sent.
        // hoursPerWeek, by contrast, is also skipped when it is only whitespace.
        if (!string.IsNullOrEmpty(tagIds))
        {
            operation.WithQuery(TagIdsQueryParamName, tagIds);
        }

        if (!string.IsNullOrWhiteSpace(hoursPerWeek))
        {
            operation.WithQuery(HoursPerWeekQueryParamName, hoursPerWeek);
        }

        // The response is typed as List<TrainingPlanContractData> and returned through the IList
        // return type.
        return await client.ExecuteAsync<List<TrainingPlanContractData>>(operation)
            .ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<TrainingPlanDetailContractData> GetTrainingPlanDetailAsync(int trainingPlanId, CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(TrainingPlansDetail, trainingPlanId), ct);
        return await client.ExecuteAsync<TrainingPlanDetailContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// Registration is a POST with no body to "training-plans/{id}/register"; the updated plan
    /// detail comes back.
    /// </summary>
    public async Task<TrainingPlanDetailContractData> RegisterToTrainingPlanAsync(int trainingPlanId, CancellationToken ct = default)
    {
        var operation = client.CreatePostOperation(options.BffUrlHost, string.Format(TrainingPlansRegister, trainingPlanId), ct);

        return await client.ExecuteAsync<TrainingPlanDetailContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }
    
    /// <summary>
    /// Mirrors RegisterToTrainingPlanAsync against the "/unregister" path and returns the plan
    /// detail in the same shape.
    /// </summary>
    public async Task<TrainingPlanDetailContractData> UnregisterFromTrainingPlanAsync(int trainingPlanId, CancellationToken ct = default)
    {
        var operation = client.CreatePostOperation(options.BffUrlHost, string.Format(TrainingPlansUnregister, trainingPlanId), ct);

        return await client.ExecuteAsync<TrainingPlanDetailContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<IList<TagsContractData>> GetTrainingPlanTagsAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, TrainingPlanTagsEndpoint, ct);

        return await client.ExecuteAsync<List<TagsContractData>>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }
}
