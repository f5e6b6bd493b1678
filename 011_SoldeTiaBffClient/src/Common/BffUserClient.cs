/*
 * Wraps the user endpoints: profile, data store, zones, FTP, status reports, device history,
 * statistics, search and progress. Each method builds a GET or POST operation on
 * options.BffUrlHost from one of the constant paths, adds a body or query where needed and
 * executes it through the shared IClient. Most calls await with ConfigureAwait(false);
 * GetUserStatisticsAsync does not. The lookup methods check their inputs before building a
 * request, and because they are async, those argument exceptions reach the caller through the
 * returned task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Response.UserStatistics;

namespace SoldeTia.Bff.Client.Common;
public class BffUserClient : IBffUserClient
{
    private const string UserSegmentationProfile = "/users/segmentation/profile";
    private const string GetDataStore = "/users/datastore/get";
    private const string UpdateDataStore = "/users/datastore/update";
    private const string User = "/users";
    private const string GetUserZones = "/users/zones";
    private const string GetUserEstimatedFtp = "/users/estimated-ftp";
    private const string ResetUserFtp = "/users/reset-ftp";
    private const string UserStatusChangedEndpoint = "/users/status-changed";
    private const string UserDeviceHistoryEndpoint = "/users/device-history";
    private const string UserStatistics = "/users/statistics";
    private const string UsersStatisticsCustomPeriodBatch = "/users/statistics/custom-period-batch";
    private const string SearchUsers = "/users/search";
    /// <summary>
    /// Filled with the caller's Firebase UID by string.Format; for example, "abc" gives
    /// "/users/abc".
    /// </summary>
    private const string GetUserByUid = "/users/{0}"; 
    private const string UserTrainingScore = "/users/training-score";
    private const string UserProgress= "/users/progress";
    private const string UserTrainingLoadPreview = "/users/training-load-preview";
    private const string UsersStatus = "/users/status";

    private readonly IClient client;
    private readonly BffClientOptions options;

    internal BffUserClient(IClient client, BffClientOptions options)
    {
        this.options = options;
        this.client = client;
    }

    public async Task<UserSegmentationProfileType> GetUserSegmentationProfileAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, UserSegmentationProfile, ct);

        return await client.ExecuteAsync<UserSegmentationProfileType>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// The data store is returned as a raw string, typed only as string, with no contract type
    /// around it.
    /// </summary>
    public async Task<string> GetUserDataStoreAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, GetDataStore, ct);

        return await client.ExecuteAsync<string>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// The given string is attached as the body of a POST, and the response is also typed as a
    /// string.
    /// </summary>
    public async Task<string> UpdateUserDataStoreAsync(string data, CancellationToken ct = default)
    {
        var operation = client.CreatePostOperation(options.BffUrlHost, UpdateDataStore, ct);
        operation.WithBody(data);

        return await client.ExecuteAsync<string>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<UserDetailContractData> GetUserAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, User, ct);

        return await client.ExecuteAsync<UserDetailContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<AllUserZonesContractData> GetUserZonesAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, GetUserZones, ct);

        return await client.ExecuteAsync<AllUserZonesContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// Posts to the same "/users" path that GetUserAsync reads. The update data is wrapped in
    /// UpdateUserDetailRequestBody, and the refreshed user detail comes back.
    /// </summary>
    public async Task<UserDetailContractData> UpdateUserAsync(UserDetailUpdateContractData data, CancellationToken ct = default)
    {
        var operation = client.CreatePostOperation(options.BffUrlHost, User, ct);
        operation.WithBody(new UpdateUserDetailRequestBody { UserDetail = data });

        return await client.ExecuteAsync<UserDetailContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<UserEstimatedFtpContractData> GetUserEstimatedFtpAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, GetUserEstimatedFtp, ct);

        return await client.ExecuteAsync<UserEstimatedFtpContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// A POST with no body and no result. Only completion or failure of the task reports the
    /// outcome.
    /// </summary>
    public async Task ResetUserFtpAsync(CancellationToken ct = default)
    {
        var operation = client.CreatePostOperation(options.BffUrlHost, ResetUserFtp, ct);
        await client.ExecuteAsync(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task SendUserStatusChangedAsync(UserStatusChangedRequestBody requestBody, CancellationToken ct = default)
    {
        var operation = client
            .CreatePostOperation(options.BffUrlHost, UserStatusChangedEndpoint, ct)
            .WithBody(requestBody);

        await client.ExecuteAsync(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// Reuses DeviceAvailabilityRequestBody, the same body type the subscription availability call
    /// sends, but posts it to "/users/device-history" and returns no data.
    /// </summary>
    public async Task UpdateUserDeviceHistoryAsync(DeviceAvailabilityRequestBody requestBody, CancellationToken ct = default)
    {
        var operation = client
            .CreatePostOperation(options.BffUrlHost, UserDeviceHistoryEndpoint, ct)
            .WithBody(requestBody);

        await client.ExecuteAsync(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// Returns the statistics wrapped with HTTP metadata through ExecuteWithMetadataAsync.
    /// </summary>
    public async Task<ContractWithHttpMetadataWrapper<UserStatisticsContractData>> GetUserStatisticsAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, UserStatistics, ct);
        return await client.ExecuteWithMetadataAsync<UserStatisticsContractData>(operation);
    }

    /// <summary>
    /// The four arguments are copied into a UsersStatisticsRequestBody and sent as one POST
    /// covering all listed users. The dates, the UID list and the activity type are not checked
    /// here.
    /// </summary>
    public async Task<UsersStatisticsContractData?> GetUsersStatisticsAsync(DateTime dateFrom, DateTime dateTo, List<string> firebaseUids, ActivityType activityType, CancellationToken ct = default)
    {
        var body = new UsersStatisticsRequestBody
        {
            DateFrom = dateFrom,
            DateTo = dateTo,
            FirebaseUIDs = firebaseUids,
            ActivityType = activityType
        };
        var operation = client.CreatePostOperation(options.BffUrlHost, UsersStatisticsCustomPeriodBatch, ct).WithBody(body);

        return await client.ExecuteAsync<UsersStatisticsContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// limit defaults to 20 and offset to 0. These numeric values are always sent; username and
    /// firebaseUids are passed to WithQuery even when null.
    /// </summary>
    public async Task<List<PublicUserContractData>?> SearchUsersAsync(
        string? username = null,
        string? firebaseUids = null,
        int limit = 20,
        int offset = 0,
        CancellationToken ct = default)
    {
        // The search needs at least one criterion. A call with username "  " and firebaseUids null
        // fails here, while a username alone or UIDs alone is enough.
        if (string.IsNullOrWhiteSpace(username) && string.IsNullOrWhiteSpace(firebaseUids))
        {
            throw new ArgumentException("Either username or firebaseUids must be provided.");
        }
        
        // limit and offset are converted to strings before being added, so limit 20 is sent as
        // "20".
        var operation = client.CreateGetOperation(options.BffUrlHost, SearchUsers, ct)
            .WithQuery("username", username)
            .WithQuery("firebaseUids", firebaseUids)
            .WithQuery("limit", limit.ToString())
            .WithQuery("offset", offset.ToString());
        return await client.ExecuteAsync<List<PublicUserContractData>>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<PublicUserContractData?> GetUserByUidAsync(string firebaseUid, CancellationToken ct = default)
    {
        // Null, empty and whitespace-only UIDs are rejected before any path is formatted.
        if (string.IsNullOrWhiteSpace(firebaseUid))
        {
            throw new ArgumentException("Firebase UID cannot be empty.", nameof(firebaseUid));
        }
        
        var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(GetUserByUid, firebaseUid), ct);

        return await client.ExecuteAsync<PublicUserContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }
    
    public async Task<TrainingScoreContractData> GetUserTrainingScoreAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, UserTrainingScore, ct);

        return await client.ExecuteAsync<TrainingScoreContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }
    

    public async Task<UserProgressContractData> GetUserProgressAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, UserProgress, ct);

        return await client.ExecuteAsync<UserProgressContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// Sends a POST because the preview input travels in requestBody; the computed preview is
    /// returned.
    /// </summary>
    public async Task<TrainingLoadPreviewContractData> GetUserTrainingLoadPreviewAsync(TrainingLoadPreviewRequestBody requestBody, CancellationToken ct = default)
    {
        var operation = client.CreatePostOperation(options.BffUrlHost, UserTrainingLoadPreview, ct).WithBody(requestBody);

        return await client.ExecuteAsync<TrainingLoadPreviewContractData>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<List<UserStatusContractData>?> GetUsersStatusAsync(IEnumerable<string> firebaseUids, CancellationToken ct = default)
    {
        // A null sequence fails with ArgumentNullException before anything is enumerated.
        if (firebaseUids == null) throw new ArgumentNullException(nameof(firebaseUids));

        // Materializing once lets the emptiness check, the Any scan and the Join below all work on
        // one list.
        var uidList = firebaseUids.ToList();
        // Rejects an empty list and any null or empty entry. A whitespace-only entry passes
        // because IsNullOrEmpty is used.
        if (uidList.Count == 0 || uidList.Any(string.IsNullOrEmpty))
        {
            throw new ArgumentException("At least one Firebase UID is required.", nameof(firebaseUids));
        }
        
        // The UIDs are joined into one comma-separated query value; for example, ["a", "b"]
        // becomes firebaseUids=a,b.
        var operation = client.CreateGetOperation(options.BffUrlHost, UsersStatus, ct)
                                            .WithQuery("firebaseUids", string.Join(",", uidList));

        return await client.ExecuteAsync<List<UserStatusContractData>>(operation).ConfigureAwait(continueOnCapturedContext: false);
    }
}
