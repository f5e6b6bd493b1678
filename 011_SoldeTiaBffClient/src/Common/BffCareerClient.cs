/*
 * Exposes two parameterless GET calls, one for career status and one for the career overview. Each
 * builds an operation on options.BffUrlHost with a fixed route through the injected IClient and
 * returns the deserialized contract directly, without an HTTP metadata wrapper.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common
{
    public class BffCareerClient : IBffCareerClient
    {
        /// <summary>
        /// Fixed routes with no placeholders, so neither method takes an id.
        /// </summary>
        private const string CareerUserStatus = "career/user-status";
        private const string CareerUserOverview = "career/user-overview";

        private readonly IClient client;
        private readonly BffClientOptions options;

        internal BffCareerClient(IClient client, BffClientOptions options)
        {
            this.options = options;
            this.client = client;
        }

        public async Task<CareerStatusContractData> GetUserStatus(CancellationToken ct = default(CancellationToken))
        {
            var request = this.client.CreateGetOperation(options.BffUrlHost, CareerUserStatus, ct);
            return await this.client.ExecuteAsync<CareerStatusContractData>(request);
        }

        public async Task<CareerOverviewContractData> GetCareerOverview(CancellationToken ct = default(CancellationToken))
        {
            var request = this.client.CreateGetOperation(options.BffUrlHost, CareerUserOverview, ct);
            return await this.client.ExecuteAsync<CareerOverviewContractData>(request).ConfigureAwait(false);
        }
    }
}
