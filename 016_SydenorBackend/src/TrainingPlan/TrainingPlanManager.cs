/*
 * Serves training-plan data to callers. Plan lists and tags go straight to the BFF client, while
 * plan details are read through a string-keyed cache of TrainingPlanDetailContractData. Register
 * and leave calls send the change through the client, then write the detail it returns into the
 * cache under the same key, so later detail reads show it. Each detail is wrapped in a view model
 * with a flag that decides whether the FTP promo shows. An ActivityCreatedMessage invalidates
 * every cached detail.
 */
namespace Sydenor.Backend.TrainingPlan {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using SoldeTia.Bff.Client;
    using SoldeTia.Bff.Model.Response;
    using Cache;
    using Sydenor.Backend.Cache;
    using Caliburn.Micro;
    using FeatureFlags;
    using Model;
    using Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate;
    using NLog;
    using global::PeldaRia.Logging;
    using global::PeldaRia.Utils.Threading;
    using Utils.DateTimeHelper;

    public class TrainingPlanManager : EventAggregatorSubscriber, ITrainingPlanManager, IHandle<ActivityCreatedMessage> {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Passed to the cache builder as the default validity of each cached plan detail.
        /// </summary>
        private static readonly TimeSpan TrainingPlanDetailCacheSetupValidityTime = TimeSpan.FromMinutes(2);

        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IBffTrainingPlansClient trainingPlansClient;
        private readonly ISydenorCache<TrainingPlanDetailContractData> tpDetailCache;
        
        public TrainingPlanManager(IBffTrainingPlansClient trainingPlansClient, ICurrentDateTimeProvider currentDateTimeProvider, ISydenorCacheBuilderFactory cacheBuilderFactory, IFeatureFlagManager featureFlagManager) : base(null, subscribeBeginOnUIThread: true) {
            this.featureFlagManager = featureFlagManager ?? throw new ArgumentNullException(nameof(featureFlagManager));
            this.trainingPlansClient = trainingPlansClient;
            // The item provider is built per cache setup from the same client and clock.
            // GetTrainingPlanDetailAsync never calls the client itself, so fetching a detail the
            // cache lacks is left to that provider.
            this.tpDetailCache = cacheBuilderFactory
                .GetStringCacheBuilder<TrainingPlanDetailContractData>("tp_detail_cache", setup => new TrainingPlanDetailCacheItemProvider(trainingPlansClient, currentDateTimeProvider, setup))
                .WithDefaultItemTimeValidity(TrainingPlanDetailCacheSetupValidityTime)
                .WithoutPersisting()
                .Build();
        }
        
        /// <summary>
        /// tagIds goes to the client unchanged, including null.
        /// </summary>
        public async Task<IList<TrainingPlanContractData>> GetTrainingPlansAsync(string tagIds = null, CancellationToken ct = default) {
            return await trainingPlansClient.GetTrainingPlansAsync(tagIds: tagIds, ct: ct).ConfigureAwait(false);
        }
        /// <summary>
        /// Paged variant of the same client call: offset and limit are passed, and tagIds stays at
        /// its default.
        /// </summary>
        public async Task<IList<TrainingPlanContractData>> GetNextTrainingPlansAsync(int offset, int limit, CancellationToken ct = default) {
            return await trainingPlansClient.GetTrainingPlansAsync(offset: offset, limit: limit, ct: ct).ConfigureAwait(false);
        }

        /// <summary>
        /// The cache key is the id's decimal string, so 42 becomes "42". RegisterAsync and
        /// LeaveAsync write under the same key, so their results replace what this reads.
        /// </summary>
        public async Task<TrainingPlanDetailViewModel> GetTrainingPlanDetailAsync(int trainingPlanId, CancellationToken ct = default) {
            var detail = await tpDetailCache.GetAsync(trainingPlanId.ToString(), ct).ConfigureAwait(false);
            return new TrainingPlanDetailViewModel(detail, ShouldShowFtpPromo(detail));
        }

        /// <summary>
        /// Copies the client's result into a new List for the caller.
        /// </summary>
        public async Task<List<TagsContractData>> GetTrainingPlanTagsAsync(CancellationToken ct = default) {
            var tagContractData = await trainingPlansClient.GetTrainingPlanTagsAsync(ct).ConfigureAwait(false);
            return tagContractData.ToList();
        }
        
        /// <summary>
        /// Registers the user to the provided training plan.
        /// </summary>
        /// <param name="trainingPlanId">id of the training plan the user is registering for</param>
        /// <param name="ct">request cancellation token</param>
        /// <returns>view model with updated control buttons</returns>
        public async Task<TrainingPlanButtonsViewModel> RegisterAsync(int trainingPlanId, CancellationToken ct = default) {
            var detail = await trainingPlansClient.RegisterToTrainingPlanAsync(trainingPlanId, ct).ConfigureAwait(false);
            // Stores the server's post-registration detail, so a detail read within the cache
            // lifetime shows the user as registered and not the older copy.
            await tpDetailCache.AddOrUpdateAsync(trainingPlanId.ToString(), detail, ct).ConfigureAwait(false);

            return new TrainingPlanButtonsViewModel(new TrainingPlanDetailViewModel(detail, ShouldShowFtpPromo(detail)));
        }
        
        /// <summary>
        /// Unregisters the user from the provided training plan.
        /// </summary>
        /// <param name="trainingPlanId">id of the training plan the user is unregistering from</param>
        /// <param name="ct">request cancellation token</param>
        /// <returns>view model with updated control buttons</returns>
        public async Task<TrainingPlanButtonsViewModel> LeaveAsync(int trainingPlanId, CancellationToken ct = default) {
            var detail = await trainingPlansClient.UnregisterFromTrainingPlanAsync(trainingPlanId, ct).ConfigureAwait(false);
            await tpDetailCache.AddOrUpdateAsync(trainingPlanId.ToString(), detail, ct).ConfigureAwait(false);
            // After leaving, the promo flag is always false and finished units are not checked.
            return new TrainingPlanButtonsViewModel(new TrainingPlanDetailViewModel(detail, false));
        }
        
        /// <summary>
        /// True only when the last user session reports zero finished units. A null TrainingPlan or
        /// session makes the lifted comparison false. A null detail throws, and the catch turns
        /// that into a logged warning and false.
        /// </summary>
        private bool ShouldShowFtpPromo(TrainingPlanDetailContractData detail) {
            try {
                // Disable ftp test for trainings that has been already started
                return detail.TrainingPlan?.LastUserSessionContract?.FinishedUnitsCount == 0;
            } catch (Exception e) {
                Log.Warn("The FTP test promo flag could not be loaded! Err: {Err}", e.Message);
                return false;
            }
        }
        
        /// <summary>
        /// Handle returns void, so the invalidation task is started here and not awaited. Any new
        /// activity drops the cached details of all plans, not only one.
        /// </summary>
        void IHandle<ActivityCreatedMessage>.Handle(ActivityCreatedMessage message) {
            tpDetailCache.InvalidateAllAsync().AsyncCall();
        }
    }
}
