/*
 * Tracks event finish results across riders. It learns of added riders and of the main rider,
 * takes per-rider split results, and raises events when the result list changes or the event
 * finishes.
 */
#nullable enable
using System;
using System.Collections.Generic;
using MPCommon.Messages;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Multiplayer.DataAdapter
{
    public interface IEventFinishDataAdapter : IDataAdapter, IDisposable
    {
        event Action<List<UserEventFinishResult>> EventFinishResultDataChanged;
        event Action<SplitResult> EventFinished;

        void OnRiderAdded(int peerId, NetRider rider);

        void UpdateEventFinish(NetRider rider, SplitResult eventFinishResult);

        void FinishUpdateEventFinish();

        /// <summary>
        /// Takes a double?, the same type IMainRiderDataAdapter.GetMainRiderDistance returns, so a
        /// null distance can be passed straight through.
        /// </summary>
        void RequestEventFinishResults(double? mainRiderDistance);

        short GetRequestEventFinishResults();

        void SetEventFinishResult(int clientPeerId, TimeSpan time);

        LocalEventFinishResult GetEventFinishResultToSend();
        void OnMainRiderInit(IMultiplayerRider mainRider);

        void UpdateMainRiderEventFinish(short msgIndex, SplitResult sr, RiderInfo mainRiderInfo);
    }
}
