/*
 * Collects per-ride data for the progress report, keyed by ride session id. StartRide registers a
 * ride and starts a background read of the user's progress before the ride, and AddActivity then
 * appends that ride's activities. Two event aggregator messages later attach personal records and
 * a training load preview to the matching activity, found by local id across all rides. Every
 * access to the shared dictionary and its rides happens under one lock. Public entry points log
 * exceptions through Guard instead of throwing. StartRide must come before AddActivity, otherwise
 * the activity is dropped with a warning. Messages for activities not yet added are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeTia.Bff.Client;
using SoldeTia.Bff.Model.Response;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Activity.Delayed;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.PersonalRecords;
using Sydenor.Backend.ProgressReport.Model;
using Sydenor.Backend.Training.Route.RouteSegments;
using PeldaRia.Logging;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.ProgressReport
{
    public class ProgressReportCollector : EventAggregatorSubscriber, IProgressReportCollector,
        IHandle<PersonalRecordsAnalyzedMessage>, IHandle<SydenorTrainingLoadReceivedMessage>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        private readonly IBffUserClient userClient;
        private readonly object sync = new object();
        /// <summary>
        /// Rides and the activity lists inside them are read and written here only while holding
        /// sync.
        /// </summary>
        private readonly Dictionary<Guid, ProgressReportRide> rides = new Dictionary<Guid, ProgressReportRide>();

        public ProgressReportCollector(IBffUserClient userClient, IEventAggregator messenger = null)
            : base(messenger, false)
        {
            this.userClient = userClient ?? throw new ArgumentNullException(nameof(userClient));
        }

        /// <summary>
        /// Failures are logged by Guard and never reach the caller.
        /// </summary>
        public void StartRide(Guid rideSessionId) => Guard(() => OnStartRide(rideSessionId), nameof(StartRide));

        public void AddActivity(Guid rideSessionId, ITrainingActivity activity, CareerTrainingSession careerSession,
            IReadOnlyList<RouteSegmentResult> segmentResults, bool workoutCompleted = false) =>
            Guard(() => OnAddActivity(rideSessionId, activity, careerSession, segmentResults, workoutCompleted),
                nameof(AddActivity));

        public IReadOnlyList<ProgressReportActivity> GetActivities(Guid rideSessionId)
        {
            lock (sync)
            {
                if (!rides.TryGetValue(rideSessionId, out var ride))
                    return Array.Empty<ProgressReportActivity>();

                // Returns a copy, so the caller can enumerate it while other threads keep adding
                // activities.
                return ride.Activities.ToList();
            }
        }

        public UserProgressContractData GetProgressBeforeRide(Guid rideSessionId)
        {
            lock (sync)
            {
                // Null when the ride is unknown, or when the progress read has not finished or has
                // failed.
                return rides.TryGetValue(rideSessionId, out var ride) ? ride.ProgressBefore : null;
            }
        }

        /// <summary>
        /// Removing an unknown id does nothing.
        /// </summary>
        public void DropRide(Guid rideSessionId)
        {
            lock (sync)
                rides.Remove(rideSessionId);
        }

        void IHandle<PersonalRecordsAnalyzedMessage>.Handle(PersonalRecordsAnalyzedMessage message) =>
            Guard(() => OnPersonalRecordsAnalyzed(message), nameof(PersonalRecordsAnalyzedMessage));

        void IHandle<SydenorTrainingLoadReceivedMessage>.Handle(SydenorTrainingLoadReceivedMessage message) =>
            Guard(() => OnTrainingLoadReceived(message), nameof(SydenorTrainingLoadReceivedMessage));

        private void OnStartRide(Guid rideSessionId)
        {
            ProgressReportRide started;
            lock (sync)
            {
                // A repeated start keeps the first ride and its progress and issues no second
                // read.
                if (rides.ContainsKey(rideSessionId))
                    return;

                rides[rideSessionId] = started = new ProgressReportRide(rideSessionId);
            }

            Log.Info("Progress report ride started [RideSessionId: {RideSessionId}]", rideSessionId);

            // The task is not awaited, so StartRide returns before the progress is known.
            ReadProgressBeforeRideAsync(started).AsyncCall();
        }

        /// <summary>
        /// The ride object is captured directly, so if DropRide removes it meanwhile, the result is
        /// written to a ride no longer in the dictionary.
        /// </summary>
        private async Task ReadProgressBeforeRideAsync(ProgressReportRide startedRide)
        {
            UserProgressContractData progress;
            try
            {
                progress = await userClient.GetUserProgressAsync();
            }
            catch (Exception e)
            {
                // On failure ProgressBefore stays null. CreateAfterRide returns null when given
                // that value.
                Log.Warn(e, "Progress report failed to read the progress before the ride [RideSessionId: {RideSessionId}, Err: {Err}]",
                    startedRide.RideSessionId, e.Message);
                return;
            }

            // Written under the lock so GetProgressBeforeRide reads the value consistently with
            // the other threads.
            lock (sync)
                startedRide.ProgressBefore = progress;
        }

        private void OnAddActivity(Guid rideSessionId, ITrainingActivity activity,
            CareerTrainingSession careerSession, IReadOnlyList<RouteSegmentResult> segmentResults, bool workoutCompleted)
        {
            // A null activity is ignored without logging.
            if (activity == null)
                return;

            lock (sync)
            {
                if (!rides.TryGetValue(rideSessionId, out var ride))
                {
                    Log.Warn(
                        "Progress report got an activity of a ride that was not started [ActivityLocalId: {ActivityLocalId}, RideSessionId: {RideSessionId}]",
                        activity.LocalId, rideSessionId);
                    return;
                }

                // Deduplicates by LocalId: adding the same activity again keeps the first entry
                // and its data.
                if (ride.FindActivity(activity.LocalId) == null)
                    ride.Activities.Add(new ProgressReportActivity(activity, careerSession, segmentResults, workoutCompleted));
            }
        }

        private void OnPersonalRecordsAnalyzed(PersonalRecordsAnalyzedMessage message)
        {
            if (message == null)
                return;

            lock (sync)
            {
                // Searches every ride, not only the current one; the first match wins.
                var collected = FindCollectedActivity(message.ActivityLocalId);
                if (collected != null)
                    collected.PersonalRecords = message.Records;
            }
        }

        private void OnTrainingLoadReceived(SydenorTrainingLoadReceivedMessage message)
        {
            if (message == null)
                return;

            lock (sync)
            {
                var collected = FindCollectedActivity(message.ActivityLocalId);
                if (collected != null)
                    collected.TrainingLoadPreview = message.Preview;
            }
        }

        /// <summary>
        /// Callers must already hold sync. The search is linear over all rides and their
        /// activities.
        /// </summary>
        private ProgressReportActivity FindCollectedActivity(Guid activityLocalId)
        {
            return rides.Values
                .Select(r => r.FindActivity(activityLocalId))
                .FirstOrDefault(a => a != null);
        }

        /// <summary>
        /// Logs the exception with the call name, so a failure in one handler does not break the
        /// message flow or the caller.
        /// </summary>
        private static void Guard(Action action, string what)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Log.Error(e, "Progress report collector failed [Call: {Call}, Err: {Err}]", what, e.Message);
            }
        }
    }
}
