/*
 * Keeps the user's coin balance in a one-item cache and loads it from the wallet client at data
 * init and after reward or activity messages; it also charges purchases of parts and presets.
 * Every successful fetch or charge goes through UpdateBalance, which publishes a
 * CoinsUpdatedMessage on the UI thread only when the cache accepts the new value. Balance reads do
 * not throw: a failed fetch or charge is logged, and callers get the cached balance, or 0 when the
 * cache cannot supply one.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Requests;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Cache;
using Sydenor.Backend.GlobalChallenge;
using Sydenor.Backend.Network.SignalR.Hubs.ServerEvent.Messages.EntityUpdate;
using Sydenor.Backend.QuestLog;
using Sydenor.Backend.WeeklyGoal;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Coins
{
    public class CoinsManager : EventAggregatorSubscriber, ICoinsManager, IUserDataLoader,
        IHandle<ActivityCreatedMessage>, IHandle<QuestClaimedMessage>,
        IHandle<WeeklyGoalClaimedMessage>, IHandle<GlobalChallengeRewardClaimedMessage>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Activity-created messages wait this long before refreshing, while the claim handlers
        /// refresh at once.
        /// </summary>
        private static readonly TimeSpan ActivityCreatedRefreshDelay = TimeSpan.FromSeconds(2);
        
        private readonly IBffWalletClient walletClient;
        private readonly ISimpleOneItemSydenorCache<int> balanceCache;

        public bool WaitForDataInit => true;

        public CoinsManager(IBffWalletClient walletClient) : base(null, true)
        {
            this.walletClient = walletClient;
            balanceCache = SydenorCacheFactory.CreateSimpleOneItemStructTypedCache<int>();
        }

        public int GetBalance()
        {
            try
            {
                // Reading the cache may throw, for example before any balance was stored; that
                // case reports 0 instead of failing the caller.
                return balanceCache.Value;
            }
            catch (Exception e)
            {
                Log.Warn(e, "Wallet balance cannot be loaded, cause: {Message}", e.Message);
                return 0;
            }
        }

        public async Task<int> RefreshBalanceAsync(CancellationToken ct = default)
        {
            try
            {
                var data = await walletClient.GetBalance(ct);
                UpdateBalance(data.Amount);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Wallet balance cannot be refreshed, cause: {Message}", e.Message);
            }
            
            // Reached on both paths, so after a failed request the caller still gets the last
            // cached balance, or 0.
            return GetBalance();
        }

        public Task<(int Balance, Exception ChargeException)> ChargePartAsync(string id) => ChargeAsync(id, ChargeRequestResourceType.Part);

        public Task<(int Balance, Exception ChargeException)> ChargePresetAsync(string id) => ChargeAsync(id, ChargeRequestResourceType.Preset);

        private async Task<(int Balance, Exception ChargeException)> ChargeAsync(string resourceId, ChargeRequestResourceType resourceType)
        {
            try
            {
                var data = await walletClient.Charge(new ChargeRequestBody { ResourceId = resourceId, ResourceType = resourceType });
                UpdateBalance(data.Amount);
                return (data.Amount, null);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Purchase [{Id}, {Resource}] cannot be processed, cause: {Error}", resourceId, resourceType, e.Message);
                // A failed charge returns the cached balance together with the exception, so
                // callers can still show a balance while reporting the error; on success the
                // exception item is null.
                return (GetBalance(), e);
            }
        }

        private void UpdateBalance(int newValue)
        {
            // A false result from the cache skips the message, so subscribers are not notified of
            // this value.
            if (!balanceCache.AddOrUpdate(newValue)) 
                return;
            
            PublishCoinsUpdate(newValue);
        }

        public async Task DataInit(CancellationToken ct)
        {
            await RefreshBalanceAsync(ct);
        }

        private void PublishCoinsUpdate(int newValue)
        {
            messenger.PublishOnUIThread(new CoinsUpdatedMessage(newValue));
        }

        private async Task DelayedRefresh(TimeSpan delay)
        {
            await Task.Delay(delay);
            // The instance may be disposed during the delay; this check stops a refresh from
            // running after disposal.
            if (!Disposed)
                await RefreshBalanceAsync();
        }

        public void Handle(ActivityCreatedMessage message)
        {
            DelayedRefresh(ActivityCreatedRefreshDelay).AsyncCall();
        }

        public async void Handle(QuestClaimedMessage message)
        {
            await RefreshBalanceAsync();
        }

        public async void Handle(WeeklyGoalClaimedMessage message)
        {
            await RefreshBalanceAsync();
        }

        public async void Handle(GlobalChallengeRewardClaimedMessage message)
        {
            await RefreshBalanceAsync();
        }
    }
}
