/*
 * Reads, lists, registers for and unregisters from challenges through the BFF. Each method builds
 * an operation on options.BffUrlHost via the injected IClient and executes it into a
 * ChallengeContractData or a paged list of them. The list call is the only one that adds query
 * parameters, and it takes them from an optional GetChallengesRequestContract.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common
{
    public class BffChallengeClient : IBffChallengeClient
    {
        /// <summary>
        /// The challenge id fills {0} verbatim; for example id "c1" gives "challenge/c1/register".
        /// </summary>
        private const string ChallengeDetail = "challenge/{0}";
        private const string ChallengeRegister = "challenge/{0}/register";
        private const string ChallengeUnregister = "challenge/{0}/unregister";
        private const string ChallengesList = "challenges";
        /// <summary>
        /// Query parameter names for the list call. The status name is used once per requested
        /// status, so it can appear several times in one request.
        /// </summary>
        private const string OffsetParamName = "offset";
        private const string LimitParamName = "limit";
        private const string MaxDaysBeforeParamName = "maxDaysBefore";
        private const string MaxDaysAfterParamName = "maxDaysAfter";
        private const string IsCompletedParamName = "isCompleted";
        private const string IsSignedParamName = "isSigned";
        private const string OrderTypeParamName = "orderType";
        private const string OrderDirectionParamName = "orderDirection";
        private const string StatusParamName = "status";

        private readonly IClient client;
        private readonly BffClientOptions options;

        internal BffChallengeClient(IClient client, BffClientOptions options)
        {
            this.options = options;
            this.client = client;
        }

        public async Task<ChallengeContractData> GetDetailAsync(string id, CancellationToken ct = default(CancellationToken))
        {
            var request = this.client.CreateGetOperation(options.BffUrlHost, string.Format(ChallengeDetail, id), ct);
            return await this.client.ExecuteAsync<ChallengeContractData>(request).ConfigureAwait(false);
        }

        public async Task<PagedListResponse<ChallengeContractData>> GetListAsync(
            GetChallengesRequestContract requestParam,
            CancellationToken ct = default(CancellationToken))
        {
            var request = this.client.CreateGetOperation(options.BffUrlHost, ChallengesList, ct);
            // A null requestParam sends the bare list route with no query parameters at all.
            if (requestParam != null)
            {
                // Every field is passed to WithQuery even when it is unset. The two enums are cast
                // to int?, so they go out as numbers, and an unset one stays null.
                request.WithQuery(LimitParamName, requestParam.Limit)
                .WithQuery(OffsetParamName, requestParam.Offset)
                .WithQuery(MaxDaysBeforeParamName, requestParam.MaxDaysBefore)
                .WithQuery(MaxDaysAfterParamName, requestParam.MaxDaysAfter)
                .WithQuery(IsCompletedParamName, requestParam.IsCompleted)
                .WithQuery(IsSignedParamName, requestParam.IsSigned)
                .WithQuery(OrderTypeParamName, (int?)requestParam.OrderByType)
                .WithQuery(OrderDirectionParamName, (int?)requestParam.OrderDirection);

                // Each status is cast to int and added under the same name; for example, statuses
                // with values 1 and 3 produce two WithQuery calls named status, with 1 and 3.
                if (requestParam.Statuses != null)
                {
                    foreach (var status in requestParam.Statuses)
                    {
                        request.WithQuery(StatusParamName, (int)status);
                    }
                }
            }

            return await this.client.ExecuteAsync<PagedListResponse<ChallengeContractData>>(request).ConfigureAwait(false);
        }

        public async Task<ChallengeContractData> RegisterAsync(string id, CancellationToken ct = default(CancellationToken))
        {
            // POST with no body, so the route alone says what to do. The response is read back as
            // the challenge contract.
            var request = this.client.CreatePostOperation(options.BffUrlHost, string.Format(ChallengeRegister, id), ct);
            return await this.client.ExecuteAsync<ChallengeContractData>(request).ConfigureAwait(false);
        }

        public async Task<ChallengeContractData> UnregisterAsync(string id, CancellationToken ct = default(CancellationToken))
        {
            // Same shape as RegisterAsync, differing only in the unregister route.
            var request = this.client.CreatePostOperation(options.BffUrlHost, string.Format(ChallengeUnregister, id), ct);
            return await this.client.ExecuteAsync<ChallengeContractData>(request).ConfigureAwait(false);
        }
    }
}
