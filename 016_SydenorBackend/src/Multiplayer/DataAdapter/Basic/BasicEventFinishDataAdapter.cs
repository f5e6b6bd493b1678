/*
 * Collects and ranks the finish times of a multiplayer event, and arranges the requests for them
 * and the sending of local results. Results from the network come in through UpdateEventFinish,
 * keyed by peer id. A result whose NetRider is not known yet is held back until OnRiderAdded
 * supplies the rider. FinishUpdateEventFinish then sorts all results by time, numbers them and
 * raises EventFinishResultDataChanged. Outgoing traffic is paced by two gates, each set to 2
 * seconds: a request flag that GetRequestEventFinishResults consumes once, and a queue of local
 * results that GetEventFinishResultToSend hands out one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MPCommon.Messages;
using NLog;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Logging;

namespace Sydenor.Backend.Multiplayer.DataAdapter.Basic
{
    public class BasicEventFinishDataAdapter : IEventFinishDataAdapter
    {
        /// <summary>
        /// Width in metres of the window before the finish in which results are requested: with a
        /// finish at 10000 m the window is (9400, 10000].
        /// </summary>
        private const int EventFinishMinimalDistance = 600;

        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Debug output needs both the NLog debug level and the application's multiplayer debug
        /// switch.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Debug.DebugMpCommon;
        
        /// <summary>
        /// Results of riders whose NetRider is known, keyed by peer id; a later result for the same
        /// peer replaces the earlier one.
        /// </summary>
        private readonly Dictionary<int, UserEventFinishResult> eventFinishResults;
        /// <summary>
        /// Results that arrived before their peer's NetRider existed; OnRiderAdded replays them.
        /// </summary>
        private readonly Dictionary<int, SplitResult> nonRiderEventFinishResults;
        /// <summary>
        /// Local results waiting to go out; GetEventFinishResultToSend releases at most one every 2
        /// seconds.
        /// </summary>
        private readonly Queue<LocalEventFinishResult> eventFinishResultsToSend = new Queue<LocalEventFinishResult>();
        /// <summary>
        /// Set by RequestEventFinishResults and cleared by the first GetRequestEventFinishResults
        /// that sees it.
        /// </summary>
        private bool eventFinishResultRequested;
        /// <summary>
        /// Moves only when a request is actually raised, so the 2 second gate counts from the last
        /// raised request; MinValue lets the first call through.
        /// </summary>
        private DateTime lastEventFinishRequestCheck = DateTime.MinValue;
        private DateTime lastEventFinishSend = DateTime.MinValue;
        private readonly EventFinish eventFinish;

        public event Action<List<UserEventFinishResult>> EventFinishResultDataChanged;
        public event Action<SplitResult> EventFinished;
        
        public BasicEventFinishDataAdapter(EventFinish eventFinish)
        {
            this.eventFinish = eventFinish;
            nonRiderEventFinishResults = new Dictionary<int, SplitResult>();
            eventFinishResults = new Dictionary<int, UserEventFinishResult>();

            Log.Info("Multiplayer eventFinish adapter init");
        }

        /// <summary>
        /// Replays a held-back result once its rider exists, refreshes the ranking and then drops
        /// the held entry.
        /// </summary>
        public void OnRiderAdded(int peerId, NetRider rider)
        {
            if (nonRiderEventFinishResults.TryGetValue(peerId, out var result))
            {
                UpdateEventFinish(rider, result);
                FinishUpdateEventFinish();
                nonRiderEventFinishResults.Remove(peerId);
            }
        }

        /// <summary>
        /// With a null rider the result is only parked by peer id, and the last one per peer wins;
        /// otherwise it is stored as a ranked entry built from the rider's info.
        /// </summary>
        public void UpdateEventFinish(NetRider rider, SplitResult eventFinishResult)
        {
            if (rider == null)
            {
                nonRiderEventFinishResults[eventFinishResult.PeerId] = eventFinishResult;
                return;
            }
            var userEventFinishResult = new UserEventFinishResult
            {
                FirebaseUid = rider.FirebaseUid,
                Time = TimeSpan.FromMilliseconds(eventFinishResult.Time),
                TimeMilliseconds = eventFinishResult.Time
            }.UpdateRiderInfo(rider);
            eventFinishResults[eventFinishResult.PeerId] = userEventFinishResult;
            
            
            // The rider is marked finished only after its own route distance has reached the
            // event's finish distance.
            if (rider.RouteDistance >= eventFinish.DistanceMeters)
            {
                rider.UpdateWithFinishTime(eventFinishResult);
            }
        }
        
        /// <summary>
        /// Does nothing when there are no results. Otherwise positions run from 1 in ascending
        /// time, so times of 62000 and 65000 ms get positions 1 and 2, and the listeners receive
        /// the sorted list.
        /// </summary>
        public void FinishUpdateEventFinish()
        {
            if (eventFinishResults.Count == 0)
            {
                return;
            }
            var position = 1;
            var list = eventFinishResults.Values.OrderBy(s => s.Time).ToList();
            foreach (var userEventFinishResult in list)
            {
                userEventFinishResult.Position = position;
                position++;
            }
            OnEventFinishDataChanged(list);
        }

        /// <summary>
        /// A null distance always raises the request once the throttle allows it. With a finish at
        /// 10000 m, 9500 and 10000 qualify, while 9400 and 10001 do not.
        /// </summary>
        public void RequestEventFinishResults(double? mainRiderDistance)
        {
            if (DateTime.UtcNow.Subtract(lastEventFinishRequestCheck).TotalSeconds < 2)
            {
                return;
            }

            if (eventFinishResultRequested)
            {
                return;
            }

            if (mainRiderDistance == null || (mainRiderDistance <= eventFinish.DistanceMeters && mainRiderDistance > eventFinish.DistanceMeters - EventFinishMinimalDistance))
            {
                eventFinishResultRequested = true;
                lastEventFinishRequestCheck = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Returns 0 once for each raised request and clears the flag; otherwise it returns -1.
        /// </summary>
        public short GetRequestEventFinishResults()
        {
            if (eventFinishResultRequested)
            {
                eventFinishResultRequested = false;
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Time is stored as whole milliseconds in a uint. The EventFinished listeners hear about
        /// the local result before it is queued for sending.
        /// </summary>
        public void SetEventFinishResult(int clientPeerId, TimeSpan time)
        {
            var sendResult = new LocalEventFinishResult
            {
                EventFinishIndex = 0,
                EventFinish = new SplitResult
                {
                    PeerId = clientPeerId,
                    Time = (uint)time.TotalMilliseconds
                }
            };

            OnEventFinished(sendResult.EventFinish);
            
            if (Debug)
            {
                Log.Debug("Set eventFinish result [PeerId: {PeerId}, Time: {Time}]", clientPeerId, time);
            }
            eventFinishResultsToSend.Enqueue(sendResult);
        }

        /// <summary>
        /// Returns null while under 2 seconds since the last send or when the queue is empty; an
        /// empty poll leaves the timestamp as it is.
        /// </summary>
        public LocalEventFinishResult GetEventFinishResultToSend()
        {
            if (DateTime.UtcNow.Subtract(lastEventFinishSend).TotalSeconds < 2)
            {
                return null;
            }

            if (eventFinishResultsToSend.TryDequeue(out var data))
            {
                lastEventFinishSend = DateTime.UtcNow;
                return data;
            }

            return null;
        }

        public void OnEventFinished(SplitResult eventFinishResult)
        {
            EventFinished?.Invoke(eventFinishResult);
        }

        /// <summary>
        /// Asks for results only while the main rider is short of the finish;
        /// RequestEventFinishResults narrows this further to the last 600 m.
        /// </summary>
        public void OnMainRiderInit(IMultiplayerRider mainRider)
        {
            if (eventFinish != null && mainRider.RouteDistance < eventFinish.DistanceMeters)
            {
                RequestEventFinishResults(mainRider.RouteDistance);
                Log.Info("Try request eventFinish");
            }
        }

        /// <summary>
        /// Positions are not recomputed here; the main rider's entry is ranked on the next
        /// FinishUpdateEventFinish call.
        /// </summary>
        public void UpdateMainRiderEventFinish(short msgIndex, SplitResult sr, RiderInfo mainRiderInfo)
        {
            // Keyed by peer id, like the results of other riders.
            eventFinishResults[sr.PeerId] = new UserEventFinishResult
            {
                FirebaseUid = mainRiderInfo.FirebaseUid,
                Time = TimeSpan.FromMilliseconds(sr.Time),
                TimeMilliseconds = sr.Time
            }.UpdateRiderInfo(mainRiderInfo);
        }
        
        protected void OnEventFinishDataChanged(List<UserEventFinishResult> data)
        {
            EventFinishResultDataChanged?.Invoke(data);
        }

        /// <summary>
        /// Clears results, the parked entries, the pending request and the send queue; both
        /// throttle timestamps are kept.
        /// </summary>
        public void Dispose()
        {
            eventFinishResults.Clear();
            nonRiderEventFinishResults.Clear();
            eventFinishResultRequested = false;
            eventFinishResultsToSend.Clear();
        }
    }
}
