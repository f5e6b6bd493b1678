/*
 * The client-side entry point for multiplayer data. Its rider, kudos and finish events carry the
 * same payload types as the events of the rider-info, runtime, kudos and event-finish adapters,
 * and it also raises RuntimeDataUpdated and UserBanned. It maps peer ids to uids, reports counts
 * and finish state, and can hide remote riders.
 */
#nullable enable
using System;
using System.Collections.Generic;
using MPCommon;
using MPCommon.Messages;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Multiplayer
{
    public interface IMultiplayerClientDataManager : IOnlineRaceClientWorker, IRouteClientWorker, IPeerToFirebaseMapper, IDisposable
    {
        event Action<NetRider> RiderUpdated;
        event Action<int, NetRider> RiderAdded;
        event Action<NetRider> RiderRemoved;
        event Action<NetRider> RiderConnected;
        event Action<NetRider> RiderDisconnected;
        event Action<KudosReceivedMessage> KudosReceived;
        event Action? RuntimeDataUpdated;

        event Action<List<UserEventFinishResult>> EventFinishDataChanged;
        
        event Action<string, string, bool> UserBanned;
        
        /// <summary>
        /// Remove inactive users
        /// </summary>
        /// <returns>True if any user was removed</returns>
        bool RemoveInactiveUsers();

        string MainRiderFirebaseUid { get; }

        MultiplayerClientType ClientType { get; }

        /// <summary>
        /// Unlike IEventFinishDataAdapter.SetEventFinishResult, the manager's SetEventFinishResult
        /// takes no peer id, and this is the interface's only peer-id setter.
        /// </summary>
        void SetClientPeerId(int peerId);
        
        void RequestFinishEventFinishResults();
        
        void SetEventFinishResult(TimeSpan time);

        int NetRidersCount { get; }
        
        TimeSpan FinishPacketTimeStamp { get; }
        
        bool IsFinishStatusConfirmed { get; }

        bool HasData { get; }

        void HideNetRiders(bool hide);
        
        public bool IsMainRiderInit { get; }

        public bool IsMainRiderBanned { get; }
    }
}
