/*
 * Tracks the riders a spectator watches under generated integer ids, along with the one currently
 * followed. Network riders come and go through AddNetRider and RemoveNetRider, and
 * InitVirtualLeader can add an optional virtual leader from event settings; each add or remove
 * raises RiderAdded or RiderRemoved. The followed rider can change in four ways: it becomes the
 * first rider added, the periodic leader check in OrchestratedUpdate switches it, a finish or
 * removal moves it to the nearest remaining rider, or FollowRider sets it directly. Dispose
 * unhooks finish-line handlers and clears riders and events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeldaRia.GeoMaths;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.AR.Avatar;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils.DateTimeHelper;

namespace Sydenor.Backend.Training.OrchestratedTraining.Controllers
{
    public class SpectatorOrchestratedController :
        IOrchestratedController
      , IOrchestratedUpdatable
      , IDisposable
    {
        public event Action<IRouteRider> RiderAdded;
        public event Action<IRouteRider> RiderRemoved;
        public event Action<IRouteRider> FollowedRiderChanged;
        public event Action SessionEnded;

        /// <summary>
        /// Null while followedRiderId is -1 or refers to a rider no longer in the dictionary.
        /// </summary>
        public IRouteRider FollowedRider => riders.TryGetValue(followedRiderId, out var route) ? route : null;
        public IReadOnlyDictionary<int, IRouteRider> Riders => riders;
        
        public bool ShouldFollowLeader { get; private set; }

        public bool IsEvent => settings.IsCompetitiveMode();

        /// <summary>
        /// NaN outside competitive mode; otherwise the server time elapsed since the event's start
        /// time.
        /// </summary>
        public double EventTime
        {
            get
            {
                if (!IsEvent)
                    return double.NaN;

                var eventStartUtc = settings.EventData.StartTimeUtc;
                return serverDateTimeProvider.GetServerTimeSince(eventStartUtc);
            }
        }

        /// <summary>
        /// Minimum seconds between leader checks that found nothing to change.
        /// </summary>
        private const int CheckFollowingFirstRiderInterval = 5;
        /// <summary>
        /// Minimum seconds after an automatic switch, or after SetShouldFollowLeader resets the
        /// timestamp, before another switch is considered.
        /// </summary>
        private const int AutoFollowChangeFirstRiderInterval = 30;

        private readonly Dictionary<int, IRouteRider> riders = new();
        private readonly TrainingScreenSettings settings;
        private readonly Trajectory trajectory;
        private readonly IAvatarInfoManager avatarInfoManager;
        private readonly IAssetInstanceManager assetInstanceManager;
        private readonly IUserSettingsManager userSettingsManager;
        private readonly IServerDateTimeProvider serverDateTimeProvider;
        /// <summary>
        /// -1 means no rider is followed; FollowRider stores it whenever the requested id is
        /// unknown.
        /// </summary>
        private int followedRiderId = -1;
        private TimeSpan lastFollowingFirstRiderCheckTimestamp = TimeSpan.Zero;
        private TimeSpan lastAutoFollowActionTimestamp = TimeSpan.Zero;

        public SpectatorOrchestratedController(TrainingScreenSettings settings, Trajectory trajectory
          , IAvatarInfoManager avatarInfoManager, IAssetInstanceManager assetInstanceManager
          , IUserSettingsManager userSettingsManager, IServerDateTimeProvider serverDateTimeProvider)
        {
            this.settings = settings;
            this.trajectory = trajectory;
            this.avatarInfoManager = avatarInfoManager;
            this.assetInstanceManager = assetInstanceManager;
            this.userSettingsManager = userSettingsManager;
            this.serverDateTimeProvider = serverDateTimeProvider;
            
            // The starting preference comes from the remote user settings and is saved back by
            // SetShouldFollowLeader.
            ShouldFollowLeader = userSettingsManager.GetRemoteSettings().FollowLeader;
        }

        /// <summary>
        /// Adds the leader only in competitive mode with an EventGroupRideDetail whose leader
        /// setting has a non-empty time series. The avatar is the uid's own setup if one is found,
        /// otherwise a gender preset, and a forced preset overrides both. The leader is then added
        /// and followed immediately.
        /// </summary>
        public void InitVirtualLeader()
        {
            if(!settings.IsCompetitiveMode())
                return;

            if (settings.EventData is not EventGroupRideDetail eventDetail)
                return;
            
            // Virtual leader is optional and it seems not all races have set, so we check late

            if (eventDetail.VirtualLeaderSetting == null)
                return;

            // add virtual leader
            if (eventDetail.VirtualLeaderSetting.TimeSeries.IsNullOrEmpty())
                return;

            var virtualRiderSettings = eventDetail.VirtualLeaderSetting;
            UserAvatarSetup userAvatarSetup = null;
            if(!string.IsNullOrEmpty(virtualRiderSettings.FirebaseUId))
                userAvatarSetup = avatarInfoManager.GetAnyUserAvatarSetup(virtualRiderSettings.FirebaseUId);

            if (userAvatarSetup == null)
            {
                // Fallback when no uid is set or no avatar setup is found for it.
                var avatarPreset = assetInstanceManager.GetPresetData(VirtualRider.GetAvatarPreset(virtualRiderSettings.Gender));
                userAvatarSetup = new UserAvatarSetupBuilder()
                    .WithPreset(avatarPreset)
                    .Build();
            }

            // In case an event forcefully enforce a preset for the gender we retrieve it from
            // the event detail and apply it to the virtual rider
            var forcePresetId = virtualRiderSettings.Gender != UserGender.Male
                ? settings.EventData?.ForcePresetFemaleId ?? settings.GroupRide?.ForcePresetFemaleId 
                : settings.EventData?.ForcePresetMaleId ?? settings.GroupRide?.ForcePresetMaleId;
            // Any gender other than Male takes the female preset id, and the event data's id wins
            // over the group ride's.
            if (forcePresetId.HasValue)
                userAvatarSetup = assetInstanceManager.ApplyForcedPreset(userAvatarSetup, forcePresetId.Value);

            // The avatar and route are written onto the event's own leader settings object before
            // the rider is built from it.
            virtualRiderSettings.AvatarSetup = userAvatarSetup;
            virtualRiderSettings.Route = trajectory;
            var virtualRider = new VirtualRider(virtualRiderSettings);
            var virtualRiderId = GenerateRiderId();
            virtualRider.Id = virtualRiderId;
            AddRider(virtualRider);
            FollowRider(virtualRiderId);
        }

        private void AddRider(IRouteRider rider)
        {
            // Dictionary.Add throws on a duplicate id, which is why ids come from GenerateRiderId.
            riders.Add(rider.Id, rider);
            ExceptionUtils.SafeInvoke(RiderAdded, handler => handler(rider));
        }

        private void RemoveRider(IRouteRider rider)
        {
            // Removing an unknown rider does nothing and raises no event.
            if (!riders.ContainsKey(rider.Id))
                return;

            riders.Remove(rider.Id);
            ExceptionUtils.SafeInvoke(RiderRemoved, handler => handler(rider));
        }

        public void AddNetRider(NetRider rider)
        {
            // A second connection with the same uid is dropped before any handler is subscribed or
            // id assigned.
            if (riders.Values.Any(r => r.FirebaseUid == rider.FirebaseUid))
                return; // rider already registered
            
            // Unsubscribed again in RemoveNetRider and Dispose.
            rider.FinishLineCrossed += TryFollowNearestFromRider;

            // generate rider id
            rider.Id = GenerateRiderId();
            if (settings.IsMultiLap())
                rider.SetMultiLap(settings.EventData.Laps, settings.Route.RouteOverview.LapDistanceMeters);

            AddRider(rider);

            // start following the first rider
            if (riders.Count == 1)
                FollowRider(rider.Id);
        }

        public void RemoveNetRider(NetRider rider)
        {
            // The rider is unsubscribed and removed before TryFollowNearestFromRider runs, so it
            // cannot be chosen again; the camera moves only if it was the followed rider.
            rider.FinishLineCrossed -= TryFollowNearestFromRider;
            RemoveRider(rider);
            TryFollowNearestFromRider(rider);
        }

        public void SetShouldFollowLeader(bool shouldFollow)
        {
            ShouldFollowLeader = shouldFollow;
            userSettingsManager.SaveRemoteSettings(settings => settings.FollowLeader = shouldFollow);

            // Clears the post-switch cooldown so that SecondsSince is measured from the clock's
            // zero.
            lastAutoFollowActionTimestamp = TimeSpan.Zero;
        }
        
        /// <summary>
        /// Network riders are updated with 0 as event time; other riders, such as the virtual
        /// leader, are updated with EventTime only during events and otherwise not at all.
        /// </summary>
        public void OrchestratedUpdate()
        {
            TryCheckFirstRiderFollowing();

            var elapsedTime = global::PeldaRia.Utils.Clocks.Clock.Now.TotalSeconds;
            foreach (var rider in riders.Values)
            {
                if(rider is NetRider)
                {
                    rider.Update(0, elapsedTime);
                    continue;
                }
                
                if (IsEvent)
                    rider.Update(EventTime, elapsedTime);
            }
        }

        /// <summary>
        /// Skips when auto-follow is off, within 30 s of the last switch, or within 5 s of the last
        /// no-change check. The leader is the unfinished rider with the largest RouteDistance.
        /// Example: a switch at 100 blocks until 130; an unchanged leader at 130 then blocks until
        /// 135.
        /// </summary>
        private void TryCheckFirstRiderFollowing()
        {
            if (!ShouldFollowLeader)
                return;
            
            if (Clock.SecondsSince(lastAutoFollowActionTimestamp) < AutoFollowChangeFirstRiderInterval)
                return;

            if (Clock.SecondsSince(lastFollowingFirstRiderCheckTimestamp) < CheckFollowingFirstRiderInterval)
                return;

            var firstRider = riders.Values
                .Where(u => !u.IsAtFinish)
                .OrderByDescending(u => u.RouteDistance).FirstOrDefault();

            // The check timestamp is updated only on this no-change path; after a switch, the 30 s
            // cooldown does the throttling instead.
            if (firstRider == null || followedRiderId == firstRider.Id)
            {
                lastFollowingFirstRiderCheckTimestamp = global::PeldaRia.Utils.Clocks.Clock.Now;
                return;
            }

            FollowRider(firstRider.Id);
            lastAutoFollowActionTimestamp = global::PeldaRia.Utils.Clocks.Clock.Now;
        }

        private void TryFollowNearestFromRider(IRouteRider rider)
        {
            // Acts only when the given rider is the followed one; if no candidate remains,
            // GetNearestRiderId returns -1 and following is cleared.
            if (followedRiderId == rider.Id)
                FollowRider(GetNearestRiderId(rider));
        }
        
        public void FollowRider(string firebaseUid)
        {
            var newRider = riders.Values.FirstOrDefault(r => r.FirebaseUid == firebaseUid);
            // An unknown uid maps to -1, which clears following.
            FollowRider(newRider?.Id ?? -1);
        }

        /// <summary>
        /// FollowedRiderChanged fires on every call, even for the same id, and receives null when
        /// the id is unknown.
        /// </summary>
        public void FollowRider(int riderId)
        {
            if (riders.TryGetValue(riderId, out var rider))
                followedRiderId = riderId;
            else
                followedRiderId = -1;
            
            ExceptionUtils.SafeInvoke(FollowedRiderChanged, handler => handler(rider));
        }

        public void FinishSpectatorSession()
        {
            ExceptionUtils.SafeInvoke(SessionEnded, handler => handler());
        }
        
        /// <summary>
        /// Picks the closest unfinished rider by absolute RouteDistance difference, excluding the
        /// given rider. Example: a removed rider at 1200 with others at 1000 and 1500 gives the one
        /// at 1000 (200 versus 300).
        /// </summary>
        private int GetNearestRiderId(IRouteRider disconnectedRider)
        {
            return riders.Values
                .Where(rider => rider.Id != disconnectedRider.Id && !rider.IsAtFinish)
                .OrderBy(rider => Math.Abs(rider.RouteDistance - disconnectedRider.RouteDistance))
                .FirstOrDefault()?.Id ?? -1;
        }

        private int GenerateRiderId()
        {
            // Passes the current keys to IdGenerator; AddRider's Dictionary.Add would throw if the
            // result already existed.
            return IdGenerator.GenerateId(riders.Keys);
        }

        public void Dispose()
        {
            // Handlers are detached before riders.Clear, which would otherwise drop the only
            // references to the subscribed riders.
            foreach (var netRider in riders.Values.OfType<NetRider>())
                netRider.FinishLineCrossed -= TryFollowNearestFromRider;
            
            riders.Clear();
            followedRiderId = -1;

            RiderAdded = null;
            RiderRemoved = null;
            FollowedRiderChanged = null;
            SessionEnded = null;
        }
    }
}
