// Stand-in for the app's servers: the analytics collector. The app's tracker posts its events in
// batches (a payload_data JSON body) to the tracker protocol's path; each batch is kept.
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace BackendStandIn
{
    public sealed partial class ServerState
    {
        /// <summary>
        /// The analytics batches received, in order.
        /// </summary>
        public List<JsonElement> AnalyticsBatches { get; } = new List<JsonElement>();
    }
}

namespace BackendStandIn.Areas
{
    public static class Analytics
    {
        public static void Map(ServerHost host) =>
            host.Routes("SnowplowEndpoint").MapPost("/com.snowplowanalytics.snowplow/tp2", async (HttpContext context) =>
            {
                JsonElement batch;
                try
                {
                    batch = await JsonSerializer.DeserializeAsync<JsonElement>(context.Request.Body);
                }
                catch (JsonException e)
                {
                    return Replies.Error(context, StatusCodes.Status400BadRequest, "invalid_payload", e.Message);
                }
                lock (host.State.Gate)
                    host.State.AnalyticsBatches.Add(batch);
                return Results.Ok();
            });
    }
}
