/*
 * Passes challenge queries and registration calls through to the injected data provider, with no
 * state of its own beyond that provider. The workout lookup fetches with the default filter and
 * then keeps, in memory, the challenges that have a workout segment with the given id. The
 * register and unregister calls only wait for the provider to finish.
 */
using Caliburn.Micro;
using Sydenor.Backend.Challenge.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Sydenor.Backend.Challenge
{
    public class ChallengeManager : EventAggregatorSubscriber, IChallengeManager
    {
        private readonly IChallengeDataProvider challengeDataProvider;

        public ChallengeManager(IChallengeDataProvider challengeDataProvider, IEventAggregator messenger) : base(messenger, subscribeBeginOnUIThread: true)
        {
            // A null provider is rejected here, so every later call can use it without a check.
            this.challengeDataProvider = challengeDataProvider ?? throw new ArgumentNullException(nameof(challengeDataProvider));
        }

        public Task<IReadOnlyList<ChallengeItem>> GetChallengesAsync(ChallengesQueryFilter? filter = null)
        {
            return challengeDataProvider.GetChallengesAsync(filter);
        }

        public async Task<IReadOnlyList<ChallengeItem>> GetWorkoutChallengesAsync(int workoutId)
        {
            // With no filter the provider applies its defaults and pages through every match, and
            // the workout filtering below runs on that full list.
            var challenges = await challengeDataProvider.GetChallengesAsync();
            return challenges
                .Where(c => c.ChallengeSegments.Any(s => s.SegmentType == ChallengeSegmentType.Workout && s.WorkoutId == workoutId))
                .ToList();
        }

        /// <summary>
        /// The provider's success flag is thrown away, so callers cannot tell whether registration
        /// took effect.
        /// </summary>
        /// <summary>
        /// The manager keeps no data of its own; a provider that caches is cleared.
        /// </summary>
        public void ClearCachedData()
        {
            (challengeDataProvider as Sydenor.Backend.Utils.ICachedData)?.ClearCachedData();
        }

        /// <summary>
        /// Provider exceptions reach the caller, but a false result finishes the task the same way
        /// a true one does.
        /// </summary>
        public async Task RegisterToChallengeAsync(string challengeId)
        {
            await challengeDataProvider.RegisterToChallengeAsync(challengeId);
        }

        public async Task UnregisterFromChallengeAsync(string challengeId)
        {
            await challengeDataProvider.UnregisterFromChallengeAsync(challengeId);
        }
    }
}
