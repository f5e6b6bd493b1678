/*
 * Keeps the remote riders, retrieved by id, and adds or updates them from RiderInfo while raising
 * added, updated and removed events. It also maps peer ids to uids.
 */
#nullable enable
using System;
using MPCommon.Messages;
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Multiplayer.DataAdapter
{
    public interface IRiderInfoDataAdapter : IPeerToFirebaseMapper, IDataAdapter, IDisposable
    {
        event Action<NetRider> RiderUpdated;
        event Action<int, NetRider> RiderAdded;
        event Action<NetRider> RiderRemoved;
        int RidersCount { get; }
        void AddOrUpdateRiderInfo(RiderInfo info);
        
        bool RemoveInactiveUsers();

        NetRider GetRider(int id);

        bool HasData { get; }

        void OnRiderDisconnected(NetRider netRider);
        
        void ForceRemoveAll();
    }
}
