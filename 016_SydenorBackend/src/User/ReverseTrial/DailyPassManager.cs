/*
 * Holds the daily pass state last reported by the subscription client and says whether it can be
 * used now. InitAsync and later refreshes run the same fetch, which overwrites both values on
 * success and clears both on any failure.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Backend.User.ReverseTrial
{
    public class DailyPassManager
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IBffSubscriptionClient subscriptionClient;

        private bool hasAvailablePass;

        /// <summary>
        /// Both parts must hold, so a pass flagged available with SecondsLeft 0 counts as inactive.
        /// SecondsLeft changes only on refresh and does not count down between calls.
        /// </summary>
        public bool IsPassActive => hasAvailablePass && 0 < SecondsLeft;
        public int SecondsLeft { get; private set; }

        public DailyPassManager(IBffSubscriptionClient subscriptionClient)
        {
            this.subscriptionClient = subscriptionClient ?? throw new ArgumentNullException(nameof(subscriptionClient));
        }

        public Task InitAsync()
        {
            return TryRefreshDailyPassDataAsync();
        }

        public async Task<bool> TryRefreshDailyPassDataAsync(CancellationToken ct = default)
        {
            try
            {
                var response = await subscriptionClient.GetDailyPassOverview(ct);
                SecondsLeft = response.ExpiresInSeconds;
                hasAvailablePass = response.HasAvailablePass;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to refresh daily pass.", e.Message);
                SecondsLeft = 0;
                hasAvailablePass = false;
            }

            return IsPassActive;
        }
    }
}
