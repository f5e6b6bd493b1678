/*
 * Client for club challenges. It lists them with filters and paging, reads one challenge, its
 * detail and its leaderboard, and posts item locks, unlocks, locking completion and pokes. Every
 * call except the list formats the challenge id into a route; each builds an operation on
 * options.BffUrlHost through the injected IClient and executes it. Reads deserialize into
 * contracts, while the four POST methods return no data. Lock and unlock send the same
 * LockedItemsRequestBody type to different routes.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common
{
    public class BffClubChallengeClient : IBffClubChallengeClient
    {
        /// <summary>
        /// Routes begin with "ClubChallenges" in this exact casing, and the id fills {0} verbatim.
        /// </summary>
        private const string ClubChallengesList = "ClubChallenges";
        private const string ClubChallenge = "ClubChallenges/{0}";
        private const string ClubChallengeDetail = "ClubChallenges/{0}/detail";
        private const string ClubChallengeLockedItems = "ClubChallenges/{0}/lock-items";
        private const string ClubChallengeUnlockItems = "ClubChallenges/{0}/unlock-items";
        private const string ClubChallengeItemsLockingComplete = "ClubChallenges/{0}/complete-items-locking";
        private const string ClubChallengeLeaderboard = "ClubChallenges/{0}/leaderboard";
        private const string ClubChallengePokes = "ClubChallenges/{0}/pokes";

        /// <summary>
        /// Query parameter names used by the list and leaderboard reads.
        /// </summary>
        private const string OffsetParamName = "offset";
        private const string LimitParamName = "limit";
        private const string StateParamName = "state";
        private const string ChallengeIdParamName = "challengeId";
        private const string SortByParamName = "sortBy";
        private const string SortOrderParamName = "sortOrder";

        private readonly IClient client;
        private readonly BffClientOptions options;

        internal BffClubChallengeClient(IClient client, BffClientOptions options)
        {
            this.options = options;
            this.client = client;
        }

        public async Task<List<ClubChallengeContractData>> GetClubChallengesAsync(
            string challengeId = null,
            ClubChallengeState? state = null,
            string sortBy = null,
            string sortOrder = null,
            int? offset = null,
            int? limit = null,
            CancellationToken ct = default(CancellationToken))
        {
            var request = this.client.CreateGetOperation(options.BffUrlHost, ClubChallengesList, ct);
            // All six arguments are handed to WithQuery whatever their value. state is sent as its
            // enum name via ToString, not as a number as in BffChallengeClient, and a null state
            // stays null through the ?. operator.
            request.WithQuery(StateParamName, state?.ToString())
                .WithQuery(OffsetParamName, offset)
                .WithQuery(LimitParamName, limit)
                .WithQuery(SortByParamName, sortBy)
                .WithQuery(SortOrderParamName, sortOrder)
                .WithQuery(ChallengeIdParamName, challengeId);

            // The response is a plain List rather than a paged wrapper, so offset and limit are
            // the only paging controls the caller has.
            return await this.client.ExecuteAsync<List<ClubChallengeContractData>>(request).ConfigureAwait(false);
        }

        public async Task<ClubChallengeContractData> GetClubChallengeAsync(string id, CancellationToken ct = default(CancellationToken))
        {
            // The base route returns ClubChallengeContractData; GetClubChallengeDetailAsync uses
            // the /detail route for a different contract.
            var request = this.client.CreateGetOperation(options.BffUrlHost, string.Format(ClubChallenge, id), ct);

            return await this.client.ExecuteAsync<ClubChallengeContractData>(request).ConfigureAwait(false);
        }

        public async Task<ClubChallengeDetailContractData> GetClubChallengeDetailAsync(
            string id,
            CancellationToken ct = default(CancellationToken))
        {
            var request = this.client.CreateGetOperation(options.BffUrlHost, string.Format(ClubChallengeDetail, id), ct);

            return await this.client.ExecuteAsync<ClubChallengeDetailContractData>(request).ConfigureAwait(false);
        }

        public async Task<ClubChallengeLeaderboardContractData> GetClubChallengeLeaderboardAsync(
            string challengeId,
            int? offset = null,
            int? limit = null,
            CancellationToken ct = default(CancellationToken))
        {
            // challengeId goes into the path, while offset and limit go into the query and are
            // passed even when null.
            var request = this.client.CreateGetOperation(options.BffUrlHost, string.Format(ClubChallengeLeaderboard, challengeId), ct);
            request.WithQuery(OffsetParamName, offset)
                .WithQuery(LimitParamName, limit);

            return await this.client.ExecuteAsync<ClubChallengeLeaderboardContractData>(request).ConfigureAwait(false);
        }

        public async Task SendClubChallengeLockedItemsAsync(
            string challengeId,
            LockedItemsRequestBody lockedItems,
            CancellationToken ct = default(CancellationToken))
        {
            // POSTs the items to lock-items. SendClubChallengeUnlockedItemsAsync posts the same
            // body type to unlock-items.
            var request = this.client.CreatePostOperation(options.BffUrlHost, string.Format(ClubChallengeLockedItems, challengeId), ct).WithBody(lockedItems);

            await this.client.ExecuteAsync(request).ConfigureAwait(false);
        }

        public async Task SendClubChallengeUnlockedItemsAsync(
            string challengeId,
            LockedItemsRequestBody lockedItems,
            CancellationToken ct = default(CancellationToken))
        {
            // Same body type as the lock call, sent to the unlock-items route.
            var request = this.client.CreatePostOperation(options.BffUrlHost, string.Format(ClubChallengeUnlockItems, challengeId), ct).WithBody(lockedItems);

            await this.client.ExecuteAsync(request).ConfigureAwait(false);
        }

        public async Task SendClubChallengeItemsLockingCompleteAsync(string challengeId, CancellationToken ct = default(CancellationToken))
        {
            // No body; the complete-items-locking route alone carries the request.
            var request = this.client.CreatePostOperation(options.BffUrlHost, string.Format(ClubChallengeItemsLockingComplete, challengeId), ct);

            await this.client.ExecuteAsync(request).ConfigureAwait(false);
        }

        public async Task SendClubChallengePokeAsync(
            string challengeId,
            ClubChallengePokeRequestBody poke,
            CancellationToken ct = default(CancellationToken))
        {
            // The poke body is attached to the POST on the pokes route for this challenge.
            var request = this.client.CreatePostOperation(options.BffUrlHost, string.Format(ClubChallengePokes, challengeId), ct)
                .WithBody(poke);

            await this.client.ExecuteAsync(request).ConfigureAwait(false);
        }
    }
}
