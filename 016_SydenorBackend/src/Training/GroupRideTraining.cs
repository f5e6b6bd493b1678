using System;
using System.Linq;
using MPCommon.Messages;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Route.VirtualPartner;
using Sydenor.Backend.Training.GroupRide;
using Sydenor.Backend.Training.GroupRide.MagnetReality;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Logging;
using PeldaRia.Maths.Spline;
using UnityEngine;

namespace Sydenor.Backend.Training
{
    public class GroupRideTraining : EventTraining, IRouteRiderProvider
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Minimum training-time gap, in seconds, between two magnet reality recomputations. Update
        /// runs far more often than this.
        /// </summary>
        private const double RideRealitySamplingGap = 0.5;
        /// <summary>
        /// Teleport needs the main rider to produce more than this power, so a rider who is not
        /// pedalling is not jumped forward.
        /// </summary>
        private const int TeleportPowerThreshold = 10;

        private MagnetRealityCalculator magnetCalculator;
        /// <summary>
        /// Starting at MinValue makes the first running Update always pass the sampling-gap check.
        /// </summary>
        private double lastRideRealityUpdateTimestamp = double.MinValue;

        // When using the teleport functionality
        private bool useTeleport;
        
        // Tracks whether the event leader is currently sharing their route position.
        // See GroupRideReality documentation for the full online/offline model.
        private GroupRideLeaderPresenceMonitor leaderPresenceMonitor;

        // The magnet offset is computed if this rider joins in a running event.
        // In that way he can catch up with his teammates. It is 0 before event start and
        // positive afterwards (t0 - elapsedTime).
        private double magnetOffset;

        // The spline of (timeGap, factor) pairs that determines how much time the leader gets
        // weighted by depending on the gap width.
        private LinearSpline magnetSpline;

        public GroupRideTraining(RouteRider rider, Guid trainingSessionId, RouteDetail route, EventGroupRideDetail eventData)
            : base(rider, trainingSessionId, route, eventData.StartTimeUtc, eventData.Laps, ActivityTrainingType.GroupRide)
        {
            GroupRide = eventData;

            // Only magnet mode gets a default ride reality here. Other modes leave whatever the
            // rider already had.
            if (GroupRide.Mode == GroupRideMode.Magnet)
            {
                MainRider.RideReality = GroupRideReality.CreateDefault();
            }
        }

        public string GetLeaderId()
        {
            return GroupRide.LeaderId;
        }

        #region Properties

        // Lower bound for useTeleport = true. Used to determine when time gap between leader and MainRider
        // becomes too wide so we should prefer teleport over using magnet behavior (the MainRider is slowed down, etc.).
        private double GetMagnetModeTeleportGap()
        {
            // Default in android in Constants.java
            return 60;
        }

        private GroupRideMode GetMode()
        {
            // A missing GroupRide counts as magnet mode.
            return GroupRide?.Mode ?? GroupRideMode.Magnet;
        }

        /// <summary>
        /// True only when a calculator is bound, the training is running and more than
        /// RideRealitySamplingGap seconds have passed since the last recompute.
        /// </summary>
        private bool UpdateMagnet => magnetCalculator != null && State == TrainingState.Running &&
                                       Time - lastRideRealityUpdateTimestamp > RideRealitySamplingGap;

        /// <summary>
        /// Teleport needs all three: teleport enabled at start, a time gap to the leader above 60
        /// s, and power above TeleportPowerThreshold.
        /// </summary>
        private bool UseTeleport => useTeleport &&
                                    RideReality.TimeGap > GetMagnetModeTeleportGap() &&
                                    MainRider.GetCurrentValue(SydenorAttribute.Power) > TeleportPowerThreshold;

        // Gets the largest preceding-position extrapolation age (in seconds) the calculator used
        // during the entire ride, across all leader position gaps. Returns 0 if extrapolation was
        // never applied.
        public double MaxMagnetTimeGap => magnetCalculator?.MaxMagnetTimeGap ?? 0;

