using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using NLog;
using Sydenor.Backend.Activity;
using Sydenor.Backend.Activity.Model.Upload;
using PeldaRia.Logging;
using UnityEngine;

namespace Sydenor.Backend.Training.GroupRide
{
    /// <summary>
    /// Snapshot of the group-ride leader, used to restore the leader's state
    /// (see <see cref="GroupRideLeaderPresenceMonitor.Restore"/>).
    ///
    /// Three sources, newest wins (see <see cref="GroupRideLeaderRejoinSampleLoader"/>):
    /// <list type="bullet">
    ///   <item>An in-memory session snapshot stored by
    ///         <see cref="GroupRideLeaderRejoinSampleLoader.StoreSessionSnapshot"/>.</item>
    ///   <item>A persisted snapshot, written together with the session snapshot,
    ///         which survives an app restart.</item>
    ///   <item>A matching activity backup, found by the group-ride session id or,
    ///         for backups without it, by route id and start time.</item>
    /// </list>
    /// </summary>
    public class GroupRideLeaderRejoinSample
    {
        /// <summary>Seconds since the event start at the sample.</summary>
        public double EventTimeSeconds;
        
        /// <summary>Leader progress on the route (meters) at the sample.</summary>
        public double RouteDistance;
        
        /// <summary>Leader speed at the sample; 0 when not recorded.</summary>
        public double Speed;
        
        /// <summary>
        /// Leader's average power (watts) up to the sample.
        /// NaN when the activity carries no usable power timeseries.
        /// </summary>
        public double AveragePower = double.NaN;
        
        /// <summary>
        /// Elapsed training time of the leader's recorded activity — the
        /// weight of <see cref="AveragePower"/>.
        /// </summary>
        public double ActivitySeconds;
        
        /// <summary>Leader weight (kg).</summary>
        public double Weight;
        
        /// <summary>Leader display name.</summary>
        public string Name;
    }

    public static class GroupRideLeaderRejoinSampleLoader
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
        
        // Tolerance between the backup's start and the scheduled event start.
        private static readonly TimeSpan EventStartTolerance = TimeSpan.FromMinutes(10);
        
        /// <summary>
        /// Keyed by group-ride session id, for the life of the process only.
        /// </summary>
        private static readonly ConcurrentDictionary<string, GroupRideLeaderRejoinSample> SessionSnapshots
            = new ConcurrentDictionary<string, GroupRideLeaderRejoinSample>();

        /// <summary>
        /// A single file. Storing a snapshot for another session replaces the previous one.
        /// </summary>
        private static string PersistentSnapshotPath =>
            Path.Combine(Application.persistentDataPath, "group-ride-leader-snapshot.json");

        /// <summary>
        /// Stores a snapshot for the group-ride session in memory and persists it.
        /// </summary>
        public static void StoreSessionSnapshot(string eventSessionId, GroupRideLeaderRejoinSample snapshot)
        {
            if (string.IsNullOrEmpty(eventSessionId) || snapshot == null)
            {
                return;
            }

            // Memory is updated first, so the snapshot is still available if writing the file
            // fails.
            SessionSnapshots[eventSessionId] = snapshot;
            PersistSnapshot(eventSessionId, snapshot);
            
            Log.Info("Leader session snapshot stored: event time {EventTime:F1}s, distance {Distance:F0}m, avg power {AvgPower:F0}W over {Seconds:F0}s",
                snapshot.EventTimeSeconds, snapshot.RouteDistance, snapshot.AveragePower, snapshot.ActivitySeconds);
        }

        /// <summary>
        /// Overwrites the persisted snapshot, so it survives an app restart.
        /// </summary>
        public static void PersistSnapshot(string eventSessionId, GroupRideLeaderRejoinSample snapshot)
        {
            if (string.IsNullOrEmpty(eventSessionId) || snapshot == null)
            {
                return;
            }

            // Write failures are only logged. StoreSessionSnapshot still succeeds.
            try
            {
                var json = JsonUtility.ToJson(new PersistentSnapshot
                {
                    eventSessionId = eventSessionId,
                    eventTimeSeconds = snapshot.EventTimeSeconds,
                    routeDistance = snapshot.RouteDistance,
                    speed = snapshot.Speed,
                    averagePower = snapshot.AveragePower,
                    activitySeconds = snapshot.ActivitySeconds,
                    weight = snapshot.Weight,
                    name = snapshot.Name
                });
                File.WriteAllText(PersistentSnapshotPath, json);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to persist the leader rejoin snapshot");
            }
        }

