/*
 * Marker base for the disposable data adapters, plus the contract for applying runtime data to
 * remote riders.
 */
namespace Sydenor.Backend.Multiplayer.DataAdapter
{
    using System;
    using MPCommon.Messages;
    using Training.Riders;


    public interface IDataAdapter : IDisposable
    {
    }

    public interface IRuntimeDataAdapter : IDataAdapter
    {
        bool HasData { get; }

        event Action<NetRider> RiderConnected;
        event Action<NetRider> RiderDisconnected;

        void OnRiderAdded(int peerId, NetRider rider);
        /// <summary>
        /// False means the data could not yet be matched to a rider.
        /// </summary>
        bool UpdateRidersRuntimeData(NetRider rider, RiderRuntimeData data);
    }
}
