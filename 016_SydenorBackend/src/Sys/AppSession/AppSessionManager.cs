/*
 * Keeps an app session identifier built from the user's Firebase uid, a timestamp and a random
 * suffix, and renews it on a clock-based schedule. RefreshAsync runs the scheduler, which calls
 * TryRenewSession when its period has passed. Each renewal updates the logging metadata; scheduled
 * renewals also publish AppSessionRenewedMessage on a background thread. ForceRenewSession renews
 * at once without publishing.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Refreshing;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Sys.AppSession.Messages;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils;
using PeldaRia.Logging;

namespace Sydenor.Backend.Sys.AppSession
{
    public class AppSessionManager : EventAggregatorSubscriber, IAppSessionManager, IRefreshable
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private const int DefaultSessionRenewalPeriodSeconds = 240 * 60; // 4 hours
        /// <summary>
        /// Used instead of the configured period when AppConfig.Development.AlwaysSchedule is set,
        /// so sessions then renew every minute.
        /// </summary>
        private const int DebugSessionRenewalPeriodSeconds = 60;

        private readonly SchedulePolicySync syncTimeScheduler;

        /// <summary>
        /// Null until a renewal has run. It is written under sessionLock and read through
        /// CurrentSession under the same lock.
        /// </summary>
        private string? session;
        private readonly string firebaseUid;
        private readonly ILoggingMetadataManager loggingMetadataManager;

        public string? CurrentSession
        {
            get
            {
                lock (this.sessionLock)
                {
                    return this.session;
                }
            }
        }

        private readonly object sessionLock = new object();

        /// <summary>
        /// Throws on a null profile manager or a null logging metadata manager. The uid is read
        /// once here, so every later session keeps the uid of the user present at construction.
        /// </summary>
        public AppSessionManager(IUserProfileManager userProfileManager,
            ILoggingMetadataManager loggingMetadataManager,
            int customSessionRenewalPeriod = DefaultSessionRenewalPeriodSeconds) : base(null, true)
        {
            if (userProfileManager == null) throw new ArgumentNullException(nameof(userProfileManager));
            this.loggingMetadataManager = loggingMetadataManager ?? throw new ArgumentNullException(nameof(loggingMetadataManager));

            var sessionRenewalPeriod = AppConfig.Development.AlwaysSchedule
                ? DebugSessionRenewalPeriodSeconds
                : customSessionRenewalPeriod;

            this.firebaseUid = userProfileManager.GetUser().FirebaseUid;

            this.syncTimeScheduler = SchedulePolicyFactory.ClockSchedulePolicySync(sessionRenewalPeriod,
                () => this.TryRenewSession());
        }

        /// <summary>
        /// Wraps the synchronous RunIfScheduled result in a completed task; the scheduler decides
        /// whether a renewal is due.
        /// </summary>
        public Task RefreshAsync() => Task.FromResult(this.syncTimeScheduler.RunIfScheduled());

        private string GenerateNewSession()
        {
            // Format is uid-yyMMddHHmmss-xxxx, where xxxx is the first four hex characters of a
            // new GUID in "N" form, which has no hyphens.
            return
                $"{this.firebaseUid}-{DateTimeUtils.Now:yyMMddHHmmss}-{Guid.NewGuid().ToString("N").Substring(0, 4)}";
        }

        private ScheduledActionResult TryRenewSession(bool forceRun = false)
        {
            // Captured only so the log messages can show the previous value.
            var oldSession = this.session;
            try
            {
                Log.Info("Trying to renew session [OldSession: {Session}, ForceRun: {ForceRun}]",
                    oldSession, forceRun);
                lock (this.sessionLock)
                {
                    this.session = GenerateNewSession();
                }

                // Passes the new value on so later log entries carry it.
                loggingMetadataManager.SetAppSession(session);

                Log.Info(
                    "Application session renewed [New: {Session}, Old: {OldSession}, ForceRun: {ForceRun}]",
                    this.session, oldSession, forceRun);

                // Forced renewals stay silent; only scheduled renewals notify subscribers.
                if (!forceRun)
                {
                    this.messenger?.PublishOnBackgroundThread(new AppSessionRenewedMessage(this.session));
                }

                return ScheduledActionResultFactory.Successful;
            }
            catch (Exception e)
            {
                // Any failure is logged and reported to the scheduler as Failed instead of
                // propagating; the session may already have changed if the failure came after
                // generation.
                Log.Error(e,
                    "Failed to renew session! [OldSession: {Session}, ForceRun: {ForceRun}]", oldSession,
                    forceRun);

                return ScheduledActionResultFactory.Failed;
            }
        }

        /// <summary>
        /// Forces the app session to be renewed immediately. It has similar effect as closing and re-opening the app,
        /// but does not cause app state to be blocked/reset.
        /// Do not use unless explicitly required, as the extra renewals will cause inconsistent analytics data.
        /// </summary>
        /// <returns>The new session identifier.</returns>
        public string? ForceRenewSession()
        {
            if (this.TryRenewSession(forceRun: true).Succeeded)
            {
                // The scheduler's next run is reset only when the forced renewal succeeded.
                this.syncTimeScheduler.ScheduleNextRun(-1);
            }

            // Returns the field even after a failure, so the caller then gets the previous value,
            // which may be null.
            return this.session;
        }
    }
}