        public static GroupRideLeaderRejoinSample TryLoadPersistentSnapshot(string eventSessionId)
        {
            try
            {
                var path = PersistentSnapshotPath;
                if (string.IsNullOrEmpty(eventSessionId) || !File.Exists(path))
                {
                    return null;
                }

                var stored = JsonUtility.FromJson<PersistentSnapshot>(
                    File.ReadAllText(path));
                // A file left from another session is ignored.
                if (stored == null || !eventSessionId.Equals(stored.eventSessionId))
                {
                    return null;
                }

                return new GroupRideLeaderRejoinSample
                {
                    EventTimeSeconds = stored.eventTimeSeconds,
                    RouteDistance = stored.routeDistance,
                    Speed = stored.speed,
                    AveragePower = stored.averagePower,
                    ActivitySeconds = stored.activitySeconds,
                    Weight = stored.weight,
                    Name = string.IsNullOrEmpty(stored.name) ? null : stored.name,
                };
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to load the persisted leader rejoin snapshot");
                return null;
            }
        }

        public static GroupRideLeaderRejoinSample LoadSnapshot(string eventSessionId)
        {
            if (string.IsNullOrEmpty(eventSessionId))
            {
                return null;
            }

            SessionSnapshots.TryGetValue(eventSessionId, out var sessionSnapshot);
            var persistentSnapshot = TryLoadPersistentSnapshot(eventSessionId);
            return PickNewest(sessionSnapshot, persistentSnapshot);
        }

        /// <summary>
        /// Of two snapshots, the one taken later in the leader's own timeline;
        /// ties (and a null side) go to the first candidate.
        /// </summary>
        public static GroupRideLeaderRejoinSample PickNewest(GroupRideLeaderRejoinSample a,
            GroupRideLeaderRejoinSample b)
        {
            if (a == null)
            {
                return b;
            }

            if (b == null)
            {
                return a;
            }

            // On equal EventTimeSeconds the first argument is returned.
            return a.EventTimeSeconds >= b.EventTimeSeconds ? a : b;
        }

        public static async Task ProvideAsync(GroupRideTraining training)
        {
            GroupRideLeaderRejoinSample backup = null;
            
            try
            {
                // Loading scans every stored backup, so it runs on a worker thread. A failure
                // leaves backup null and the snapshots are still used.
                var dao = new ActivityDao(training.MainRider.FirebaseUid);
                backup = await Task.Run(() => Load(
                    dao,
                    training.GroupRide.Id,
                    training.GroupRide.StartTimeUtc,
                    training.RouteId.ToString()));
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to load the leader rejoin sample from activity backups");
            }

            SessionSnapshots.TryGetValue(training.GroupRide.Id, out var sessionSnapshot);
            var persistentSnapshot = TryLoadPersistentSnapshot(training.GroupRide.Id);
            // Newest wins. On ties the in-memory snapshot beats the persisted one, which beats the
            // backup.
            var sample = PickNewest(sessionSnapshot, PickNewest(persistentSnapshot, backup));
            if (sample != null)
            {
                var source = ReferenceEquals(sample, sessionSnapshot)
                    ? "in-memory session snapshot"
                    : ReferenceEquals(sample, persistentSnapshot)
                        ? "persisted snapshot"
                        : "activity backup";
                Log.Info("Leader rejoin sample: using {Source} (event time {EventTime:F1}s, distance {Distance:F0}m, avg power {AvgPower:F0}W over {Seconds:F0}s)",
                    source, sample.EventTimeSeconds, sample.RouteDistance, sample.AveragePower, sample.ActivitySeconds);
            }

            // Called even when sample is null.
            training.ProvideLeaderRejoinBackupSample(sample);
        }

