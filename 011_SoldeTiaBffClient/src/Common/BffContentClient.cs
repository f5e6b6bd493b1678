/*
 * Fetches content from the BFF in three forms: lists of newly added items of one kind, a content
 * container addressed by a ContentAddress, and further containers for paging through that address.
 * The six GetNew methods all go through the private generic GetNewContentAsync, which pairs a
 * NewContentItemType with the matching list contract type. The container call and the load-more
 * call both turn ContentAddress.Path and its Parameters dictionary into query parameters in the
 * same way.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Content;
using SoldeTia.Bff.Model.Requests;
using SoldeTia.Bff.Model.Response;

namespace SoldeTia.Bff.Client.Common
{
    public class BffContentClient : IBffContentClient
    {
        private readonly IClient client;
        private readonly BffClientOptions options;
        /// <summary>
        /// {0} receives a NewContentItemType, and string.Format writes the enum member name; for
        /// example NewContentItemType.Route gives "content/new/Route".
        /// </summary>
        private const string ContentNew = "content/new/{0}";
        private const string LimitQueryParamName = "limit";
        private const string LastDaysCountParamName = "lastDaysCount";
        private const string ContentContainer = "content";
        private const string LoadMore = "content/load-more";

        internal BffContentClient(IClient client, BffClientOptions options)
        {
            this.client = client;
            this.options = options;
        }

        /// <summary>
        /// The constraint keeps T to BaseNewContentContractData types. Nothing checks that T
        /// matches the item type, so each caller must pair them correctly.
        /// </summary>
        private async Task<T> GetNewContentAsync<T>(
            NewContentItemType type,
            int? limit = null,
            int? lastDaysCount = null,
            CancellationToken ct = default(CancellationToken))
            where T : BaseNewContentContractData
        {
            var request = this.client.CreateGetOperation(options.BffUrlHost, string.Format(ContentNew, type), ct);

            // limit and lastDaysCount are added only when they have a value, so an unset one is
            // left out of the query entirely.
            if (limit.HasValue )
            {
                request.WithQuery(LimitQueryParamName, limit.Value);
            }

            if (lastDaysCount.HasValue)
            {
                request.WithQuery(LastDaysCountParamName, lastDaysCount.Value);
            }

            return await this.client.ExecuteAsync<T>(request);
        }

        /// <summary>
        /// Each public wrapper fixes one item type and its element contract. This one requests
        /// content/new/AvatarPart and reads
        /// NewContentListContractData&lt;AvatarPartItemContractData&gt;.
        /// </summary>
        public Task<NewContentListContractData<AvatarPartItemContractData>> GetNewAvatarPartsContentAsync(
            int? limit = null,
            int? lastDaysCount = null,
            CancellationToken ct = default(CancellationToken)) =>
            this.GetNewContentAsync<NewContentListContractData<AvatarPartItemContractData>>(
                NewContentItemType.AvatarPart,
                limit,
                lastDaysCount,
                ct);

        public Task<NewContentListContractData<EventContractData>> GetNewEventsContentAsync(
            int? limit = null,
            int? lastDaysCount = null,
            CancellationToken ct = default(CancellationToken)) =>
            this.GetNewContentAsync<NewContentListContractData<EventContractData>>(
                NewContentItemType.Event,
                limit,
                lastDaysCount,
                ct);

        public Task<NewContentListContractData<ChallengeContractData>> GetNewChallengesContentAsync(
            int? limit = null,
            int? lastDaysCount = null,
            CancellationToken ct = default(CancellationToken)) =>
            this.GetNewContentAsync<NewContentListContractData<ChallengeContractData>>(
                NewContentItemType.Challenge,
                limit,
                lastDaysCount,
                ct);

        public Task<NewContentListContractData<TrainingPlanContractData>> GetNewTrainingPlansContentAsync(
            int? limit = null,
            int? lastDaysCount = null,
            CancellationToken ct = default(CancellationToken)) =>
            this.GetNewContentAsync<NewContentListContractData<TrainingPlanContractData>>(
                NewContentItemType.TrainingPlan,
                limit,
                lastDaysCount,
                ct);

        public Task<NewContentListContractData<WorkoutContractData>> GetNewWorkoutsContentAsync(
            int? limit = null,
            int? lastDaysCount = null,
            CancellationToken ct = default(CancellationToken)) =>
            this.GetNewContentAsync<NewContentListContractData<WorkoutContractData>>(
                NewContentItemType.Workout,
                limit,
                lastDaysCount,
                ct);

        public Task<NewContentListContractData<RouteContractData>> GetNewRoutesContentAsync(
            int? limit = null,
            int? lastDaysCount = null,
            CancellationToken ct = default(CancellationToken)) =>
            this.GetNewContentAsync<NewContentListContractData<RouteContractData>>(
                NewContentItemType.Route,
                limit,
                lastDaysCount,
                ct);

        public async Task<IContentContainerContractData> GetContentContainerAsync(ContentAddress request, bool forceLoad = false, CancellationToken ct = default(CancellationToken))
        {
            // nameof yields the literal keys "Path" and "forceLoad". forceLoad is always sent, so
            // false goes out explicitly. request must not be null, since Path is read first.
            var operation = this.client
                .CreateGetOperation(options.BffUrlHost, ContentContainer, ct)
                .WithQuery(nameof(request.Path), request.Path)
                .WithQuery(nameof(forceLoad), forceLoad);

            // A null Parameters dictionary is skipped. Otherwise each entry becomes a bracketed
            // key; for example, an entry id with value 42 is added as a query named parameters[id]
            // with value 42.
            if (request.Parameters != null)
            {
                foreach (var kvp in request.Parameters)
                {
                    operation = operation.WithQuery($"parameters[{kvp.Key}]", kvp.Value);
                }
            }

            return await this.client.ExecuteAsync<IContentContainerContractData>(operation);
        }


        /// <summary>
        /// limit is required and always sent. offset is added only when it has a value, and the
        /// continuation token only when it is non-empty.
        /// </summary>
        public async Task<List<IContentContainerContractData>> LoadMoreAsync(ContentAddress request, int limit, int? offset = null, string continuationToken = null, CancellationToken ct = default(CancellationToken))
        {
            // Uses the same Path and parameters encoding as GetContentContainerAsync, but on the
            // load-more route, with no forceLoad flag, and with the "limit" name from
            // LimitQueryParamName.
            var operation = this.client.CreateGetOperation(options.BffUrlHost, LoadMore, ct)
                .WithQuery(nameof(request.Path), request.Path)
                .WithQuery(LimitQueryParamName, limit);
            if (offset.HasValue)
            {
                operation.WithQuery("offset", offset.Value);
            }

            if (!string.IsNullOrEmpty(continuationToken))
            {
                // The continuation token goes out under the name "token", not under the argument's
                // own name.
                operation.WithQuery("token", continuationToken);
            }

            if (request.Parameters != null)
            {
                foreach (var kvp in request.Parameters)
                {
                    operation = operation.WithQuery($"parameters[{kvp.Key}]", kvp.Value);
                }
            }

            // The result is a list of containers, each read through the
            // IContentContainerContractData interface as in the single-container call.
            return await this.client.ExecuteAsync<List<IContentContainerContractData>>(operation);
        }
    }
}
