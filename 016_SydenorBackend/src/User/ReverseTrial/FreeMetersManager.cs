/*
 * Tracks a free riding distance budget. The budget and the distance already used come from the
 * subscription client, and distance ridden in a training is reported back in whole meters. A
 * training runs PrepareTraining, then repeated UpdateTraining calls with elapsed time and total
 * distance, then FinishTraining. Updates send at most once per EndpointUpdateInterval seconds, and
 * the finish send rounds up any leftover fraction. These fire-and-forget sends share the distance
 * fields, and a one-slot semaphore lets only one send run at a time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Requests;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Maths;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.User.ReverseTrial
{
    public class FreeMetersManager
    {
        public const int EndpointUpdateInterval = 30; // seconds

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IBffSubscriptionClient subscriptionClient;

        private double currentMetersRidden;
        private double currentDecimalBuffer;
        private int metersRidden;
        private double lastUpdateTime;
        private double lastUpdateMeterDistance;
        private readonly SemaphoreSlim sendDistanceRiddenSemaphore = new SemaphoreSlim(1, 1);

        public int TotalMetersAvailable { get; private set; } = 1000;
        /// <summary>
        /// Adds this training's whole meters to the usage known from the server. For example, a
        /// total of 1000 with 400 available gives metersRidden 600, and 250.8 m ridden in this
        /// training makes MetersRidden 850 and MetersAvailable 150.
        /// </summary>
        public int MetersRidden => (int) currentMetersRidden + metersRidden;
        public int MetersAvailable => TotalMetersAvailable - MetersRidden;
        public bool IsEligible { get; private set; }
        public bool IsDistanceRiddenUpToDate { get; private set; } = true;
        /// <summary>
        /// Riding stops when the budget is spent, and also after a failed send until a later send
        /// succeeds.
        /// </summary>
        public bool CanContinueRiding => MetersRidden < TotalMetersAvailable && IsDistanceRiddenUpToDate;

        public FreeMetersManager(IBffSubscriptionClient subscriptionClient)
        {
            this.subscriptionClient = subscriptionClient ?? throw new ArgumentNullException(nameof(subscriptionClient));
        }

        public Task InitAsync()
        {
            return TryRefreshMileageBudgetDataAsync();
        }

        public void PrepareTraining()
        {
            lastUpdateTime = 0;
            lastUpdateMeterDistance = 0;
            currentMetersRidden = 0;
            currentDecimalBuffer = 0;
        }

        public void UpdateTraining(double time, double trainingDistance)
        {
            currentMetersRidden = trainingDistance;

            // Because PrepareTraining resets lastUpdateTime to 0, a call at time 29 sends nothing
            // and one at 30 sends. The next send comes at 60 or later, and the time advances even
            // when the send returns early because another send is running.
            if (time >= lastUpdateTime + EndpointUpdateInterval)
            {
                TrySendDistanceRiddenAsync().AsyncCall();
                lastUpdateTime = time;
            }
        }

        public void FinishTraining(double trainingDistance)
        {
            currentMetersRidden = trainingDistance;
            TrySendDistanceRiddenAsync(true).AsyncCall();
        }

        public async Task<bool> TrySendDistanceRiddenAsync(bool sendCeiledBuffer = false, CancellationToken ct = default)
        {
            // A zero timeout makes an overlapping call return false at once instead of waiting, so
            // sends are never queued.
            if (!await sendDistanceRiddenSemaphore.WaitAsync(0))
                return false;

            try
            {
                var metersRiddenSnapshot = currentMetersRidden;
                var distance = metersRiddenSnapshot - lastUpdateMeterDistance;

                int distanceInt = (int) distance;
                // Fractions carry over between sends: 10.7 m and then 10.6 m send 10 and then 11,
                // with 0.3 left. A later call with sendCeiledBuffer raises that 0.3 to 1, sends it
                // and leaves 0.
                currentDecimalBuffer += distance - distanceInt;

                if (sendCeiledBuffer)
                {
                    currentDecimalBuffer = VTMath.CeilToInt(currentDecimalBuffer);
                }

                if (currentDecimalBuffer >= 1)
                {
                    distanceInt += (int) currentDecimalBuffer;
                    currentDecimalBuffer -= (int) currentDecimalBuffer;
                }

                if (0 < distanceInt)
                {
                    await subscriptionClient.SetRiddenDistance(new RiddenDistanceRequestBody {AmountInMeters = distanceInt},
                                                               ct);
                    // The baseline moves only after the server has accepted a positive amount.
                    lastUpdateMeterDistance = metersRiddenSnapshot;
                }

                IsDistanceRiddenUpToDate = true;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Failed to send ridden distance.", ex.Message);
                IsDistanceRiddenUpToDate = false;
            }

            sendDistanceRiddenSemaphore.Release();
            return IsDistanceRiddenUpToDate;
        }

        public async Task<bool> TryRefreshMileageBudgetDataAsync(CancellationToken ct = default)
        {
            try
            {
                var response = await subscriptionClient.GetMileageBudget(ct);
                IsEligible = response.IsEligible;
                TotalMetersAvailable = response.TotalBudgetInMeters;
                metersRidden = TotalMetersAvailable - response.AvailableBudgetInMeters;
            }
            catch (Exception ex)
            {
                Log.Warn(ex, "Failed to refresh mileage budget.", ex.Message);
                // On failure the previous budget and usage stay in place, and only eligibility is
                // cleared.
                IsEligible = false;
            }

            return IsEligible;
        }
    }
}
