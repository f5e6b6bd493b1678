/*
 * Exposes the subscription endpoints as typed async calls on a shared IClient. Each method builds
 * a GET or POST operation against options.BffUrlHost plus one of the fixed relative paths below,
 * attaches a request body where one is needed, and hands the operation to the client to execute.
 * The class keeps no per-call state, so its methods can be called in any order.
 */
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Response.Subscription;

namespace SoldeTia.Bff.Client.Common;

public class BffSubscriptionClient : IBffSubscriptionClient
{
    private readonly IClient client;
    private readonly BffClientOptions options;

    private const string DailyPass = "subscription/daily-pass";
    private const string DeviceAvailability = "subscription/device-availability";
    private const string MileageBudget = "subscription/mileage-budget";
    private const string SubscriptionOverview = "subscription/overview"; 
    private const string RiddenDistance = "subscription/ridden-distance";

    /// <summary>
    /// The constructor is internal, so instances come only from code in this assembly; both
    /// dependencies are stored as given and every call uses them.
    /// </summary>
    internal BffSubscriptionClient(IClient client, BffClientOptions options)
    {
        this.options = options;
        this.client = client;
    }

    public async Task<DailyPassContractData> GetDailyPassOverview(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, DailyPass, ct);

        return await client.ExecuteAsync<DailyPassContractData>(operation);
    }

    /// <summary>
    /// Sends a POST with requestBody as the payload even though it returns data; the result is
    /// typed as DeviceAvailabilityContractData.
    /// </summary>
    public async Task<DeviceAvailabilityContractData> GetDeviceAvailability(DeviceAvailabilityRequestBody requestBody, CancellationToken ct = default)
    {
        var operation = client
            .CreatePostOperation(options.BffUrlHost, DeviceAvailability, ct)
            .WithBody(requestBody);

        return await client.ExecuteAsync<DeviceAvailabilityContractData>(operation);
    }

    public async Task<MileageBudgetContractData> GetMileageBudget(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, MileageBudget, ct);

        return await client.ExecuteAsync<MileageBudgetContractData>(operation);
    }

    /// <summary>
    /// Calls ExecuteWithMetadataAsync rather than ExecuteAsync, so callers get the overview inside
    /// ContractWithHttpMetadataWrapper instead of the bare contract.
    /// </summary>
    public async Task<ContractWithHttpMetadataWrapper<UserSubscriptionOverviewContractData>> GetUserSubscriptionOverview(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, SubscriptionOverview, ct);

        return await client.ExecuteWithMetadataAsync<UserSubscriptionOverviewContractData>(operation);
    }

    /// <summary>
    /// Uses the non-generic ExecuteAsync, so the caller receives no response data, only the
    /// completed or faulted task.
    /// </summary>
    public async Task SetRiddenDistance(RiddenDistanceRequestBody requestBody, CancellationToken ct = default)
    {
        var operation = client.CreatePostOperation(options.BffUrlHost, RiddenDistance, ct).WithBody(requestBody);
        await client.ExecuteAsync(operation);
    }
}