        // Gets the percentage of power the rider saved by riding in the magnet
        public double PowerSaving
        {
            get
            {
                int reactionLevelPercentage = 100;
                if (MainRider.SamplesBuffers.TryGetValue(SydenorAttribute.RealityLevel, out var realityLevelSamples))
                {
                    // RealityLevel is averaged as a fraction. An average of 0.75 gives 75 here and
                    // a saving of 0.25.
                    reactionLevelPercentage = (int)(100 * realityLevelSamples.Average);
                }

                // The saving is a 0..1 fraction, not a percentage. With no RealityLevel samples it
                // is 0.
                return (100 - reactionLevelPercentage) / 100f;
            }
        }

        public EventGroupRideDetail GroupRide { get; }

        public event Action<string, bool> VirtualLeaderAssigned;
        public event Action<bool> VirtualLeaderRemoved;

        // Ride-scoped standby stand-in created by TrainingManager.AttachVirtualLeaderStandin.
        // It owns the dynamic target WKG and drives the magnet while the event leader is offline.
        public void SetStandbyVirtualLeader(VirtualLeaderRider rider)
        {
            standbyVirtualLeader = rider;
        }

        public IRouteRider Leader
        {
            get
            {
                if (virtualLeaderActive && standbyVirtualLeader != null)
                {
                    return standbyVirtualLeader;
                }

                // Leader in an officially scheduled event.
                if (VirtualLeader != null)
                {
                    return VirtualLeader;
                }

                // Leader in a virtual (on demand) event.
                return NetLeader;
            }
        }
        
        // Route distance of the rider currently acting as the event leader.
        public double LeaderRouteDistance()
        {
            if (virtualLeaderActive && standbyVirtualLeader != null)
            {
                return standbyVirtualLeader.RouteDistance;
            }

            // A scheduled virtual rider reports distance through its Distance attribute, not
            // through RouteDistance.
            if (VirtualLeader != null) return VirtualLeader.GetCurrentValue(SydenorAttribute.Distance);
            // Returns 0 when no leader is known.
            return NetLeader?.RouteDistance ?? 0;
        }
        
        private VirtualRider VirtualLeader => VirtualRiders.Values.FirstOrDefault(r => r.RiderType == VirtualRiderType.VirtualLeader);

        private NetRider NetLeader => GetNetRiderByFirebaseUid(GetLeaderId());

        public bool LeaderFinished { get; set; }

        public GroupRideReality RideReality => MainRider.RideReality;

        public bool IsCompleted => MainRider.IsAtFinish;

        #endregion

        #region Methods

        IRouteRider IRouteRiderProvider.GetRider(string firebaseUid)
        {
            if (firebaseUid == MainRider.FirebaseUid)
            {
                return MainRider;
            }
            else
            {
                return GetNetRiderByFirebaseUid(firebaseUid);
            }
        }

        public bool IsLeader(NetRider rider)
        {
            // A null rider or a null FirebaseUid gives false. A null leader id would throw here.
            return GetLeaderId().Equals(rider?.FirebaseUid);
        }
        
        #region Virtual leader

        // Standby stand-in for the event leader (null until the avatar is unpacked).
        private VirtualLeaderRider standbyVirtualLeader;
        private bool virtualLeaderActive;
        private bool virtualLeaderStoodInForObservedLeader;

        // Reconnect catch-up: while the main rider is running and the leader exists, remember when the
        // local multiplayer connection dropped so the next reconnect fast-forwards the standby avatar.
        private double leaderConnectionLossEventTime = double.NaN;
        private double leaderConnectionLossDistance;
        private double leaderConnectionLossSpeed;
        private double leaderConnectionLossAvgPower = double.NaN;
        // Captured together with the effort at connection loss so the replay uses the training clock
        // segregation that was in effect before the silence started.
        private double leaderConnectionLossStatSeconds;

