/*
 * Reads feature flag values for a list of evaluation contexts from the service at
 * options.BffUrlHost. Get picks a typed endpoint from the flag's type. All three public calls pass
 * the contexts through BuildContextsQuery, which turns them into indexed query keys on the same
 * operation before it runs. The response is deserialized to the type each call asks for: T for a
 * single flag, a name-to-value dictionary for all flags, or a list of flag details.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common;

public class BffFeatureFlagClient : IBffFeatureFlagClient
{
    /// <summary>
    /// Each {0} takes the flag name from FeatureFlagBff.Flag, e.g. featureflag/bool/{0} with flag x
    /// gives featureflag/bool/x.
    /// </summary>
    private const string BoolEndpoint = "featureflag/bool/{0}";
    private const string IntEndpoint = "featureflag/int/{0}";
    private const string FloatEndpoint = "featureflag/float/{0}";
    private const string StringEndpoint = "featureflag/string/{0}";
    private const string ListEndpoint = "featureflag/all";
    private const string ListDetailEndpoint = "featureflag/all-details";

    private const string FilterFlagsQueryParam = "filterFlags";

    private readonly IClient client;
    private readonly BffClientOptions options;

    internal BffFeatureFlagClient(IClient client, BffClientOptions options)
    {
        this.client = client;
        this.options = options;
    }

    /// <summary>
    /// T is chosen by the caller, and the result is whatever ExecuteAsync deserializes into T. The
    /// default value is sent as text, so a bool default of true goes as True and an int 3 goes as
    /// 3.
    /// </summary>
    public async Task<T?> Get<T>(FeatureFlagBff flagBff, List<FeatureFlagContext> context, T defaultValue = default, CancellationToken ct = default)
    {
        var flagType = flagBff.Type;

        // Only Bool, Int, Float and String are supported; any other type throws before a
        // request is built.
        var typeTemplate = flagType switch
        {
            FeatureFlagType.Bool => BoolEndpoint,
            FeatureFlagType.Int => IntEndpoint,
            FeatureFlagType.Float => FloatEndpoint,
            FeatureFlagType.String => StringEndpoint,
            _ => throw new ArgumentOutOfRangeException(nameof(flagBff.Type), $"Unsupported feature flag type: {flagBff.Type}")
        };

        var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(typeTemplate, flagBff.Flag), ct);

        // BuildContextsQuery returns the very operation it was given, so this assignment keeps the
        // same instance.
        operation = BuildContextsQuery(operation, context);

        // The default value is sent as its ToString() text, escaped by WithQuery. A null default
        // gives an empty string, which WithQuery leaves out.
        operation
            .WithQuery("defaultValue", defaultValue?.ToString() ?? string.Empty);

        return await client.ExecuteAsync<T>(operation).ConfigureAwait(false);
    }

    public async Task<Dictionary<string, object>?> GetAll(List<FeatureFlagContext> context, CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, ListEndpoint, ct);
        operation = BuildContextsQuery(operation, context);
        return await client.ExecuteAsync<Dictionary<string, object>?>(operation);
    }

    public async Task<List<FeatureFlagDetailContractData>?> GetAllDetails(List<FeatureFlagContext> context, List<string>? filterFlags = null, CancellationToken ct = default)
    {
        var operation = client.CreateGetOperation(options.BffUrlHost, ListDetailEndpoint, ct);
        operation = BuildContextsQuery(operation, context);
        // A null or empty list adds nothing; otherwise the names are comma-joined, so a list of a
        // and b is sent as a,b.
        if (filterFlags != null && filterFlags.Count > 0)
        {
            operation.WithQuery(FilterFlagsQueryParam, string.Join(",", filterFlags));
        }

        return await client.ExecuteAsync<List<FeatureFlagDetailContractData>?>(operation);
    }

    /// <summary>
    /// Flattens the contexts into indexed query keys. For example, the first context becomes
    /// context[0].Kind and context[0].Key, plus context[0].Attributes[name] for each attribute.
    /// Kind and Key are escaped by WithQuery, which leaves out a null one.
    /// </summary>
    private static IBffOperation BuildContextsQuery(IBffOperation operation, List<FeatureFlagContext> context)
    {
        // context must not be null, because Count is read directly; an empty list adds no keys.
        for (var i = 0; i < context.Count; ++i)
        {
            var c = context[i];
            operation.WithQuery($"context[{i}].Kind", c.Kind);
            operation.WithQuery($"context[{i}].Key", c.Key);

            if (c.Attributes != null)
            {
                foreach (var pair in c.Attributes)
                {
                    // An attribute whose name or value is null or empty is skipped, so no
                    // context[i].Attributes[...] key appears for it.
                    if (string.IsNullOrEmpty(pair.Key) || string.IsNullOrEmpty(pair.Value))
                    {
                        continue;
                    }

                    // The attribute name is escaped here because it sits inside the query key; a
                    // name with a space, such as plan tier, becomes Attributes[plan%20tier].
                    operation.WithQuery($"context[{i}].Attributes[{Uri.EscapeDataString(pair.Key)}]", pair.Value);
                }
            }
        }

        return operation;
    }
}
