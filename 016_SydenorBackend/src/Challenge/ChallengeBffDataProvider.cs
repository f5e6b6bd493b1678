/*
 * Reads challenges from the BFF client one page at a time and turns each contract into a
 * ChallengeItem, and turns the register and unregister responses into success flags.
 * GetChallengesAsync starts at the filter's Offset and asks for Limit items per request. It moves
 * the offset forward after every page that has data, and it stops when a request fails, the shared
 * timeout fires, a page comes back empty, or the offset reaches the reported TotalCount. Every
 * page request in one call shares a single timeout token.
 */
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;
using NLog;
using PeldaRia.Logging;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.Common.Cancellation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Sydenor.Backend.Challenge
{
    public class ChallengeBffDataProvider : IChallengeDataProvider
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// One timeout for the whole paging loop, not for each request, so a slow first page leaves
        /// less time for the rest.
        /// </summary>
        private static readonly TimeSpan TimeoutInMinutes = TimeSpan.FromMinutes(1);

        private readonly IBffChallengeClient bffChallengeClient;
        private readonly ICancellationSourceProvider cancellationSourceProvider;

        public ChallengeBffDataProvider(IBffChallengeClient bffChallengeClient, ICancellationSourceProvider cancellationSourceProvider)
        {
            this.bffChallengeClient = bffChallengeClient;
            this.cancellationSourceProvider = cancellationSourceProvider;
        }

        public async Task<IReadOnlyList<ChallengeItem>> GetChallengesAsync(ChallengesQueryFilter? filter = null)
        {
            List<SoldeTia.Bff.Model.Response.ChallengeContractData> challenges = new List<SoldeTia.Bff.Model.Response.ChallengeContractData>();
            // A null filter becomes the defaults, so the first request uses Offset 0 and Limit 30
            // with an empty status list.
            filter ??= new ChallengesQueryFilter();
            // These enum casts go by numeric value, so the filter's OrderType and OrderDirection
            // values must match the BFF enums member for member.
            GetChallengesRequestContract? queryRequestContract = new GetChallengesRequestContract
            {
                Limit = filter.Limit,
                Offset = filter.Offset,
                Statuses = filter.Statuses,
                IsCompleted = filter.IsCompleted,
                IsSigned = filter.IsSigned,
                OrderDirection = (GetChallengesOrderDirection?)filter.OrderDirection,
                MaxDaysAfter = filter.MaxDaysAfter,
                MaxDaysBefore = filter.MaxDaysBefore,
                OrderByType = (GetChallengesOrderType?)filter.OrderByType,
            };
            using AggregatedCancellationTokenSource cts = cancellationSourceProvider.CreateTimeoutChildUserOperationSource(TimeoutInMinutes);
            // Stays null when a request throws, which the loop treats like an empty page.
            PagedListResponse<ChallengeContractData>? response = null;
            do
            {
                try
                {
                    response = await bffChallengeClient.GetListAsync(requestParam: queryRequestContract, ct: cts.Token).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // A failed request is only logged at Info level and ends the loop, so the
                    // caller gets the pages already collected and sees no exception.
                    Log.Info($"API request to get challenges from BFF failed.", ex);
                    response = null;
                }

                // Ends on cancellation, failure or an empty page, so the while condition below
                // only ever reads a non-null response.
                if (cts.IsCanceled || response == null || response.Data.Count == 0)
                {
                    break;
                }

                challenges.AddRange(response.Data);
                // Advances by one page, for example Offset 0 and Limit 30 with TotalCount 75 give
                // 30, then 60, then 90, which stops the loop after three pages. If Offset or Limit
                // is null the sum is null, the comparison is false, and only one page is read.
                queryRequestContract.Offset = queryRequestContract.Offset + queryRequestContract.Limit;
            }
            while (response.TotalCount > queryRequestContract.Offset);

            return challenges.Select(ch => new ChallengeItem(ch)).ToList().AsReadOnly();
        }

        public async Task<bool> RegisterToChallengeAsync(string challengeId)
        {
            var response = await bffChallengeClient.RegisterAsync(challengeId).ConfigureAwait(false);
            // Registration counts as successful when the returned user status is anything other
            // than NONE.
            return response is not null && response.UserStatus != ChallengeContractUserStatus.CHALLENGE_USER_STATUS_NONE;
        }

        public async Task<bool> UnregisterFromChallengeAsync(string challengeId)
        {
            var response = await bffChallengeClient.UnregisterAsync(challengeId).ConfigureAwait(false);
            // Unregistration counts as successful when the returned user status is anything other
            // than SIGNED.
            return response is not null && response.UserStatus != ChallengeContractUserStatus.CHALLENGE_USER_STATUS_SIGNED;
        }
    }
}