        // Rejoin catch-up: when the main rider joins the running event, the standby avatar is fast-forwarded
        // to the position estimated from the previous session backup plus elapsed event time. Server push frames
        // can only provide elapsed time before the server has an accepted connection for the rider.
        private double lastLeaderSnapshotPersistTime = double.MinValue;
        private const double LeaderSnapshotPersistIntervalSeconds = 10.0;
        // How long after the training starts the server push frames get a chance to deliver the
        // evidence about when the rider disconnected. If the server reports a connection, we wait
        // until that attempt actually reconnects instead of teleporting on stale previous-session data.
        private const double LeaderRejoinEvidenceWaitSeconds = 5.0;
        private GroupRideLeaderRejoinSample leaderRejoinBackupSample;
        private bool leaderRejoinSampleLoadCompleted;
        private double leaderRejoinRunningStartTime = double.NaN;
        private double leaderRejoinEventTimeAtRunningStart;
        private bool leaderRejoinCatchUpDone;

        private void UpdateLeaderPresence()
        {
            if (leaderPresenceMonitor == null)
            {
                return;
            }

            // The running flag is passed so the monitor can tell pre-start silence from a leader
            // dropping mid-ride.
            leaderPresenceMonitor.Update(NetLeader, Time, State == TrainingState.Running);

            if (leaderPresenceMonitor.State == GroupRideLeaderPresence.Offline)
            {
                PlaceVirtualLeader();
            }
            else if (virtualLeaderActive && leaderPresenceMonitor.State == GroupRideLeaderPresence.Online)
            {
                RemoveVirtualLeader();
            }
        }

        // Receives the previous-session sample produced by TrainingManager from the Fiber backup.
        public void ProvideLeaderRejoinBackupSample(GroupRideLeaderRejoinSample sample)
        {
            leaderRejoinBackupSample = sample;
            leaderRejoinSampleLoadCompleted = true;
        }

