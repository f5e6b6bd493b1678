/*
 * Groups unrelated single-request calls to the service at options.BffUrlHost: trainer parameters,
 * settings hints, release notes for a version, a ping, a signed upload URL and reporting app
 * actions. Each builds one operation on the shared IClient and awaits it. Ping and action
 * reporting check their input first and throw before any request is built. Ping is a HEAD request
 * with its own timeout, and neither it nor the action report reads a response body.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using SoldeTia.Bff.Model.Response;
using SoldeTia.Bff.Model.Requests;

namespace SoldeTia.Bff.Client.Common;

public class BffMiscClient : IBffMiscClient
{
    private const string ClassicTrainersParametersRequest = "misc/classic-trainers-parameters";
    private const string SettingsHintsRequest = "misc/settings-hints";
    private const string WhatsNewRequest = "misc/whats-new";
    private const string MiscPingRequest = "misc/ping";
    private const string PerformanceMeasurementSignedUrlRequest = "misc/performance-measurement/upload-url";
    private const string ReportAppActionRequest = "misc/app-actions/{0}";

    private readonly IClient client;
    private readonly BffClientOptions options;

    internal BffMiscClient(IClient client, BffClientOptions options)
    {
        this.client = client;
        this.options = options;
    }

    public async Task<ClassicTrainerParametersContractData[]?> GetClassicTrainersParametersAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, ClassicTrainersParametersRequest, ct);
        return await client.ExecuteAsync<ClassicTrainerParametersContractData[]?>(operation).ConfigureAwait(false);
    }

    public async Task<List<SettingsHintContractData>?> GetSettingsHintsAsync(CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, SettingsHintsRequest, ct);
        return await client.ExecuteAsync<List<SettingsHintContractData>>(operation).ConfigureAwait(false);
    }

    public async Task<List<WhatsNewContractData>?> GetWhatsNewAsync(string version, CancellationToken ct = default)
    {
        // The version string is sent as the version query value.
        var operation = client.CreateGetOperation(options.BffUrlHost, WhatsNewRequest, ct)
            .WithQuery("version", version);

        return await client.ExecuteAsync<List<WhatsNewContractData>>(operation).ConfigureAwait(false);
    }

    public async Task PingAsync(double timeoutInSeconds, CancellationToken ct = default)
    {
        // NaN, infinities, zero and negative values are rejected before any request; 2.5 passes
        // and becomes a 2.5-second timeout that applies to this request only.
        if (double.IsNaN(timeoutInSeconds) || double.IsInfinity(timeoutInSeconds) || timeoutInSeconds <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(timeoutInSeconds), timeoutInSeconds, "Timeout must be a finite positive value in seconds.");
        }

        var operation = client.CreateHeadOperation(options.BffUrlHost, MiscPingRequest, ct)
            .WithRequestTimeout(TimeSpan.FromSeconds(timeoutInSeconds));

        await client.ExecuteAsync(operation).ConfigureAwait(false);
    }

    public async Task<PerformanceMeasurementSignedUrlContractData> GetPerformanceMeasurementSignedUrlAsync(
        PerformanceMeasurementSignedUrlRequestBody body,
        CancellationToken ct = default)
    {
        // The caller's body object is passed to WithBody as given.
        var operation = client.CreatePostOperation(options.BffUrlHost, PerformanceMeasurementSignedUrlRequest, ct)
            .WithBody(body);
        return await client.ExecuteAsync<PerformanceMeasurementSignedUrlContractData>(operation).ConfigureAwait(false);
    }

    public async Task ReportAppActionAsync(AppAction action, CancellationToken ct = default)
    {
        // ToWireValue returns null for an action it cannot map, and that null becomes an exception
        // before any request is made; otherwise the returned text fills {0} of the path.
        var actionValue = action.ToWireValue()
                          ?? throw new ArgumentOutOfRangeException(nameof(action), action, "Unknown app action");

        var operation = client.CreatePostOperation(options.BffUrlHost, string.Format(ReportAppActionRequest, actionValue), ct);
        await client.ExecuteAsync(operation).ConfigureAwait(false);
    }
}
