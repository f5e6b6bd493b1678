using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Training.GroupRide
{
    /// <summary>
    /// Watches the group-ride leader rider, classifies it as online / connecting /
    /// offline, and accumulates the leader's observed average power. It can be
    /// re-seeded from a <see cref="GroupRideLeaderRejoinSample"/>.
    /// </summary>
    public class GroupRideLeaderPresenceMonitor
    {
        /// <summary>
        /// How long a previously seen leader may be absent before it is
        /// considered offline.
        /// </summary>
        public const double DefaultOfflineDebounceSeconds = 2.0;

        /// <summary>
        /// How long a "connecting" leader may stay unseen before the monitor gives up
        /// and reports offline.
        /// </summary>
        public const double DefaultNeverSeenGraceSeconds = 20.0;

        private readonly double offlineDebounceSeconds;
        private readonly double neverSeenGraceSeconds;

        /// <summary>
        /// firstUpdateSeconds is the anchor for the Connecting grace period and is set only on the
        /// very first Update.
        /// </summary>
        private bool firstUpdateReceived;
        private double firstUpdateSeconds;
        private double observedPowerSum;
        /// <summary>
        /// NaN means the leader is not currently being timed as absent.
        /// </summary>
        private double absentSinceSeconds = double.NaN;

        public GroupRideLeaderPresenceMonitor(
            double offlineDebounceSeconds = DefaultOfflineDebounceSeconds,
            double neverSeenGraceSeconds = DefaultNeverSeenGraceSeconds)
        {
            this.offlineDebounceSeconds = offlineDebounceSeconds;
            this.neverSeenGraceSeconds = neverSeenGraceSeconds;
        }
        
        /// <summary>Current leader presence.</summary>
        public GroupRideLeaderPresence State { get; private set; }
        
        /// <summary>True once the leader was observed or restored from a sample.</summary>
        public bool LeaderObserved { get; private set; }
        
        /// <summary>Last known leader progress on the route (meters).</summary>
        public double LastKnownRouteDistance { get; private set; }
        
        /// <summary>Last known leader speed.</summary>
        public double LastKnownSpeed { get; private set; }
        
        /// <summary>Local time (seconds) at which the last snapshot was seen.</summary>
        public double LastKnownTimeSeconds { get; private set; }
        
        /// <summary>Leader weight (kg).</summary>
        public double LastKnownWeight { get; private set; }
        
        /// <summary>Leader display name.</summary>
        public string LastKnownName { get; private set; }
        
        /// <summary>
        /// Time-weighted average power of the leader. NaN until something was observed.
        /// </summary>
        public double ObservedAveragePower => ObservedPowerSeconds > 0
            ? observedPowerSum / ObservedPowerSeconds
            : double.NaN;
        
        /// <summary>Seconds of leader power accounted for by this monitor instance.</summary>
        public double ObservedPowerSeconds { get; private set; }

        /// <summary>
        /// Records one observation.
        /// </summary>
        /// <param name="leader">Leader rider snapshot, or null when the leader is not in the rider list.</param>
        /// <param name="nowSeconds">Local time; must be monotonic across calls.</param>
        /// <param name="accumulatePower">Whether the leader's current power is added to the average.</param>
        public void Update(NetRider leader, double nowSeconds, bool accumulatePower)
        {
            // The grace period counts from the first Update, not from construction.
            if (!firstUpdateReceived)
            {
                firstUpdateReceived = true;
                firstUpdateSeconds = nowSeconds;
            }

            // A leader in the list without runtime data counts as absent.
            if (leader != null && leader.ReceivedRuntimeData)
            {
                Observe(leader, nowSeconds, accumulatePower);
                // Any fresh sighting resets the absence timer and makes the leader Online again,
                // even after Offline.
                absentSinceSeconds = double.NaN;
                State = GroupRideLeaderPresence.Online;
                return;
            }

            // From Offline nothing changes here. Only a new sighting leaves that state.
            switch (State)
            {
                case GroupRideLeaderPresence.Online:
                    // The first absent call only starts the timer. With the 2 s default, absence
                    // seen at 10.0 s turns Offline at the first call at or after 12.0 s.
                    if (double.IsNaN(absentSinceSeconds))
                    {
                        absentSinceSeconds = nowSeconds;
                    }
                    else if (nowSeconds - absentSinceSeconds >= offlineDebounceSeconds)
                    {
                        State = GroupRideLeaderPresence.Offline;
                    }
                    break;

                case GroupRideLeaderPresence.Connecting:
                    // A leader never seen within 20 s (default) of the first Update is reported
                    // Offline.
                    if (nowSeconds - firstUpdateSeconds >= neverSeenGraceSeconds)
                    {
                        State = GroupRideLeaderPresence.Offline;
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Seeds the monitor from a recalled leader sample (position, speed, weight,
        /// name and average power over the sample's activity time), unless the
        /// leader was already observed.
        /// </summary>
        public void Restore(GroupRideLeaderRejoinSample sample, double sampleTimeSeconds)
        {
            // Live observations win. Once the leader was seen or restored, later samples are
            // ignored.
            if (sample == null || LeaderObserved)
            {
                return;
            }

            LastKnownRouteDistance = sample.RouteDistance;
            LastKnownSpeed = sample.Speed;
            LastKnownTimeSeconds = sampleTimeSeconds;
            LastKnownWeight = sample.Weight;
            LastKnownName = sample.Name;
            // The sample power is used only if it is a finite, non-negative average over positive
            // time. Otherwise the average stays NaN until live data arrives.
            if (!double.IsNaN(sample.AveragePower) && !double.IsInfinity(sample.AveragePower) 
                                                   && sample.AveragePower >= 0 
                                                   && sample.ActivitySeconds > 0)
            {
                // The average is stored as energy so live spans can extend it, e.g. 200 W over 600
                // s gives a sum of 120000 and 600 s.
                observedPowerSum = sample.AveragePower * sample.ActivitySeconds;
                ObservedPowerSeconds = sample.ActivitySeconds;
            }

            LeaderObserved = true;
        }
        
        private void Observe(NetRider leader, double nowSeconds, bool accumulatePower)
        {
            if (accumulatePower)
            {
                // The span is measured from the previous sighting or restored sample time. It is
                // checked before LastKnownTimeSeconds is overwritten below.
                var deltaSeconds = nowSeconds - LastKnownTimeSeconds;
                // Only trust observation spans between consecutive frames.
                if (deltaSeconds > 0 && deltaSeconds < 1.0)
                {
                    var power = leader.GetCurrentValue(SydenorAttribute.Power);
                    if (!double.IsNaN(power) && power >= 0)
                    {
                        observedPowerSum += power * deltaSeconds;
                        ObservedPowerSeconds += deltaSeconds;
                    }
                }
            }

            LastKnownRouteDistance = leader.RouteDistance;
            LastKnownSpeed = leader.GetCurrentValue(SydenorAttribute.Speed);
            LastKnownTimeSeconds = nowSeconds;
            LastKnownWeight = leader.Weight;
            // Username is preferred, with the short name as fallback when it is blank.
            LastKnownName = string.IsNullOrWhiteSpace(leader.Username) ? leader.NameShort : leader.Username;
            LeaderObserved = true;
        }
    }
}