        // When the rejoining rider is the event leader, fast-forwards the standby virtual leader once
        // the server push snapshot arrives (optionally delayed by the backup/race wait window).
        // Exactly one catch-up per ride:
        // - if the rider has at least one accepted connection and the server push frame provides the
        //   decisive offline timestamp, the elapsed-time catch-up runs;
        // - if the server never reports a connection by the race deadline, elapsed-time catch-up runs only
        //   when the training was long enough; otherwise the live route evidence remains.
        private void TryExecuteLeaderRejoinCatchUp()
        {
            // Runs at most once per ride. It also waits until the backup sample load has finished,
            // even if that load found nothing.
            if (leaderRejoinCatchUpDone || !leaderRejoinSampleLoadCompleted)
            {
                return;
            }

            if (standbyVirtualLeader == null || State != TrainingState.Running)
            {
                return;
            }

            // Only the leader's own client fast-forwards itself. Every other rider is marked done
            // immediately.
            if (MainRider?.FirebaseUid == null || !MainRider.FirebaseUid.Equals(GetLeaderId()))
            {
                leaderRejoinCatchUpDone = true;
                return;
            }

            if (MainRider.IsAtFinish)
            {
                // Leader already finished at rejoin - the empty-server finish path (leaderGone on
                // HasFinished with empty server data, or HasFinished with server data at/past the
                // finish line) already trimmed the route, so a forward catch-up would be wrong (and
                // on a looped route would instead jump back to the start). The server-data evidence
                // frame has arrived by now, so the run is decided.
                leaderRejoinCatchUpDone = true;
                return;
            }

            // Remember the first running tick. The 5 s evidence wait and the 20 s late-join
            // threshold are measured from here.
            if (double.IsNaN(leaderRejoinRunningStartTime))
            {
                leaderRejoinRunningStartTime = Time;
                leaderRejoinEventTimeAtRunningStart = EventTime;
            }

            // No accepted connection and no previous-session evidence after the race deadline means
            // this is a first join, or a client that never reached the server. Do not invent a catch-up
            // in that case, but stop the bounded live-evidence wait when the event is short enough that
            // an elapsed-time estimate would arrive too late anyway.
            if (!MainRider.ReconnectedToEvent && leaderRejoinBackupSample == null)
            {
                if (Time - leaderRejoinRunningStartTime < LeaderRejoinEvidenceWaitSeconds)
                {
                    return;
                }

                leaderRejoinCatchUpDone = true;

                // If the event had run less than 20 s when this rider started running, the live
                // position is kept and no catch-up happens.
                if (leaderRejoinEventTimeAtRunningStart < 20)
                {
                    return;
                }

                standbyVirtualLeader.SetRiderWeight(MainRider.Weight);
                standbyVirtualLeader.TargetWkg = VirtualLeaderRider.ComputeTargetWkg(
                    double.NaN,
                    0,
                    standbyVirtualLeader.Ftp,
                    standbyVirtualLeader.Weight
                );
                MainRider.RouteDistance = standbyVirtualLeader.FastForward(0d, 0d, EventTime);

                Log.Info("Leader late-join catch-up: teleported to {Target:F0}m (estimated from the event start, event time {EventTime:F1}s, effort {Wkg:F2}wkg)",
                    MainRider.RouteDistance, EventTime, standbyVirtualLeader.TargetWkg);
                return;
            }

            leaderRejoinCatchUpDone = true;

            standbyVirtualLeader.SetRiderWeight(MainRider.Weight);

            double serverPower = MainRider.ReconnectedToEventPowerWatts;
            string effortSource;
            
            // The backup average is used only with at least 60 s of activity behind it, so a short
            // noisy average is not replayed.
            if (leaderRejoinBackupSample != null
                && !double.IsNaN(leaderRejoinBackupSample.AveragePower) && leaderRejoinBackupSample.AveragePower > 0
                && leaderRejoinBackupSample.ActivitySeconds >= 60)
            {
                standbyVirtualLeader.TargetWkg = VirtualLeaderRider.ComputeTargetWkg(
                    leaderRejoinBackupSample.AveragePower,
                    leaderRejoinBackupSample.ActivitySeconds,
                    standbyVirtualLeader.Ftp,
                    standbyVirtualLeader.Weight
                );
                effortSource = "ride average";
            }
            else if (!double.IsNaN(serverPower) && !double.IsInfinity(serverPower) && serverPower > 0)
            {
                standbyVirtualLeader.TargetWkg = (float)(serverPower / standbyVirtualLeader.Weight);
                effortSource = "server push power";
            }
            else
            {
                standbyVirtualLeader.TargetWkg = VirtualLeaderRider.ComputeTargetWkg(
                    double.NaN,
                    0,
                    standbyVirtualLeader.Ftp,
                    standbyVirtualLeader.Weight
                );
                effortSource = "profile ftp fraction";
            }

            // Use the furthest known position: server's last reported leader distance, or the
            // backup snapshot captured at disconnect. Both are valid lower bounds on where the
            // leader was.
            double sourceDistance = Math.Max(
                MainRider.RouteDistance,
                leaderRejoinBackupSample?.RouteDistance ?? 0);

            // Prefer the server push's off-route elapsed time. If the accepted connection predates
            // those server frames, fall back to the previous-session backup time and then the simulated
            // distance -> event-time estimate. Source is logged so post-mortems can tell
            // which path produced the jump.
            double offlineEventTimeSeconds = MainRider.ReconnectedToEventTimeSeconds;
            double sourceSpeed;
            string timeSource;
            // A server time beyond the current EventTime is rejected as inconsistent and falls
            // through to the backup.
            if (!double.IsNaN(offlineEventTimeSeconds) && offlineEventTimeSeconds > 0
                && offlineEventTimeSeconds <= EventTime)
            {
                sourceSpeed = leaderRejoinBackupSample?.Speed ?? 0;
                timeSource = "server push";
            }
            else if (leaderRejoinBackupSample != null)
            {
                offlineEventTimeSeconds = leaderRejoinBackupSample.EventTimeSeconds;
                sourceSpeed = leaderRejoinBackupSample.Speed;
                timeSource = "disconnect sample";
            }
            else
            {
                offlineEventTimeSeconds = standbyVirtualLeader.SimulateTimeToDistance(sourceDistance, EventTime);
                sourceSpeed = standbyVirtualLeader.Speed;
                timeSource = "simulated estimate";
            }

            // Clamped so a disconnect time in the future gives 0, and a negative offline time
            // cannot exceed the total event time.
            double elapsedSeconds = Math.Clamp(EventTime - offlineEventTimeSeconds, 0, EventTime);

            // A sub-2s elapsed difference is a perfectly ordinary reconnect (the user dipped off the
            // network for a second and is back) - skipping keeps the proposed-route re-target below from
            // firing on every normal micro-reconnect.
            if (elapsedSeconds < 2)
            {
                Log.Info("Leader rejoin catch-up skipped: elapsed {Elapsed:F1}s below debounce (time source: {Source})",
                    elapsedSeconds, timeSource);
                return;
            }

            MainRider.RouteDistance = standbyVirtualLeader.FastForward(sourceDistance, sourceSpeed, elapsedSeconds);

            Log.Info("Leader rejoin catch-up: teleported to {Target:F0}m (disconnect at {Distance:F0}m, event time {DisconnectTime:F1}s via {Source}, elapsed {Elapsed:F1}s, effort {Wkg:F2}wkg via {EffortSource}, event time now {EventTime:F1}s)",
                MainRider.RouteDistance, sourceDistance, offlineEventTimeSeconds, timeSource, elapsedSeconds,
                standbyVirtualLeader.TargetWkg, effortSource, EventTime);

        }

