/*
 * Decides whether a user may keep riding by combining subscription status, a daily pass and a free
 * meter allowance. It owns a free meters manager and a daily pass manager, both built on the same
 * subscription client, and forwards loading, training progress and refresh calls to them. Training
 * updates reach the free meters manager only while the user is in the free meters state. Progress
 * from riders with a valid subscription or an active pass is therefore not forwarded.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using Sydenor.Backend.User.Subscription;

namespace Sydenor.Backend.User.ReverseTrial
{
    public class ReverseTrialManager : IUserDataLoader
    {
        readonly FreeMetersManager freeMetersManager;
        readonly DailyPassManager dailyPassManager;

        readonly IUserSubscriptionManager userSubscriptionManager;

        public bool WaitForDataInit => true;

        // premium
        public bool HasValidSubscription => userSubscriptionManager.UserSubscription.IsValidWithoutDeviceCheck;
        /// <summary>
        /// Any one of the three sources is enough to continue riding.
        /// </summary>
        public bool CanContinueRiding => HasValidSubscription || IsInDailyPassState || freeMetersManager.CanContinueRiding;

        // daily
        public bool IsInDailyPassState => dailyPassManager.IsPassActive;
        public int DailyPassRemainingSeconds => dailyPassManager.SecondsLeft;

        // free
        public bool IsInFreeMetersState => !HasValidSubscription && freeMetersManager.IsEligible && !dailyPassManager.IsPassActive;

        public int MetersRidden => freeMetersManager.MetersRidden;
        public int TotalMetersAvailable => freeMetersManager.TotalMetersAvailable;
        public int MetersAvailable => freeMetersManager.MetersAvailable;
        public bool IsDistanceRiddenUpToDate => freeMetersManager.IsDistanceRiddenUpToDate;

        public ReverseTrialManager(IUserSubscriptionManager userSubscriptionManager, IBffSubscriptionClient subscriptionClient)
        {
            // The subscription manager is required; the client is handed to both sub-managers
            // without a check.
            this.userSubscriptionManager = userSubscriptionManager ?? throw new ArgumentNullException(nameof(userSubscriptionManager));

            freeMetersManager = new FreeMetersManager(subscriptionClient);
            dailyPassManager = new DailyPassManager(subscriptionClient);
        }

        public async Task DataInit(CancellationToken ct)
        {
            // Initializes free meters first and then the daily pass, one after the other, so an
            // exception from the first skips the second.
            await freeMetersManager.InitAsync();
            await dailyPassManager.InitAsync();
        }

        public void PrepareTraining()
        {
            // Forwarded whatever the current state, unlike the update and finish calls.
            freeMetersManager.PrepareTraining();
        }

        public void UpdateTraining(double time, double trainingDistance)
        {
            // The state is checked on every call, so a subscription or pass gained mid-ride stops
            // further forwarding.
            if (!IsInFreeMetersState)
            {
                return;
            }

            freeMetersManager.UpdateTraining(time, trainingDistance);
        }

        public void FinishTraining(double trainingDistance)
        {
            if (!IsInFreeMetersState)
            {
                return;
            }

            freeMetersManager.FinishTraining(trainingDistance);
        }

        public async Task<bool> TrySendDistanceRiddenAsync(bool sendCeiledBuffer = false, CancellationToken ct = default)
        {
            return await freeMetersManager.TrySendDistanceRiddenAsync(sendCeiledBuffer, ct);
        }

        /// <summary>
        /// Refreshes the mileage budget data held by the free meters manager and returns its
        /// boolean result unchanged.
        /// </summary>
        public async Task<bool> TryRefreshIsInFreeMetersAsync(CancellationToken ct = default)
        {
            return await freeMetersManager.TryRefreshMileageBudgetDataAsync(ct);
        }

        public async Task<bool> TryRefreshIsInDailyPassAsync(CancellationToken ct = default)
        {
            return await dailyPassManager.TryRefreshDailyPassDataAsync(ct);
        }
    }
}
