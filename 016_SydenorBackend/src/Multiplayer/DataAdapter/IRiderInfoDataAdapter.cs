/*
 * Contract for the store of remote riders keyed by peer id, which also maps peers to firebase uids
 * through IPeerToFirebaseMapper. Its events let other adapters react when riders are added,
 * updated or removed.
 */
namespace Sydenor.Backend.Multiplayer.DataAdapter
{
    using System;
    using MPCommon.Messages;
    using Training.Riders;
    
    
    public interface IRiderInfoDataAdapter : IPeerToFirebaseMapper, IDataAdapter, IDisposable
    {
        event Action<NetRider> RiderUpdated;
        event Action<int, NetRider> RiderAdded;
        event Action<NetRider> RiderRemoved;
        
        bool HasData { get; }
        /// <summary>
        /// Returns whether any rider was removed.
        /// </summary>
        bool RemoveInactiveUsers();
        NetRider GetRider(int id);
        void OnRiderDisconnected(NetRider netRider);
        void ForceRemoveAll();
        int RidersCount { get; }
        /// <summary>
        /// Adds, updates or re-keys a rider depending on whether its peer id or uid is already
        /// known.
        /// </summary>
        void AddOrUpdateRiderInfo(RiderInfo info);
    }
}