        // Activates the standby stand-in when the event leader is offline: it drives the magnet instead.
        private void PlaceVirtualLeader()
        {
            if (standbyVirtualLeader == null || virtualLeaderActive || LeaderFinished)
            {
                return;
            }

            AddVirtualLeaderRider(standbyVirtualLeader);

            // When leaderGone the last known leader position is unknown - start the stand-in at the beginning.
            bool observed = leaderPresenceMonitor.LeaderObserved;

            if (observed)
            {
                standbyVirtualLeader.SetRiderWeight(leaderPresenceMonitor.LastKnownWeight);
            }

            standbyVirtualLeader.TargetWkg = VirtualLeaderRider.ComputeTargetWkg(
                leaderPresenceMonitor.ObservedAveragePower,
                leaderPresenceMonitor.ObservedPowerSeconds,
                standbyVirtualLeader.Ftp,
                standbyVirtualLeader.Weight
            );

            if (observed)
            {
                // Clamped at 0 so a restored timestamp ahead of Time cannot replay a negative
                // duration.
                double observedAge = Math.Max(0, Time - leaderPresenceMonitor.LastKnownTimeSeconds);
                standbyVirtualLeader.FastForward(leaderPresenceMonitor.LastKnownRouteDistance, leaderPresenceMonitor.LastKnownSpeed, observedAge);
            }
            else
            {
                standbyVirtualLeader.FastForward(0d, 0d, EventTime);
            }

            // Only riders that bound a magnet at Start get rebound. The leader's own client has no
            // calculator.
            if (magnetCalculator != null)
            {
                BindMagnetToVirtualLeader(standbyVirtualLeader);
            }

            virtualLeaderActive = true;
            virtualLeaderStoodInForObservedLeader = observed;
            // An observed leader keeps the last name heard. An unobserved one uses the configured
            // virtual leader name, or null if there is no leader id.
            string leaderName = observed ? leaderPresenceMonitor.LastKnownName : string.IsNullOrEmpty(GetLeaderId()) ? null : GroupRide?.VirtualLeaderSetting?.UserName;
            VirtualLeaderAssigned?.Invoke(leaderName, observed);
        }

