/*
 * Wraps the workout endpoints: listing, detail, search, tags, collection edits, file import,
 * updates, deletion, external and workout-of-the-day sync, and route assignment. Per-workout paths
 * come from format templates filled with an id or slug. Each request is built as a GET, POST, PUT
 * or DELETE operation on options.BffUrlHost and executed through the shared IClient with
 * ConfigureAwait(false).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common;
public class BffWorkoutsClient : IBffWorkoutsClient
{
    private const string WorkoutsList = "workouts";
    /// <summary>
    /// GetWorkoutDetailAsync, UpdateWorkoutAsync and DeleteWorkoutAsync all share this template and
    /// differ only in HTTP method; for example, id 7 gives "workouts/7".
    /// </summary>
    private const string WorkoutsDetail = "workouts/{0}";
    private const string WorkoutTagsEndpoint = "workouts/tags";
    private const string ImportWorkoutEndpoint = "workouts/import";
    private const string WorkoutCollection = "workouts/collections/{0}";
    private const string WorkoutExternalSyncEndpoint = "workouts/external-sync/{0}";
    private const string WoDSyncEndpoint = "workouts/wod-sync";
    private const string SearchWorkoutsEndpoint = "workouts/search-new";
    private const string UpdateRouteForWorkoutEndpoint = "workouts/{0}/route";

    private readonly IClient client;
    private readonly BffClientOptions options;

    internal BffWorkoutsClient(IClient client, BffClientOptions options)
    {
        this.options = options;
        this.client = client;
    }

    public async Task<IList<WorkoutContractData>> GetWorkoutsAsync(string? workoutIds, CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, WorkoutsList, ct);
        
        // The workoutIds filter is added only when non-empty, so a null or empty value requests
        // the list without that query.
        if (!string.IsNullOrEmpty(workoutIds))
        {
            operation.WithQuery("workoutIds", workoutIds);
        }

        return await client.ExecuteAsync<List<WorkoutContractData>>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<WorkoutDetailContractData> GetWorkoutDetailAsync(int workoutId, CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(WorkoutsDetail, workoutId), ct);

        return await client.ExecuteAsync<WorkoutDetailContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// At least one of the two arrays must contain an id. For example, add null with remove ["5"]
    /// passes, but null with an empty array throws.
    /// </summary>
    public async Task<WorkoutCollectionDetailContractData> UpdateWorkoutCollectionAsync(string collectionSlug, string[]? addWorkoutIds, string[]?  removeWorkoutIds, CancellationToken ct = default)
    {
        if(addWorkoutIds is null or { Length: 0 } && removeWorkoutIds is null or { Length: 0 })
        {
            throw new ArgumentException("Both addWorkoutIds and removeWorkoutIds cannot be null or empty.");
        }
        
        var operation = client.CreatePutOperation(options.BffUrlHost, string.Format(WorkoutCollection, collectionSlug), ct);
        // A null array is replaced by an empty one, so the body always carries both keys.
        var body = new Dictionary<string, string[]>
        {
            { "addWorkoutIds", addWorkoutIds ?? [] },
            { "removeWorkoutIds", removeWorkoutIds ?? [] }
        };
        
        operation.WithBody(body);
        
        return await client.ExecuteAsync<WorkoutCollectionDetailContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<SearchWrapperContractData?> SearchWorkoutsAsync(string? searchQuery, int? minDuration, int? maxDuration, string? searchRange, string? workoutTags, int? offset, int? limit, CancellationToken ct = default)
    {
        // All seven filters are passed to WithQuery unconditionally, null values included.
        var operation = client.CreateGetOperation(options.BffUrlHost, SearchWorkoutsEndpoint, ct)
                                            .WithQuery("searchQuery", searchQuery)
                                            .WithQuery("minDuration", minDuration)
                                            .WithQuery("maxDuration", maxDuration)
                                            .WithQuery("searchRange", searchRange)
                                            .WithQuery("workoutTags", workoutTags)
                                            .WithQuery("offset", offset)
                                            .WithQuery("limit", limit);

        return await client.ExecuteAsync<SearchWrapperContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// The stream is sent as a file part named "file" with the given file name and content type.
    /// This method does not open, rewind or dispose the stream.
    /// </summary>
    public async Task<ImportWorkoutDialogContractData> ImportWorkoutAsync(string fileName, Stream content, string contentType, CancellationToken ct = default)
    {
        var operation = client
            .CreatePostOperation(options.BffUrlHost, ImportWorkoutEndpoint, ct)
            .WithFile("file", content, fileName, contentType);

        return await client.ExecuteAsync<ImportWorkoutDialogContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<WorkoutDetailContractData> UpdateWorkoutAsync(int workoutId, string? name, string? description, CancellationToken ct = default)
    {
        // The anonymous object always has both name and description properties, whether or not
        // either is null.
        var operation = client
            .CreatePutOperation(options.BffUrlHost, string.Format(WorkoutsDetail, workoutId), ct)
            .WithBody(new { name, description });

        return await client.ExecuteAsync<WorkoutDetailContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task DeleteWorkoutAsync(int workoutId, CancellationToken ct = default)
    {
        // A DELETE on the detail path that returns no data.
        var operation = client.CreateDeleteOperation(options.BffUrlHost, string.Format(WorkoutsDetail, workoutId), ct);

        await client.ExecuteAsync(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<List<TagsContractData>> GetWorkoutTagsAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, WorkoutTagsEndpoint, ct);

        return await client.ExecuteAsync<List<TagsContractData>>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }
    
    public async Task ExternalSyncWorkoutsAsync(string providerId, CancellationToken ct = default)
    {
        // Only null or empty provider ids are rejected; a whitespace-only id reaches the formatted
        // path.
        if (string.IsNullOrEmpty(providerId))
        {
            throw new ArgumentException("ProviderId cannot be null or empty.", nameof(providerId));
        }
        var operation = client.CreatePostOperation(options.BffUrlHost, string.Format(WorkoutExternalSyncEndpoint, providerId), ct);                          

        await client.ExecuteAsync(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// The sync is triggered by a GET to "workouts/wod-sync" and returns no data.
    /// </summary>
    public async Task SyncWorkoutOfTheDayAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, WoDSyncEndpoint, ct);
        await client.ExecuteAsync(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<WorkoutDetailContractData> UpdateRouteForWorkoutAsync(int workoutId, int routeId, CancellationToken ct = default)
    {
        // The workout id goes in the path and the route id in a { routeId } body. For example,
        // workout 7 and route 3 give a PUT to "workouts/7/route" with routeId 3.
        var operation = client.CreatePutOperation(options.BffUrlHost, string.Format(UpdateRouteForWorkoutEndpoint, workoutId), ct)
                              .WithBody(new { routeId });

        return await client.ExecuteAsync<WorkoutDetailContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }
}
