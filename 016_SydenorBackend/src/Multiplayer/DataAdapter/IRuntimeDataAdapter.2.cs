/*
 * Applies runtime data to riders and raises connect and disconnect events; OnRiderAdded has the
 * same signature as IRiderInfoDataAdapter.RiderAdded.
 */
#nullable enable
using System;
using MPCommon.Messages;
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Multiplayer.DataAdapter
{
    public interface IRuntimeDataAdapter : IDataAdapter, IDisposable
    {
        event Action<NetRider> RiderConnected;
        event Action<NetRider> RiderDisconnected;

        void OnRiderAdded(int peerId, NetRider rider);

        bool UpdateRidersRuntimeData(NetRider rider, RiderRuntimeData infoRequestMsg);

        bool HasData { get; }
    }
}