        // Captures the main rider's state at the instant their multiplayer connection drops so the
        // next reconnect can replay the standby avatar to the same route position. No-op when the
        // standby isn't attached yet (the connect-gate window is closing anyway) or when the main
        // rider already finished (no need to chase).
        public void NotifyMultiplayerConnectionChanged(bool connected)
        {
            // Only the event leader's client tracks its own connection loss. Other riders ignore
            // these signals.
            if (MainRider?.FirebaseUid == null || !MainRider.FirebaseUid.Equals(GetLeaderId()))
            {
                return;
            }

            if (!connected)
            {
                // Debounce against redundant disconnect signals - keep the earliest loss timestamp
                // when one arrives while we're already counting (server's clientDisconnected PDU
                // and the local UdpNetClient.Disconnected event can both fire for the same drop;
                // measuring off-route from the later one would underestimate how long the rider
                // was actually silent).
                if (double.IsNaN(leaderConnectionLossEventTime))
                {
                    leaderConnectionLossEventTime = EventTime;
                    leaderConnectionLossDistance = MainRider.RouteDistance;
                    leaderConnectionLossSpeed = MainRider.Speed;
                    leaderConnectionLossAvgPower = GetMainRiderAveragePower();
                    // Training time at loss, passed as the seconds that the average power was
                    // taken over.
                    leaderConnectionLossStatSeconds = Time;
                }
                return;
            }

            // Reconnect path - if we never logged a disconnect, do nothing (no-op for multi-session
            // switches, brief UDP hiccups, or the very first connect).
            if (double.IsNaN(leaderConnectionLossEventTime))
            {
                return;
            }

            double elapsedSeconds = Math.Clamp(EventTime - leaderConnectionLossEventTime, 0, EventTime);
            double disconnectDistance = leaderConnectionLossDistance;
            double disconnectSpeed = leaderConnectionLossSpeed;

            // Cleared before any early return, so every reconnect consumes the recorded loss, even
            // when no teleport follows.
            leaderConnectionLossEventTime = double.NaN;

            // Sub-2s elapsed difference is a perfectly ordinary reconnect (the user dipped off the
            // network for a second and is back) - skipping keeps the proposed-route re-target below
            // from firing on every normal micro-reconnect.
            if (elapsedSeconds < 2)
            {
                return;
            }

            if (State != TrainingState.Running || MainRider.IsAtFinish)
            {
                return;
            }

            if (standbyVirtualLeader == null)
            {
                return;
            }

            standbyVirtualLeader.SetRiderWeight(MainRider.Weight);

            standbyVirtualLeader.TargetWkg = VirtualLeaderRider.ComputeTargetWkg(
                leaderConnectionLossAvgPower,
                leaderConnectionLossStatSeconds,
                standbyVirtualLeader.Ftp,
                standbyVirtualLeader.Weight
            );

            MainRider.RouteDistance = standbyVirtualLeader.FastForward(disconnectDistance, disconnectSpeed, elapsedSeconds);

            Log.Info("Leader reconnect catch-up: teleported to {Target:F0}m (connection lost at {Distance:F0}m, event time {LossTime:F1}s, elapsed {Elapsed:F1}s, effort {Wkg:F2}wkg)",
                MainRider.RouteDistance, disconnectDistance, EventTime - elapsedSeconds, elapsedSeconds, standbyVirtualLeader.TargetWkg);
        }

        // Returns the main rider's average power over the full training, used as the
        // effort the catch-up stand-in replays at. Returns NaN when no sample is available yet,
        // which lets ComputeTargetWkg fall back to profile-FTP fraction.
        private double GetMainRiderAveragePower()
        {
            // Returns NaN when there is no Power buffer. ComputeTargetWkg treats NaN as having no
            // ride average.
            if (!MainRider.SamplesBuffers.TryGetValue(SydenorAttribute.Power, out var powerSamples))
            {
                return double.NaN;
            }

            return powerSamples.Average;
        }

        protected override void DoDisposeManaged()
        {
            // The snapshot is stored before base disposal, while MainRider and the timers are
            // still readable.
            TryStoreLeaderSessionSnapshot();
            base.DoDisposeManaged();
        }

