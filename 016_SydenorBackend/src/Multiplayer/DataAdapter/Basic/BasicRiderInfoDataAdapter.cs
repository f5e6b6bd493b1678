/*
 * Keeps the set of remote riders known to the multiplayer session and raises added, updated and
 * removed events as rider info arrives or riders leave. Two dictionaries must stay consistent:
 * riders keyed by peer id, and firebase uid mapped to the current peer id. AddOrUpdateRiderInfo
 * uses them to tell apart a fresh rider, an update, a reconnection under a new peer id, and a peer
 * id that was reused by a different uid. In the reused case the old rider is parked under a
 * negative temporary id. Inactive riders, disconnected riders and forced clears all go through
 * RemoveRider, which keeps both maps in step.
 */
namespace Sydenor.Backend.Multiplayer.DataAdapter.Basic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MPCommon;
    using MPCommon.Messages;
    using Network;
    using NLog;
    using global::PeldaRia.Logging;
    using Training.Physics;
    using Training.Riders;
    using Training.Riders.Settings;
    using User;
    using Sydenor.Backend.Avatar;


    public class BasicRiderInfoDataAdapter : IRiderInfoDataAdapter
    {
        /// <summary>
        /// Seconds without a network update after which RemoveInactiveUsers drops a rider.
        /// </summary>
        private const double InactiveRiderThreshold = 60.0;
        private readonly NetworkRuntimeDataUpdatePeriod runtimeDataUpdatePeriod;
        private readonly NetworkControllerSetting networkControllerSetting;
        /// <summary>
        /// Primary store, keyed by peer id, which can be a negative temporary id.
        /// </summary>
        private readonly Dictionary<int, NetRider> netRiders = new Dictionary<int, NetRider>();
        /// <summary>
        /// Maps a firebase uid to the peer id it was last seen under; this is how reconnections are
        /// detected.
        /// </summary>
        private readonly Dictionary<string, int> firebasePeers = new Dictionary<string, int>();
        /// <summary>
        /// When false, riders at the finish are kept even after a disconnect or a long silence.
        /// </summary>
        private readonly bool removeFinishedDisconnectedRiders;
        /// <summary>
        /// Next temporary id to hand out; it counts down from -1, so the first conflict gets -1,
        /// the next -2, and so on.
        /// </summary>
        private int tempPeerId;

        public BasicRiderInfoDataAdapter(
            NetworkControllerSetting networkControllerSetting,
            NetworkRuntimeDataUpdatePeriod runtimeDataUpdatePeriod,
            bool removeFinishedDisconnectedRiders)
        {
            this.networkControllerSetting = networkControllerSetting;
            this.removeFinishedDisconnectedRiders = removeFinishedDisconnectedRiders;
            this.runtimeDataUpdatePeriod = runtimeDataUpdatePeriod;
            tempPeerId = -1;
        }
        
        public event Action<NetRider> RiderUpdated;
        public event Action<int, NetRider> RiderAdded;
        public event Action<NetRider> RiderRemoved;
        
        /// <summary>
        /// Riders are first collected into a list because removing entries while enumerating the
        /// dictionary would throw. Returns true if anyone was removed.
        /// </summary>
        public bool RemoveInactiveUsers()
        {
            var removableList = new List<NetRider>();
            foreach (var netRider in netRiders.Values)
            {
                // A rider silent for 59.9 seconds stays, while one silent for 60.0 seconds or more
                // is a candidate.
                if (netRider.TimeSinceLastNetworkUpdate.TotalSeconds < InactiveRiderThreshold) continue;
                if (!removeFinishedDisconnectedRiders && netRider.IsAtFinish) continue;
                removableList.Add(netRider);
            }

            foreach (var netRider in removableList)
            {
                RemoveRider(netRider);
                Log.Info($"Removed inactive rider {netRider.NameShort} with firebaseUid: {netRider.FirebaseUid}");
            }

            return removableList.Count > 0;
        }

        public NetRider GetRider(int id)
        {
            return netRiders.GetValueOrDefault(id);
        }

        public bool HasData => netRiders.Count > 0;

        /// <summary>
        /// Finished riders are kept when the flag is off, so their results stay visible.
        /// </summary>
        public void OnRiderDisconnected(NetRider netRider)
        {
            if (!removeFinishedDisconnectedRiders && netRider.IsAtFinish)
            {
                return;
            }
            
            RemoveRider(netRider);
        }

        public void ForceRemoveAll()
        {
            // Snapshots the values with ToArray, because RemoveRider changes the dictionary.
            foreach (var netRider in netRiders.Values.ToArray())
            {
                RemoveRider(netRider);
            }
        }

        public int RidersCount => netRiders.Count;

        /// <summary>
        /// Peer id takes priority: a known peer id is an update (or a uid conflict), a known uid
        /// under another peer id is a reconnection, and anything else is a new rider.
        /// </summary>
        public void AddOrUpdateRiderInfo(RiderInfo info)
        {
            if (netRiders.TryGetValue(info.PeerId, out var netRider))
            {
                UpdateNetRider(netRider, info);
            }
            else if (firebasePeers.TryGetValue(info.FirebaseUid, out var oldPeerId))
            {
                UpdateNetRiderAfterReconnection(info, oldPeerId);
            }
            else
            {
                AddNewRider(info);
            }
        }

        /// <summary>
        /// If the uid still points at a live rider, that same NetRider object is moved to the new
        /// peer id, so subscribers keep their reference. A stale uid mapping with no rider behind
        /// it is dropped, and the info is treated as a new rider.
        /// </summary>
        private void UpdateNetRiderAfterReconnection(RiderInfo info, int oldPeerId)
        {
            if (netRiders.TryGetValue(oldPeerId, out var netRider))
            {
                netRider.UpdatePeerId(info.PeerId);
                firebasePeers[info.FirebaseUid] = info.PeerId;
                netRiders.Remove(oldPeerId);
                netRiders[info.PeerId] = netRider;
                UpdateNetRiderInfo(netRider, info);
            }
            else
            {
                if (firebasePeers.ContainsKey(info.FirebaseUid))
                {
                    firebasePeers.Remove(info.FirebaseUid);
                }

                AddNewRider(info);
            }
        }

        private void UpdateNetRider(NetRider netRider, RiderInfo info)
        {
            // Same uid on the same peer id is an ordinary update.
            if (netRider.FirebaseUid == info.FirebaseUid)
            {
                UpdateNetRiderInfo(netRider, info);
                return;
            }
            
            Log.Info("NetRider received different rider info " +
                     "[NetRider.PeerId {PeerId}, " +
                     "oldfirebaseUID: {OldFirebaseUid}, " +
                     "newFirebaseUid: {NewFirebaseUid}]",
                netRider.PeerId, netRider.FirebaseUid, info.FirebaseUid); 
            // The peer id now belongs to someone else, so the existing rider moves to a temporary
            // id. This frees the peer id, so the incoming rider can be added or reconnected under
            // it without a duplicate key.
            SetNetRiderAsTemp(netRider);
            Log.Debug("NetRider has temp peerId [RiderFirebaseUid: {FirebaseUid}, peerId: {PeerId}]", netRider.FirebaseUid, netRider.PeerId);

            // The lookup is for the incoming uid; the moved rider's own mapping was already
            // repointed to its temporary id.
            if (firebasePeers.TryGetValue(info.FirebaseUid, out var peerId))
            {
                UpdateNetRiderAfterReconnection(info, peerId);
            }
            else
            {
                AddNewRider(info);
            }
        }

        private void UpdateNetRiderInfo(NetRider netRider, RiderInfo info)
        {
            netRider.UpdateWithNetworkInfo(info, showRealName: false);
            RiderUpdated?.Invoke(netRider);
        }

        /// <summary>
        /// Order matters: the rider gets its new id and is inserted under it before the old key is
        /// removed, and its uid mapping follows it.
        /// </summary>
        private void SetNetRiderAsTemp(NetRider netRider)
        {
            var oldId = netRider.PeerId;
            netRider.UpdatePeerId(tempPeerId--);
            firebasePeers[netRider.FirebaseUid] = netRider.PeerId;
            netRiders[netRider.PeerId] = netRider;
            
            if (netRiders.ContainsKey(oldId))
            {
                netRiders.Remove(oldId);
            }
        }

        /// <summary>
        /// Builds a rider with fixed defaults (default road bike model and 75.0 weight) plus
        /// session route settings. Only a Male gender maps to 0; every other value maps to 1.
        /// </summary>
        private void AddNewRider(RiderInfo info)
        {
            var settings = new NetRiderSettings()
            {
                PeerId = info.PeerId,
                BikePhysicalModelProperties = BikePhysicalModelProperties.DefaultRoad,
                Weight = 75.0,
                FirebaseUid = info.FirebaseUid,
                Route = networkControllerSetting.Trajectory,
                RouteMaxSpeed = networkControllerSetting.RouteMaxSpeed,
                RuntimeDataUpdatePeriod = runtimeDataUpdatePeriod,
                AvatarSetup = info.AvatarInfo.ToAvatarSetup(),
                ForceMalePresetId = networkControllerSetting.ForceMalePresetId,
                ForceFemalePresetId = networkControllerSetting.ForceFemalePresetId,
                RiderGender = (UserGender)(info.Gender == RiderGender.Male ? 0 : 1),
                RealityLevel = info.ToRealityLevel(),
                TrainerType = info.TrainerType.ToNetRiderTrainerType(),
                RideMode = info.RideMode.ToNetRiderRideMode()
            };

            var netRider = new NetRider(settings);
            // Add throws on a duplicate peer id. The callers reach this only when the id is absent
            // or has just been freed by SetNetRiderAsTemp.
            netRiders.Add(info.PeerId, netRider);
            netRider.UpdateWithNetworkInfo(info, showRealName: false);
            firebasePeers[info.FirebaseUid] = info.PeerId;
            // Fires only after the rider is stored and populated, so handlers such as the runtime
            // adapter's OnRiderAdded can look it up.
            RiderAdded?.Invoke(info.PeerId, netRider);
        }
        
        private void OnRiderRemoved(NetRider rider)
        {
            RiderRemoved?.Invoke(rider);
        }

        /// <summary>
        /// The uid mapping is always cleared. RiderRemoved is raised only if the rider was actually
        /// stored under its current peer id, so removing the same rider twice does not raise it
        /// twice.
        /// </summary>
        private void RemoveRider(NetRider netRider)
        {
            if (firebasePeers.ContainsKey(netRider.FirebaseUid))
            {
                firebasePeers.Remove(netRider.FirebaseUid);
            }

            if (netRiders.ContainsKey(netRider.PeerId))
            {
                netRiders.Remove(netRider.PeerId);
                OnRiderRemoved(netRider);
            }
        }

        /// <summary>
        /// Returns null for an unknown peer, while the Try variant below reports an empty string.
        /// </summary>
        public string GetFirebaseUidByPeerId(int peerId)
        {
            return GetRider(peerId)?.FirebaseUid;
        }

        public bool TryGetFirebaseUidByPeerId(int peerId, out string firebaseUid)
        {
            if (netRiders.TryGetValue(peerId, out var rider))
            {
                firebaseUid = rider.FirebaseUid;
                return true;
            }

            firebaseUid = string.Empty;
            return false;
        }

        /// <summary>
        /// Clears both maps without raising RiderRemoved.
        /// </summary>
        public void Dispose()
        {
            netRiders.Clear();
            firebasePeers.Clear();
        }

        private static readonly ILogger Log = SydenorLogger.GetLogger();
    }
}
