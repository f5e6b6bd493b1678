/*
 * Reports recommendation engagement to the BFF host and fetches a ride-next recommendation for a
 * route. The two reporting methods POST a dictionary of mixed values, while the getter formats the
 * route id into its path. All three build the operation on the injected IClient and run it on that
 * same client.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common
{
    public class BffRecommendationClient : IBffRecommendationClient
    {
        /// <summary>
        /// {0} takes the integer route id, e.g. 42 gives recommendation/ride-next/route/42.
        /// </summary>
        private const string RideNextRouteEndpoint = "recommendation/ride-next/route/{0}";
        private const string ViewPortEndpoint = "recommendation/viewport";
        private const string DetailViewEndpoint = "recommendation/detailview";

        private readonly IClient client;
        private readonly BffClientOptions options;

        internal BffRecommendationClient(IClient client, BffClientOptions options)
        {
            this.client = client;
            this.options = options;
        }      

        /// <summary>
        /// The dictionary is typed object so strings, a double and a nullable long can sit side by
        /// side. The optional keys recommendationId and unixTimestamp are always present and simply
        /// hold null when not supplied.
        /// </summary>
        public async Task SetViewPortAsync(string itemId, double portion, string sessionId, string recommendationId = null, long? unixTimestamp = null, CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreatePostOperation(options.BffUrlHost, ViewPortEndpoint, ct)
                .WithBody(new Dictionary<string, object>
                {
                    { "itemId", itemId },
                    { "portion", portion },
                    { "sessionId", sessionId },
                    { "recommendationId", recommendationId },
                    { "unixTimestamp", unixTimestamp }
                });

            await client.ExecuteAsync(operation);
        }

        /// <summary>
        /// Same shape as the view-port report but without portion and sessionId; durationInSeconds,
        /// recommendationId and unixTimestamp stay in the dictionary as null when omitted.
        /// </summary>
        public async Task SetDetailViewAsync(string itemId, string recommendationId = null, int? durationInSeconds = null, long? unixTimestamp = null, CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreatePostOperation(options.BffUrlHost, DetailViewEndpoint, ct)
                .WithBody(new Dictionary<string, object>
                {
                    { "itemId", itemId },
                    { "durationInSeconds", durationInSeconds },
                    { "recommendationId", recommendationId },
                    { "unixTimestamp", unixTimestamp }
                });

            await client.ExecuteAsync(operation);
        }

        public async Task<RideNextRecommendationContractData> GetRideNextRecommendationAsync(int routeId, CancellationToken ct = default(CancellationToken))
        {
            // The only input is the route id in the path; the deserialized recommendation is
            // returned as is.
            var operation = client.CreateGetOperation(options.BffUrlHost, string.Format(RideNextRouteEndpoint, routeId), ct);
            return await client.ExecuteAsync<RideNextRecommendationContractData>(operation);
        }
    }
}