        private void TryStoreLeaderSessionSnapshot()
        {
            var sample = BuildLeaderSnapshot();
            if (sample != null)
            {
                GroupRideLeaderRejoinSampleLoader.StoreSessionSnapshot(GroupRide?.Id, sample);
            }
        }

        // Persist at most every 10 s of training time to avoid backup I/O in the hot update loop.
        private void TryPersistLeaderSnapshot()
        {
            // Before the first persist, lastLeaderSnapshotPersistTime is MinValue, so the first
            // successful build persists right away.
            if (Time - lastLeaderSnapshotPersistTime < LeaderSnapshotPersistIntervalSeconds)
            {
                return;
            }

            var sample = BuildLeaderSnapshot();
            if (sample == null)
            {
                return;
            }

            // The timer advances only after a sample was built, so a null sample is tried again on
            // the next tick.
            lastLeaderSnapshotPersistTime = Time;
            GroupRideLeaderRejoinSampleLoader.PersistSnapshot(GroupRide?.Id, sample);
        }

        private GroupRideLeaderRejoinSample BuildLeaderSnapshot()
        {
            if (MainRider?.FirebaseUid == null)
            {
                return null;
            }

            // Non-leaders save what they observed of the leader instead of their own position.
            if (!MainRider.FirebaseUid.Equals(GetLeaderId()))
            {
                return BuildObservedLeaderSnapshot();
            }

            // No snapshot before the event has started, before training time runs, or at distance
            // 0. A zero record would later look like a valid disconnect point.
            if (EventTime <= 0 || Time <= 0 || MainRider.RouteDistance <= 0)
            {
                return null;
            }

            return new GroupRideLeaderRejoinSample
            {
                EventTimeSeconds = EventTime,
                RouteDistance = MainRider.RouteDistance,
                Speed = MainRider.Speed,
                AveragePower = GetMainRiderAveragePower(),
                ActivitySeconds = Time
            };
        }

        // Backup for when the local rider is not the event leader but still observing them online with
        // fresh presence: keep it parked in the standby avatar slot so a later crash (from either side)
        // can replay the observed leader position.
        private GroupRideLeaderRejoinSample BuildObservedLeaderSnapshot()
        {
            GroupRideLeaderPresenceMonitor monitor = leaderPresenceMonitor;
            if (monitor == null || !monitor.LeaderObserved || EventTime <= 0)
            {
                return null;
            }

            return new GroupRideLeaderRejoinSample
            {
                EventTimeSeconds = EventTime - (Time - monitor.LastKnownTimeSeconds),
                RouteDistance = monitor.LastKnownRouteDistance,
                Speed = monitor.LastKnownSpeed,
                AveragePower = monitor.ObservedAveragePower,
                ActivitySeconds = monitor.ObservedPowerSeconds,
                Weight = monitor.LastKnownWeight,
                Name = monitor.LastKnownName
            };
        }

        private void RestoreLeaderObservation()
        {
            var sample = GroupRideLeaderRejoinSampleLoader.LoadSnapshot(GroupRide?.Id);
            if (sample == null)
            {
                return;
            }

            // Age is measured in event time, then turned into the matching training-time timestamp
            // for the monitor.
            double sampleAge = EventTime - sample.EventTimeSeconds;
            leaderPresenceMonitor.Restore(sample, Time - sampleAge);

            Log.Info("Leader observation restored from the previous session [SampleEventTime: {SampleEventTime:F1}, Distance: {Distance:F0}, AvgPower: {AvgPower:F0}, PowerSeconds: {PowerSeconds:F0}]",
                sample.EventTimeSeconds, sample.RouteDistance, sample.AveragePower, sample.ActivitySeconds);
        }

        private void BindMagnetToNetLeader()
        {
            magnetCalculator = new MagnetRealityCalculator(MainRider.FirebaseUid, GetLeaderId(), this, magnetOffset, magnetSpline);
        }