        /// <param name="dao">Activity dao scoped to the current user.</param>
        /// <param name="eventSessionId">Current group-ride event session id.</param>
        /// <param name="eventStartUtc">Scheduled group-ride start time (UTC).</param>
        /// <param name="routeId">Group-ride route id, for backups lacking the event stamp.</param>
        public static GroupRideLeaderRejoinSample Load(IActivityDao dao, string eventSessionId, DateTime eventStartUtc,
            string routeId = null)
        {
            if (string.IsNullOrEmpty(eventSessionId))
            {
                return null;
            }

            // Null entries and entries without attributes are skipped.
            var matches = (dao.LoadAll() ?? new List<ActivityUploadData>())
                .Where(activity => activity?.Attributes != null);

            ActivityUploadData best = null;
            DateTime bestUploaded = DateTime.MinValue;
            bool bestMatchedBySessionId = false;

            foreach (var candidate in matches)
            {
                // StartDateUtc + ElapsedTimeSeconds is the activity's chronological end.
                var lastSampleUtc = candidate.Attributes.StartDateUtc.AddSeconds(candidate.Attributes.ElapsedTimeSeconds);
                // lastSampleUtc is the backup's end, used both for matching and for ranking.
                var matched = Matches(candidate, eventSessionId, eventStartUtc, routeId, lastSampleUtc);
                if (!matched)
                {
                    continue;
                }

                // A session-stamped backup always beats a route-matched one. Within the same kind
                // the later end wins, and on equal ends the first found is kept.
                var sessionLinked = candidate.Event?.SessionId != null;
                if (best != null)
                {
                    // Prefer a backup stamped with the session id over an
                    // unstamped route-matched one, then the newest backup.
                    if (bestMatchedBySessionId && !sessionLinked)
                    {
                        continue;
                    }

                    if (bestMatchedBySessionId == sessionLinked && lastSampleUtc <= bestUploaded)
                    {
                        continue;
                    }
                }

                best = candidate;
                bestUploaded = lastSampleUtc;
                bestMatchedBySessionId = sessionLinked;
            }

            if (best == null)
            {
                Log.Info("Leader rejoin sample: no backup matched event session {SessionId} (route {RouteId})",
                    eventSessionId, routeId);
                return null;
            }

            // Without a distance there is no position to restore, so the backup is dropped.
            var lastDistance = LastSampleOrNaN(best.Timeseries, SydenorAttribute.Distance);
            if (double.IsNaN(lastDistance))
            {
                Log.Info("Leader rejoin sample: matched backup {LocalId} has no distance timeseries", best.LocalId);
                return null;
            }

            // Time of the backup's end relative to the event start.
            var eventTime = (bestUploaded - eventStartUtc).TotalSeconds;
            if (eventTime < 0)
            {
                Log.Info("Leader rejoin sample: matched backup {LocalId} ends before the event start", best.LocalId);
                return null;
            }

            Log.Info("Leader rejoin sample: matched backup {LocalId} (via {Via}) - event time {EventTime:F1}s, distance {Distance:F0}m, elapsed {Elapsed:F1}s",
                best.LocalId, best.Event?.SessionId != null ? "event session" : "route + time window",
                eventTime, lastDistance, best.Attributes.ElapsedTimeSeconds);

            var lastSpeed = LastSampleOrNaN(best.Timeseries, SydenorAttribute.Speed);
            
            // Backups carry no weight or name, so those stay at 0 and null.
            return new GroupRideLeaderRejoinSample
            {
                EventTimeSeconds = eventTime,
                RouteDistance = lastDistance,
                Speed = double.IsNaN(lastSpeed) ? 0 : lastSpeed,
                AveragePower = AverageOrNaN(best.Timeseries, SydenorAttribute.Power),
                ActivitySeconds = best.Attributes.ElapsedTimeSeconds,
            };
        }

        private static bool Matches(ActivityUploadData activity, string eventSessionId, DateTime eventStartUtc,
            string routeId, DateTime sampleUtc)
        {
            if (activity.Event?.SessionId != null)
            {
                // A stamped backup matches only by session id, whatever its route or time.
                return eventSessionId.Equals(activity.Event.SessionId);
            }
            
            if (string.IsNullOrEmpty(routeId))
            {
                return false;
            }

            // Backups without a session id: same group-ride route, started around
            // the event start and progressed past it.
            if (!routeId.Equals(activity.Route?.Id))
            {
                return false;
            }

            // Only backups starting no earlier than 10 minutes before the event are accepted.
            // There is no upper bound on the start time.
            if (activity.Attributes.StartDateUtc < eventStartUtc - EventStartTolerance)
            {
                return false;
            }

            // The backup must end after the event start.
            return sampleUtc > eventStartUtc;
        }

        private static double LastSampleOrNaN(
            IReadOnlyDictionary<SydenorAttribute, IReadOnlyList<double>> timeseries, SydenorAttribute attribute)
        {
            if (timeseries == null || !timeseries.TryGetValue(attribute, out var values) || values == null
                                   || values.Count <= 0)
            {
                return double.NaN;
            }

            return values[values.Count - 1];
        }

        private static double AverageOrNaN(
            IReadOnlyDictionary<SydenorAttribute, IReadOnlyList<double>> timeseries, SydenorAttribute attribute)
        {
            if (timeseries == null || !timeseries.TryGetValue(attribute, out var values) || values == null
                                   || values.Count <= 0)
            {
                return double.NaN;
            }

            double sum = 0;
            foreach (var v in values)
            {
                sum += v;
            }

            return sum / values.Count;
        }
        
        /// <summary>
        /// Field names form the JSON keys, so renaming them breaks files already stored.
        /// </summary>
        [Serializable]
        private class PersistentSnapshot
        {
            public string eventSessionId;
            public double eventTimeSeconds;
            public double routeDistance;
            public double speed;
            public double averagePower;
            public double activitySeconds;
            public double weight;
            public string name;
        }
    }
}
