// Stand-in for the app's servers: the feature flags (the BFF's /featureflag): the details of the
// flags the app asks for, all values, and one flag's value by its type, which is the app's default
// (sent with the request) when the flag is not seeded or has another type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace BackendStandIn.Areas
{
    public static class FeatureFlags
    {
        public static void Map(ServerHost host)
        {
            var state = host.State;
            var bff = host.SignedInRoutes("BffApiUrl");

            bff.MapGet("/featureflag/all-details", (Account rider, string filterFlags) =>
                Replies.Ok(state.FeatureFlags(filterFlags?.Split(',', StringSplitOptions.RemoveEmptyEntries).ToHashSet())));
            bff.MapGet("/featureflag/all", (Account rider) =>
                Replies.Ok(state.FeatureFlags(null).ToDictionary(f => f.Flag, f => f.Value)));
            bff.MapGet("/featureflag/{type}/{flag}", (HttpContext context, Account rider, string type, string flag, string defaultValue) =>
            {
                var value = state.FeatureFlags(new[] { flag }).FirstOrDefault()?.Value as JsonElement?;
                var fallback = defaultValue ?? "";
                switch (type)
                {
                    case "bool":
                        return Replies.Ok(value is { ValueKind: JsonValueKind.True or JsonValueKind.False } ? value.Value.GetBoolean() : bool.TryParse(fallback, out var b) && b);
                    case "int":
                        return Replies.Ok(value is { ValueKind: JsonValueKind.Number } && value.Value.TryGetInt32(out var i) ? i : int.TryParse(fallback, out i) ? i : 0);
                    case "float":
                        return Replies.Ok(value is { ValueKind: JsonValueKind.Number } ? value.Value.GetDouble()
                            : double.TryParse(fallback, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0);
                    case "string":
                        return Replies.Ok(value is { ValueKind: JsonValueKind.String } ? value.Value.GetString() : fallback.Length == 0 ? null : fallback);
                    default:
                        return Replies.NotFound(context);
                }
            });
        }
    }
}
