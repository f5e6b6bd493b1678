/*
 * Reads rate-box information and posts a rating to the BFF host. Both methods build an operation
 * on the injected IClient against options.BffUrlHost and run it on that same client. The rating
 * call passes its request body object through unchanged and returns no data.
 */
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using System.Threading;
using System.Threading.Tasks;

namespace SoldeTia.Bff.Client.Common
{
    public class BffRateBoxClient: IBffRateBoxClient
    {
        private const string RateBoxInfoEndpoint = "ratebox/info";
        private const string RateBoxRatingEndpoint = "ratebox/rating";

        private readonly IClient client;
        private readonly BffClientOptions options;

        internal BffRateBoxClient(IClient client, BffClientOptions options)
        {
            this.options = options;
            this.client = client;
        }

        public async Task<RateBoxContractData> GetRateBoxInfo(CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreateGetOperation(
                options.BffUrlHost, 
                RateBoxInfoEndpoint, 
                ct);

            return await client.ExecuteAsync<RateBoxContractData>(operation);
        }

        /// <summary>
        /// requestBody is attached exactly as passed; ConfigureAwait(false) means the method does
        /// not resume on the caller's synchronization context, and nothing follows the await
        /// anyway.
        /// </summary>
        public async Task RateBoxRating(RateBoxRatingRequestBody requestBody, CancellationToken ct = default(CancellationToken))
        {
            var operation = client.CreatePostOperation(
                    options.BffUrlHost, 
                    RateBoxRatingEndpoint,
                    ct)
                .WithBody(requestBody);

            await client.ExecuteAsync(operation).ConfigureAwait(false);
        }
    }
}
