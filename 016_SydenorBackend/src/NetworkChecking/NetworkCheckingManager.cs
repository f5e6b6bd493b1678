/*
 * Tracks connectivity as a status driven by repeated RefreshAsync calls. The first call sets the
 * status directly from device reachability and a single API probe. Later calls run a device
 * reachability check on its own schedule and, only while the network is reachable, a scheduled API
 * check. API results are smoothed: a switch between Connected and ReachableNotConnected happens
 * only after two consecutive results agree, while loss of reachability applies at once. Each
 * change is published on the UI thread through the event aggregator and raised through
 * StatusChanged, and it clears the pending API results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using JetBrains.Annotations;
using UnityEngine;
using Sydenor.Backend.NetworkChecking.Model;
using Sydenor.Backend.Refreshing;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils;
using PeldaRia.Logging;
using SchedulePolicyAsync = Sydenor.Backend.Utils.SchedulePolicyAsync;

namespace Sydenor.Backend.NetworkChecking
{
    // Network is reachable, but service doesn't
    // 
    // NotReachable
    //              |
    //              |
    //              v
    // [-_-_-_-_-_-_-_-_-_]
    // ReachableNotConnected -> Connected
    
    public class NetworkCheckingManager : EventAggregatorSubscriber, INetworkCheckingManager, IRefreshable
    {
        /// <summary>
        /// Number of consecutive agreeing API results needed to switch status; also the most
        /// entries the pending queue keeps.
        /// </summary>
        private const int ProcessingStatusesToChangeCount = 2;
        private const int DefaultNumberOfApiCheckingAttempts = 1;
        private const int DefaultApiCheckingInterval = 30;
        private const int DefaultNetworkReachableCheckingInterval = 2;
        /// <summary>
        /// Success percentage threshold; a batch below 75 percent maps to ReachableNotConnected.
        /// </summary>
        private const double ApiCheckingChangeStatusRatio = 75;
        /// <summary>
        /// Timeout for each single API probe, in milliseconds.
        /// </summary>
        private const int DefaultApiCheckingTimeout = 2000;
        /// <summary>
        /// Shorter schedule requested while an API-driven status change is pending, so the
        /// confirming result arrives sooner.
        /// </summary>
        private const int DoubleCheckApiCheckingInterval = 2;
        /// <summary>
        /// Starting retry interval after a failed API job. It doubles on each further failure.
        /// </summary>
        private const int BaseFailApiCheckingInterval = 2;
        
        private readonly SchedulePolicyAsync apiCheckingSchedulePolicy;
        private readonly SchedulePolicySync networkReachAbilitySchedulePolicy;
        private readonly int numberOfApiCheckingAttempts;
        private readonly Uri serviceUri;
        private readonly TimeSpan apiCheckingTimeout;
        private readonly int apiCheckingInterval;
        private readonly IApiCheckingService apiCheckingService;
        
        /// <summary>
        /// Recent statuses derived from API results, used to confirm a change before it is applied.
        /// </summary>
        private readonly Queue<NetworkCheckingStatus> processingStatuses;
        
        private NetworkCheckingStatus status;
        /// <summary>
        /// Current retry interval after API job failures. It is reset to the base value after a
        /// successful job.
        /// </summary>
        private int apiCheckingFailInterval = BaseFailApiCheckingInterval;

        /// <summary>
        /// Reads the attempt count, service URL and both intervals from AppConfig, using the
        /// constants as defaults. It then wires each interval to its scheduled action.
        /// </summary>
        public NetworkCheckingManager() : base(null, true)
        {
            apiCheckingService = IoC.Get<IApiCheckingService>();
            
            status = new NetworkCheckingStatus(NetworkCheckingStatusType.NotInitialized);
            processingStatuses = new Queue<NetworkCheckingStatus>(ProcessingStatusesToChangeCount);
            apiCheckingTimeout = TimeSpan.FromMilliseconds(DefaultApiCheckingTimeout);
            
            numberOfApiCheckingAttempts = AppConfig.Network.NumberOfApiCheckingAttempts(DefaultNumberOfApiCheckingAttempts);
            serviceUri = AppConfig.Services.NetworkCheckUrl;
            apiCheckingInterval = AppConfig.Network.ApiCheckingInterval(DefaultApiCheckingInterval);
            
            var networkReachabilityCheckingInterval = AppConfig.Network.NetworkReachabilityCheckingInterval(DefaultNetworkReachableCheckingInterval);
            
            networkReachAbilitySchedulePolicy = SchedulePolicyFactory.ClockSchedulePolicySync(networkReachabilityCheckingInterval, NetworkReachabilityChecking);
            apiCheckingSchedulePolicy = SchedulePolicyFactory.ClockSchedulePolicyAsync(apiCheckingInterval, ApiChecking);
        }
        
        public event Action<NetworkCheckingStatus> StatusChanged;

        public NetworkCheckingStatus CurrentStatus => status;
        /// <summary>
        /// True when the newest pending API result disagrees with the current status; for example,
        /// current Connected with pending [ReachableNotConnected].
        /// </summary>
        public bool IsStatusChangeInProgress => processingStatuses.Count > 0 && processingStatuses.Last().Status != status.Status;

        private static bool Debug => Log.IsDebugEnabled && AppConfig.Debug.DebugNetworkChecking;
        
        /// <summary>
        /// The first call only initializes. Reachability is checked before the API check, so a loss
        /// detected in this call skips the API probe.
        /// </summary>
        async Task IRefreshable.RefreshAsync()
        {
            if (status.Status == NetworkCheckingStatusType.NotInitialized)
            {
                await FirstInitCheck();
                
                return;
            }
            
            networkReachAbilitySchedulePolicy.RunIfScheduled();

            if (status.IsNetworkReachable)
            {
                await apiCheckingSchedulePolicy.RunIfScheduled(CancellationToken.None);
            }
        }

        /// <summary>
        /// Sets the status directly, without the two-result smoothing. A null result, a non-success
        /// result or an exception all give ReachableNotConnected.
        /// </summary>
        private async Task FirstInitCheck()
        {
            NetworkCheckingStatus newStatus;
            
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                newStatus = new NetworkCheckingStatus(NetworkCheckingStatusType.NotReachable);
            }
            else
            {
                if (Debug) Log.Debug("Network is reachable, try to api checking of host: {Uri}", serviceUri);
                
                try
                {
                    var cancellationToken = CancellationToken.None;
                    
                    var loadResult = await apiCheckingService.CheckAsync(serviceUri, apiCheckingTimeout, cancellationToken);

                    if (loadResult != null && loadResult.Status == CheckAttemptResultType.Success)
                    {
                        if (Debug) Log.Debug("Api: {Uri} was reachable with  round trip time: {Time}ms", serviceUri, loadResult.RoundtripTime);

                        newStatus = new NetworkCheckingStatus(NetworkCheckingStatusType.Connected);
                    }
                    else
                    {
                        if (Debug) Log.Debug("Api host: {Uri} was not reachable successfully. API checking returned result: {Time}", serviceUri, loadResult?.Status);

                        newStatus = new NetworkCheckingStatus(NetworkCheckingStatusType.ReachableNotConnected);
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e, "First init check failed, cause: {Message}", e.Message);
                    
                    newStatus = new NetworkCheckingStatus(NetworkCheckingStatusType.ReachableNotConnected);
                }
            }

            SetNetworkStatus(newStatus);
        }

        /// <summary>
        /// A reachable signal only raises the status to ReachableNotConnected from statuses at or
        /// below it, so it never downgrades Connected. An unreachable signal applies at once. For
        /// example, with the status at Connected, a reachable signal builds ReachableNotConnected,
        /// fails the first condition and changes nothing.
        /// </summary>
        public void ProcessNetworkReachability(bool reachable)
        {
            var newStatus = new NetworkCheckingStatus(reachable ? NetworkCheckingStatusType.ReachableNotConnected : NetworkCheckingStatusType.NotReachable);
            
            if (status.Status == newStatus.Status) return;

            if (newStatus.Status == NetworkCheckingStatusType.ReachableNotConnected && status.Status <= NetworkCheckingStatusType.ReachableNotConnected)
            {
                SetNetworkStatus(newStatus);
            }
            else if (newStatus.Status == NetworkCheckingStatusType.NotReachable)
            {
                SetNetworkStatus(newStatus);
            }
        }

        /// <summary>
        /// Example: with status Connected, results C then R leave [C,R], which does not agree. A
        /// further R drops C and leaves [R,R], which agrees, so the status switches to
        /// ReachableNotConnected.
        /// </summary>
        public void ProcessApiCheckingResult(CheckApiResult pr)
        {
            if (Debug) Log.Debug("Api checking result: [Success: {NumberOfSuccesses}, Fail: {NumberOfFailures}, MinTime: {MinTime}ms, AvgTime: {AvgTime}ms, MaxTime: {MaxTime}ms]", pr.NumberOfSuccesses, pr.NumberOfFailures, pr.MinTime, pr.AvgTime, pr.MaxTime);
            
            // remove oldest status if needed
            var newStatus = CreateApiCheckingStatus(pr);

            if (processingStatuses.Count == ProcessingStatusesToChangeCount)
            {
                processingStatuses.Dequeue();
            }
            
            processingStatuses.Enqueue(newStatus);
            
            if (processingStatuses.Count == ProcessingStatusesToChangeCount && processingStatuses.All(p => p.Status == newStatus.Status))
            {
                // Removes one entry. If the agreed status equals the current one, the other entry
                // stays queued.
                var changedTo = processingStatuses.Dequeue();
                
                if (status.Status != changedTo.Status)
                {
                    SetNetworkStatus(changedTo);
                }
            }
        }

        /// <summary>
        /// With the default single attempt, a success gives 100 (Connected) and a failure gives 0.
        /// With 4 attempts, 3 successes give 75, which is not below the threshold, so the result is
        /// Connected.
        /// </summary>
        private static NetworkCheckingStatus CreateApiCheckingStatus(CheckApiResult pr)
        {
            if (pr.SuccessRation < ApiCheckingChangeStatusRatio)
            {
                return new NetworkCheckingStatus(NetworkCheckingStatusType.ReachableNotConnected);
            }
            
            return new NetworkCheckingStatus(NetworkCheckingStatusType.Connected);
        }

        /// <summary>
        /// Scheduled synchronous action. Exceptions are logged and reported to the scheduler as a
        /// failed run instead of propagating.
        /// </summary>
        private ScheduledActionResult NetworkReachabilityChecking()
        {
            try
            {
                if (Debug) Log.Debug("Network reachability checking result: {Message}", Application.internetReachability);

                ProcessNetworkReachability(Application.internetReachability != NetworkReachability.NotReachable);

                return ScheduledActionResultFactory.Successful;
            }
            catch (Exception e)
            {
                Log.Error(e, "Network reachability checking error: {Message}", e.Message);

                return ScheduledActionResultFactory.Failed;
            }
        }

        /// <summary>
        /// On failure, the current retry interval is used for this retry and then doubled up to
        /// apiCheckingInterval; with defaults the retries run at 2, 4, 8, 16, 30, 30.
        /// </summary>
        private async Task<ScheduledActionResult> ApiChecking(CancellationToken ct)
        {
            try
            {
                var apiCheckingResult = await ApiCheckingJobAsync(ct);

                apiCheckingFailInterval = BaseFailApiCheckingInterval;
                
                return apiCheckingResult;
            }
            catch (Exception e)
            {
                Log.Error(e, "Api checking error: {Message}", e.Message);

                var failedResult = ScheduledActionResultFactory.FailedWithCustomSchedule(apiCheckingFailInterval);
                
                // increase interval every time apiChecking fails
                apiCheckingFailInterval = Math.Min(apiCheckingFailInterval * 2, apiCheckingInterval);
                return failedResult;
            }
        }

        /// <summary>
        /// Runs the configured number of probes one after another, then feeds the aggregated result
        /// into the smoothing queue. The average round-trip time is rounded to whole milliseconds.
        /// </summary>
        private async Task<ScheduledActionResult> ApiCheckingJobAsync(CancellationToken ct)
        {
            var replies = new List<CheckAttemptResult>();

            for (int i = 0; i < numberOfApiCheckingAttempts; i++)
            {
                var reply = await apiCheckingService.CheckAsync(serviceUri, apiCheckingTimeout, ct);
                replies.Add(reply);
            }

            var result = new CheckApiResult(
                replies.Count(r => r.Status == CheckAttemptResultType.Success),
                replies.Count(r => r.Status != CheckAttemptResultType.Success),
                replies.Min(r => r.RoundtripTime),
                replies.Max(r => r.RoundtripTime),
                (long) Math.Round(replies.Average(r => r.RoundtripTime)));

            ProcessApiCheckingResult(result);

            return IsStatusChangeInProgress
                ? ScheduledActionResultFactory.SuccessWithCustomSchedule(DoubleCheckApiCheckingInterval)
                : ScheduledActionResultFactory.Successful;
        }

        /// <summary>
        /// Does nothing when the status type is unchanged, so the earlier ChangedAt is kept. On a
        /// change it clears the pending results so that confirmation starts fresh from the new
        /// status.
        /// </summary>
        private void SetNetworkStatus(NetworkCheckingStatus newStatus)
        {
            if (status.Status != newStatus.Status)
            {
                status = newStatus;
                
                Log.Info("Network status changed: {Status}", status.Status);
                
                var msg = new NetworkStatusChangedMessage(status);

                messenger.BeginPublishOnUIThread(msg);

                processingStatuses.Clear();
                
                OnStatusChanged(status);
            }
        }

        /// <summary>
        /// Raised synchronously on the calling thread. A throwing subscriber is logged as a warning
        /// and does not break status tracking.
        /// </summary>
        private void OnStatusChanged(NetworkCheckingStatus newStatus)
        {
            try
            {
                StatusChanged?.Invoke(newStatus);
            }
            catch (Exception exception)
            {
                Log.Warn(exception, "Error during status changed event");
            }
        }

        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
    }
}