        private void BindMagnetToVirtualLeader(IRouteRider virtualLeader)
        {
            magnetCalculator = new MagnetRealityCalculator(MainRider.FirebaseUid, virtualLeader, this, magnetOffset, magnetSpline);
        }

        // Restores the magnet to the event leader once they are heard from again.
        private void RemoveVirtualLeader()
        {
            if (!virtualLeaderActive || standbyVirtualLeader == null)
            {
                return;
            }

            // Order matters: the rider is removed first, then the magnet is rebound to the net
            // leader, then the flag is cleared.
            RemoveVirtualLeaderRider(standbyVirtualLeader.Id);

            if (magnetCalculator != null)
            {
                // The magnet is rebound by leader id, so it resolves the networked leader rather
                // than holding a rider reference.
                BindMagnetToNetLeader();
            }

            virtualLeaderActive = false;
            VirtualLeaderRemoved?.Invoke(virtualLeaderStoodInForObservedLeader);
        }

        #endregion

        #endregion

        #region Virtual methods

        public override void Update()
        {
            base.Update();

            UpdateLeaderPresence();
            // Must run before snapshot persist so a just-restored follower backup is not overwritten at
            // rejoin time and the leader standby can replay straight away on join.
            TryExecuteLeaderRejoinCatchUp();
            TryPersistLeaderSnapshot();

            // Update rider reality. For Mexican wave and follower modes no calculations needed since
            // they don't dynamically change.
            if (UpdateMagnet)
            {
                // The timestamp is set before computing, so the 0.5 s gap counts from the start of
                // this sample.
                lastRideRealityUpdateTimestamp = Time;

                // If time gap between riders is too wide then just teleport to leader whenever
                // his route distance is more than one meter ahead of MainRider (should catch up actually).
                if (UseTeleport && Leader != null)
                {
                    // Placed 1 m behind the leader so the rider stays behind, not level with them.
                    MainRider.RouteDistance = Leader.RouteDistance - 1;
                }

                MainRider.RideReality = magnetCalculator.ComputeRideReality();
            }
        }

        public override bool Start()
        {
            bool started = base.Start();

            // Only magnet-mode followers get a magnet. The leader's own client keeps plain riding.
            if (started && GetMode() == GroupRideMode.Magnet
                && MainRider.FirebaseUid != GetLeaderId())
            {
                // Default magnet offset before event start.
                magnetOffset = EventTime - Time;

                // Default (timeGap, factor) spline for magnet predictions.
                magnetSpline = MagnetRealityCalculator.GetDefaultFrcSpline();

                // Launch with the virtual leader if the leader is already missing.
                if (VirtualLeader != null)
                {
                    BindMagnetToVirtualLeader(VirtualLeader);
                }
                else
                {
                    // Launch with the net leader.
                    BindMagnetToNetLeader();
                }
                
                // Use teleport if it is allowed and we have some other riders in the training.
                useTeleport = GetMagnetModeTeleportGap() > (magnetCalculator?.MaxMagnetTimeGap ?? 0) &&
                              magnetCalculator?.MaxMagnetTimeGap > 0;
                
                // Launch the teleport at least if joining a running event with a leader, who's well ahead
                // (more than 100m).
                if (useTeleport && Leader?.RouteDistance > 100)
                {
                    MainRider.RouteDistance = Leader.RouteDistance;
                }

                // Watch the leader's presence so the stand-in engages when they drop.
                leaderPresenceMonitor = new GroupRideLeaderPresenceMonitor(2d, 20d);

                // Offline at join (idled past the connect wait) restores from the ride's observation record.
                RestoreLeaderObservation();
            }

            return started;
        }

        public override Analytics.MainTrainingActivityAnalyticsData GetAnalyticsData()
        {
            Analytics.MainTrainingActivityAnalyticsData analyticsData = base.GetAnalyticsData();
            analyticsData.EventId = GroupRide?.Id;

            return analyticsData;
        }

        public override MpRideMode GetRideMode()
        {
            return MpRideMode.GroupRide;
        }

        #endregion
    }
}
