/*
 * No-op event-finish adapter: it never raises its events, stores no results, reports no pending
 * request and never offers a result to send.
 */
using System;
using System.Collections.Generic;
using MPCommon.Messages;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Riders;

namespace Sydenor.Backend.Multiplayer.DataAdapter.Dummy
{
    public class DummyEventFinishDataAdapter : IEventFinishDataAdapter
    {
        public event Action<List<UserEventFinishResult>> EventFinishResultDataChanged;
        public event Action<SplitResult> EventFinished;

        public void OnRiderAdded(int peerId, NetRider rider)
        {
        }

        public void UpdateEventFinish(NetRider rider, SplitResult eventFinishResult)
        {
        }

        public void FinishUpdateEventFinish()
        {
        }

        public void RequestEventFinishResults(double? mainRiderDistance)
        {
        }

        /// <summary>
        /// -1 is the value the basic adapter returns when no request is pending.
        /// </summary>
        public short GetRequestEventFinishResults()
        {
            return -1;
        }

        public void SetEventFinishResult(int clientPeerId, TimeSpan time)
        {
        }

        public LocalEventFinishResult GetEventFinishResultToSend()
        {
            // Null is also what the basic adapter returns when nothing is ready to send.
            return null;
        }

        public void OnMainRiderInit(IMultiplayerRider mainRider)
        {
        }

        public void UpdateMainRiderEventFinish(short msgIndex, SplitResult sr, RiderInfo mainRiderInfo)
        {
        }

        public void Dispose()
        {
        }
    }
}
