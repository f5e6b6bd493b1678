/*
 * Loads weekly goals and the full-completion reward through a string-keyed cache whose provider
 * fetches from the weekly goals client. Reads use one cache key, either synchronously from what is
 * held or asynchronously with an optional forced refresh. Claims go straight to the client and
 * then drop the whole cache in the background. Created activities and remote settings changes drop
 * it the same way, so the next read fetches again. Load failures are logged and turned into null
 * results instead of being thrown.
 */
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Cache;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Utils.DateTimeHelper;
using Sydenor.Backend.WeeklyGoal.Cache;
using Sydenor.Backend.WeeklyGoal.Model;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ILogger = NLog.ILogger;

namespace Sydenor.Backend.WeeklyGoal
{
    public class WeeklyGoalManager : EventAggregatorSubscriber, IUserDataLoader, IHandle<ActivityCreatedMessage>, IHandle<UserSettingsRemoteChangedMessage>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// The builder keeps entries for up to seven days but treats them as valid for only one
        /// hour.
        /// </summary>
        private static readonly TimeSpan CacheLifeTime = TimeSpan.FromDays(7);
        private static readonly TimeSpan CacheValidity = TimeSpan.FromHours(1);

        /// <summary>
        /// The full-completion reward is claimed through the same claim call as a single goal, with
        /// this id in place of a goal id.
        /// </summary>
        private const string FullCompletionRewardId = "all-weekly-goals";

        private readonly ISydenorCache<WeeklyGoalsContractData> cache;
        private readonly IBffWeeklyGoalsClient weeklyGoalsClient;

        /// <summary>
        /// The loader does not wait for data init; DataInit only starts a background fetch.
        /// </summary>
        public bool WaitForDataInit => false;

        private const string CacheName = "weekly_goals";

        public WeeklyGoalManager(
            string firebaseUid,
            IBffWeeklyGoalsClient weeklyGoalsClient,
            ISydenorCacheBuilderFactory cacheBuilderFactory,
            ICurrentDateTimeProvider dateTimeProvider)
            : base(null, true)
        {
            this.weeklyGoalsClient = weeklyGoalsClient ?? throw new ArgumentNullException(nameof(weeklyGoalsClient));

            if (cacheBuilderFactory == null)
            {
                throw new ArgumentNullException(nameof(cacheBuilderFactory));
            }

            if (dateTimeProvider == null)
            {
                throw new ArgumentNullException(nameof(dateTimeProvider));
            }

            // The provider built here gets the client and the date-time provider and fills the
            // cache item on demand.
            cache = cacheBuilderFactory
                .GetStringCacheBuilder(
                    CacheName,
                    setup => new WeeklyGoalCacheItemProvider(
                        setup,
                        weeklyGoalsClient,
                        dateTimeProvider))
                .WithFirebaseUid(firebaseUid)
                .WithDefaultLifeTime(CacheLifeTime)
                .WithDefaultItemTimeValidity(CacheValidity)
                .WithInvalidateDataOnStartUp()
                .Build();
        }

        public List<WeeklyGoalData> GetWeeklyGoals()
        {
            // Reads only what the cache already holds, with no fetch. Null means nothing is
            // cached, and a cached item with a null goal list also yields null.
            var cached = cache.Get("weekly_goals_cache_item");

            if (cached == null)
            {
                return null;
            }

            var goals = cached.WeeklyGoals;
            return goals?.Select(g => new WeeklyGoalData(g)).ToList();
        }

        public async Task<(List<WeeklyGoalData>, AllGoalsRewardData)> GetWeeklyGoalsAsync(bool requireFresh = false, CancellationToken ct = default)
        {
            try
            {
                // requireFresh skips any still-valid entry and fetches again.
                var cached = requireFresh
                    ? await cache.GetForceRefreshAsync("weekly_goals_cache_item", ct)
                    : await cache.GetAsync("weekly_goals_cache_item", ct);

                var goals = cached?.WeeklyGoals?.Select(g => new WeeklyGoalData(g)).ToList();
                var reward = cached?.FullCompletionReward != null ? new AllGoalsRewardData(cached.FullCompletionReward) : null;

                return (goals, reward);
            }
            catch (Exception e)
            {
                // Any failure, including cancellation, is logged as a warning and reported as
                // (null, null), so callers must handle null goals and a null reward.
                Log.Warn(e, "Unable to load weekly goals data {Cause}", e.Message);
                return (null, null);
            }
        }

        public async Task<bool> ClaimWeeklyGoal(string weeklyGoalId, CancellationToken ct = default)
        {
            try
            {
                await weeklyGoalsClient.ClaimWeeklyGoalAsync(weeklyGoalId, ct);
                // Invalidation runs fire-and-forget, so true is returned once the claim succeeds,
                // even if the cache has not yet been dropped.
                InvalidateCache(ct).AsyncCall(memberName: "ClaimWeeklyGoal");

                return true;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Unable to claim weekly goal: {Cause}", e.Message);
                return false;
            }
        }

        public async Task<bool> ClaimReward(CancellationToken ct = default)
        {
            return await ClaimWeeklyGoal(FullCompletionRewardId, ct);
        }

        public Task DataInit(CancellationToken ct)
        {
            var goals = GetWeeklyGoals();
            // A fetch starts only when nothing usable is cached; the returned task completes at
            // once either way.
            if (goals.IsNullOrEmpty())
            {
                cache.GetAsync("weekly_goals_cache_item", ct)
                    .AsyncCall(memberName: "DataInit");
            }

            return Task.FromResult(true);
        }

        private async Task InvalidateCache(CancellationToken ct = default)
        {
            await cache.InvalidateAllAsync(ct);
        }

        void IHandle<ActivityCreatedMessage>.Handle(ActivityCreatedMessage message)
        {
            // Drops all cached goals in the background, so the next read fetches progress that
            // includes the new activity.
            InvalidateCache().AsyncCall(memberName: nameof(IHandle<ActivityCreatedMessage>.Handle));
        }

        void IHandle<UserSettingsRemoteChangedMessage>.Handle(UserSettingsRemoteChangedMessage message)
        {
            InvalidateCache().AsyncCall(memberName: nameof(IHandle<UserSettingsRemoteChangedMessage>.Handle));
        }
    }
}
