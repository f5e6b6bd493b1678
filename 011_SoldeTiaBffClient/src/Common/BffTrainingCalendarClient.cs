/*
 * Fetches training calendar data: today's planned entries and a list of upcoming calendar days.
 * Each method builds a GET operation on options.BffUrlHost and executes it through the shared
 * IClient, which returns the typed result.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common;

public class BffTrainingCalendarClient : IBffTrainingCalendarClient
{
    private const string PlannedEntriesEndpoint = "training-calendar/planned-entries";
    private const string UpcomingCalendarEntriesEndpoint = "training-calendar/calendar-entries/upcoming";
    private const string DaysQueryParamName = "days";

    private readonly IClient client;
    private readonly BffClientOptions options;

    internal BffTrainingCalendarClient(IClient client, BffClientOptions options)
    {
        this.client = client;
        this.options = options;
    }

    public async Task<UserCalendarPlannedEntriesContractData> GetCurrentDayPlannedEntries(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, PlannedEntriesEndpoint, ct);

        return await client.ExecuteAsync<UserCalendarPlannedEntriesContractData>(operation);
    }

    /// <summary>
    /// days is always handed to WithQuery, null included. For example, days = 7 adds a "days" query
    /// value of 7 to training-calendar/calendar-entries/upcoming. The response is typed as a list
    /// of calendar days.
    /// </summary>
    public async Task<List<UserCalendarDayContractData>> GetUpcomingCalendarEntries(int? days = null, CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, UpcomingCalendarEntriesEndpoint, ct).WithQuery(DaysQueryParamName, days);

        return await client.ExecuteAsync<List<UserCalendarDayContractData>>(operation);
    }
}
