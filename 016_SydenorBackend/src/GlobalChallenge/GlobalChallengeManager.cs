/*
 * Wraps the BFF client for the global challenge: registration, data loading, reward claims and the
 * leaderboard. Data loading is gated by a feature flag. The result is converted to the model and
 * OnDataLoaded is raised before it is returned, which is how GlobalChallengeController receives
 * each load. Load, claim and leaderboard failures are caught and logged, so callers see null or
 * nothing instead of an exception. Successful registration and claim publish marker messages on
 * the Caliburn.Micro event aggregator for other listeners.
 */
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Client.Model.Exceptions;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.GlobalChallenge.Model;
using PeldaRia.Logging;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Sydenor.Backend.GlobalChallenge
{
    public class GlobalChallengeManager
    {
        private readonly IBffGlobalChallengeClient client;
        private readonly IEventAggregator messenger;
        private readonly IFeatureFlagManager featureFlagManager;
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Raised synchronously inside GetChallengeDataAsync only after a successful fetch and
        /// conversion. It is not raised when the flag is off or an error occurs.
        /// </summary>
        public event Action<GlobalChallengeData> OnDataLoaded;

        public GlobalChallengeManager(IBffGlobalChallengeClient client, IEventAggregator messenger,
            IFeatureFlagManager featureFlagManager)
        {
            this.client = client;
            this.messenger = messenger;
            this.featureFlagManager = featureFlagManager;
        }

        public async Task RegisterAsync(CancellationToken ct = default)
        {
            await client.RegisterAsync(ct);
            // Published only if registration did not throw. This method has no catch, so failures
            // reach the caller.
            messenger.PublishOnBackgroundThread(new GlobalChallengeRefreshedMessage());
        }

        public async Task<GlobalChallengeData> GetChallengeDataAsync(CancellationToken ct = default)
        {
            // The flag defaults to false, so an unknown flag value disables loading and returns
            // null.
            if (!featureFlagManager.GetBool(FeatureFlag.GlobalChallenge, false))
            {
                Log.Info("Global challenge feature is not enabled.");
                return null;
            }

            try
            {
                var contractData = await client.GetAsync(ct);
                
                var data = contractData.ConvertToModel();
                // A handler that throws synchronously lands in the catch blocks below, and the
                // caller then gets null even though the data was loaded.
                OnDataLoaded?.Invoke(data);
                return data;
            }
            catch (OperationCanceledException)
            {
                // Cancellation returns null without logging.
                return null;
            }
            catch (BffApiErrorException e)
            {
                // BFF API errors are logged as warnings; HTTP and other failures are logged as
                // errors with the exception attached.
                Log.Warn("Service unavailable while loading global challenge data. Status 503: {ErrorMessage}", e.Message);
                return null;
            }
            catch (HttpRequestException e)
            {
                Log.Error(e, "HTTP request failed during global challenge data retrieval: {ErrorMessage}", e.Message);
                return null;
            }
            catch (Exception e)
            {
                Log.Error(e, "Unexpected error while loading global challenge data: {ErrorMessage}", e.Message);
                return null;
            }
        }

        /// <summary>
        /// There is no separate cancellation catch here, so a cancelled claim falls into the
        /// general catch and is logged as an error.
        /// </summary>
        public async Task ClaimRewardsAsync(CancellationToken ct = default)
        {
            try
            {
                await client.ClaimRewardsAsync(ct);
                // Published only after the claim call completes without throwing.
                messenger.PublishOnBackgroundThread(new GlobalChallengeRewardClaimedMessage());
            }
            catch (BffApiErrorException e)
            {
                Log.Warn("Service unavailable while claiming reward for global challenge. Status 503: {ErrorMessage}", e.Message);
            }
            catch (HttpRequestException e)
            {
                Log.Error(e, "HTTP request failed during reward claim for global challenge: {ErrorMessage}", e.Message);
            }
            catch (Exception e)
            {
                Log.Error(e, "Unexpected error occurred while claiming reward for global challenge: {ErrorMessage}", e.Message);
            }
        }
        
        public async Task<GlobalChallengeLeaderboardData> GetLeaderboardDataAsync(bool friendsOnly)
        {
            try
            {
                // Unlike GetChallengeDataAsync, this call has no feature flag check and no
                // cancellation token.
                var contractData = await client.GetLeaderboardAsync(friendsOnly);
                
                return contractData.ConvertToModel();
            }
            catch (BffApiErrorException e)
            {
                Log.Warn("Service unavailable while loading global challenge leaderboard data. Status 503: {ErrorMessage}", e.Message);
                return null;
            }
            catch (HttpRequestException e)
            {
                Log.Error(e, "HTTP request failed during global challenge leaderboard retrieval: {ErrorMessage}", e.Message);
                return null;
            }
            catch (Exception e)
            {
                Log.Error(e, "Unexpected error while loading global challenge leaderboard data: {ErrorMessage}", e.Message);
                return null;
            }
        }
    }

    /// <summary>
    /// Marker message with no data; its type alone signals that registration succeeded.
    /// </summary>
    public class GlobalChallengeRefreshedMessage
    {
    }

    public class GlobalChallengeRewardClaimedMessage
    {
    }
}
