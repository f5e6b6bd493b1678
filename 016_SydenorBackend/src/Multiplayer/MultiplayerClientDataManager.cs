/*
 * Acts as the multiplayer client's data hub. It routes incoming rider info, runtime data, split
 * results and kudos messages to dedicated adapters, and fills outgoing messages from the
 * main-rider and event-finish adapters. The constructor chains adapter events together: a rider
 * added goes to the runtime and event-finish adapters, a disconnect goes to the rider-info
 * adapter, a finished event goes to the main-rider adapter, and main-rider init goes to the
 * event-finish adapter. Incoming handlers are skipped while the matching ConnectionLimitation flag
 * or IncomingLimitation is set. Entries carrying this client's own peer id are routed to the
 * main-rider path, so SetClientPeerId must be called first.
 */
using System;
using System.Collections.Generic;
using MPCommon;
using MPCommon.Messages;
using Newtonsoft.Json;
using NLog;
using Sydenor.Backend.Kudos;
using Sydenor.Backend.Multiplayer.DataAdapter;
using Sydenor.Backend.Multiplayer.Metrics;
using Sydenor.Backend.Multiplayer.Model;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Logging;
using Sydenor.Backend.Settings;

namespace Sydenor.Backend.Multiplayer
{
	public class MultiplayerClientDataManager : IMultiplayerClientDataManager, IOnlineRaceClientWorker, IRouteClientWorker, IPeerToFirebaseMapper, IDisposable
	{
		private static readonly ILogger Log = SydenorLogger.GetLogger();

		private readonly IRiderInfoDataAdapter riderInfoDataAdapter;

		private readonly IRuntimeDataAdapter runtimeDataAdapter;

		private readonly IMainRiderDataAdapter mainRiderDataAdapter;

		private readonly IEventFinishDataAdapter eventFinishDataAdapter;

		private readonly IKudosDataAdapter kudosDataAdapter;

		private readonly IMultiplayerMetricsManager multiplayerMetricsManager;

		private readonly IRiderInfoRequestCounter riderInfoRequestCounter;

		private readonly IMultiplayerServerTimeProcessor multiplayerServerTimeProcessor;

		/// <summary>
		/// Holds -1 until SetClientPeerId is called, so no incoming entry matches the main rider
		/// before then.
		/// </summary>
		private int clientPeerId;

		/// <summary>
		/// Never negative, because UpdateLatency clamps it; it is subtracted from the derived
		/// time-to-start.
		/// </summary>
		private int clientLatency;

		/// <summary>
		/// Starts as DateTime.MinValue, so the first RemoveInactiveUsers call always runs the
		/// check.
		/// </summary>
		private DateTime lastDisconnectCheck;

		private static bool DebugLog => Log.IsDebugEnabled && AppConfig.Debug.DebugMpCommon;

		public ConnectionLimitationStatus ConnectionLimitation { get; private set; }

		public bool IsMainRiderInit => mainRiderDataAdapter.IsInitsDone;

		public bool IsMainRiderBanned => mainRiderDataAdapter.IsMainRiderBanned;

		public RoomId RoomId { get; }

		public string MainRiderFirebaseUid => mainRiderDataAdapter.MainRiderFirebaseUid;

		public MultiplayerClientType ClientType { get; }

		public int NetRidersCount => riderInfoDataAdapter.RidersCount;

		public TimeSpan FinishPacketTimeStamp => mainRiderDataAdapter.FinishPacketTimeStamp;

		public bool IsFinishStatusConfirmed => mainRiderDataAdapter.IsFinishStatusConfirmed;

		/// <summary>
		/// True if either the rider-info adapter or the runtime adapter reports data; rider info is
		/// asked first.
		/// </summary>
		public bool HasData
		{
			get
			{
				if (!riderInfoDataAdapter.HasData)
				{
					return runtimeDataAdapter.HasData;
				}
				return true;
			}
		}

		/// <summary>
		/// These event accessors attach handlers directly to the adapters, so Dispose does not
		/// detach handlers added through them; callers must remove their own.
		/// </summary>
		public event Action<NetRider> RiderUpdated
		{
			add
			{
				riderInfoDataAdapter.RiderUpdated += value;
			}
			remove
			{
				riderInfoDataAdapter.RiderUpdated -= value;
			}
		}

		public event Action<int, NetRider> RiderAdded
		{
			add
			{
				riderInfoDataAdapter.RiderAdded += value;
			}
			remove
			{
				riderInfoDataAdapter.RiderAdded -= value;
			}
		}

		public event Action<NetRider> RiderRemoved
		{
			add
			{
				riderInfoDataAdapter.RiderRemoved += value;
			}
			remove
			{
				riderInfoDataAdapter.RiderRemoved -= value;
			}
		}

		public event Action<NetRider> RiderConnected
		{
			add
			{
				runtimeDataAdapter.RiderConnected += value;
			}
			remove
			{
				runtimeDataAdapter.RiderConnected -= value;
			}
		}

		public event Action<NetRider> RiderDisconnected
		{
			add
			{
				runtimeDataAdapter.RiderDisconnected += value;
			}
			remove
			{
				runtimeDataAdapter.RiderDisconnected -= value;
			}
		}

		public event Action<KudosReceivedMessage> KudosReceived
		{
			add
			{
				kudosDataAdapter.KudosReceived += value;
			}
			remove
			{
				kudosDataAdapter.KudosReceived -= value;
			}
		}

		/// <summary>
		/// Raised only by OnRuntimeDataUpdated, not forwarded from an adapter.
		/// </summary>
		public event Action RuntimeDataUpdated;

		public event Action<List<UserEventFinishResult>> EventFinishDataChanged
		{
			add
			{
				eventFinishDataAdapter.EventFinishResultDataChanged += value;
			}
			remove
			{
				eventFinishDataAdapter.EventFinishResultDataChanged -= value;
			}
		}

		/// <summary>
		/// Arguments are the Firebase uid, the username and whether the banned user is the main
		/// rider.
		/// </summary>
		public event Action<string, string, bool> UserBanned;

		public MultiplayerClientDataManager(MultiplayerClientType clientType, RoomId roomId, ConnectionLimitationStatus status, IRiderInfoDataAdapter riderInfoDataAdapter, IRuntimeDataAdapter runtimeDataAdapter, IMainRiderDataAdapter mainRiderDataAdapter, IEventFinishDataAdapter eventFinishDataAdapter, IKudosDataAdapter kudosDataAdapter, IMultiplayerMetricsManager multiplayerMetricsManager, IRiderInfoRequestCounter riderInfoRequestCounter, IMultiplayerServerTimeProcessor multiplayerServerTimeProcessor)
		{
			ClientType = clientType;
			this.riderInfoDataAdapter = riderInfoDataAdapter;
			this.runtimeDataAdapter = runtimeDataAdapter;
			this.mainRiderDataAdapter = mainRiderDataAdapter;
			this.eventFinishDataAdapter = eventFinishDataAdapter;
			this.kudosDataAdapter = kudosDataAdapter;
			this.multiplayerMetricsManager = multiplayerMetricsManager;
			this.riderInfoRequestCounter = riderInfoRequestCounter;
			this.multiplayerServerTimeProcessor = multiplayerServerTimeProcessor;
			RoomId = roomId;
			ConnectionLimitation = status;
			clientPeerId = -1;
			// Each of these four subscriptions is undone in Dispose; a new one added here needs a
			// matching removal there.
			riderInfoDataAdapter.RiderAdded += RiderInfoDataAdapterOnRiderAdded;
			eventFinishDataAdapter.EventFinished += EventFinishAdapterOnEventFinished;
			runtimeDataAdapter.RiderDisconnected += RuntimeDataAdapterOnRiderDisconnected;
			mainRiderDataAdapter.MainRiderInit += MainRiderDataAdapterOnMainRiderInit;
		}

		private void MainRiderDataAdapterOnMainRiderInit(IMultiplayerRider mainRider)
		{
			eventFinishDataAdapter.OnMainRiderInit(mainRider);
		}

		private void RuntimeDataAdapterOnRiderDisconnected(NetRider netRider)
		{
			riderInfoDataAdapter.OnRiderDisconnected(netRider);
		}

		private void EventFinishAdapterOnEventFinished(SplitResult eventFinishResult)
		{
			mainRiderDataAdapter.SetEventFinished(eventFinishResult);
		}

		private void RiderInfoDataAdapterOnRiderAdded(int peerId, NetRider newRider)
		{
			// The runtime adapter learns of the rider before the event-finish adapter does.
			runtimeDataAdapter.OnRiderAdded(peerId, newRider);
			eventFinishDataAdapter.OnRiderAdded(peerId, newRider);
		}

		public bool RemoveInactiveUsers()
		{
			// Throttles the inactive-user sweep to once per 5 seconds. A negative elapsed time,
			// such as after the clock moves back, also triggers it so the sweep cannot stall.
			// Example: last check at 10:00:00, a call at 10:00:03 returns false, a call at
			// 10:00:06 sweeps and resets the timestamp.
			double totalSeconds = DateTime.UtcNow.Subtract(lastDisconnectCheck).TotalSeconds;
			if (totalSeconds < 0.0 || totalSeconds > 5.0)
			{
				lastDisconnectCheck = DateTime.UtcNow;
				return riderInfoDataAdapter.RemoveInactiveUsers();
			}
			return false;
		}

		public void FillRiderInfo(RiderInfoMessage msg)
		{
			// Overwrites msg.Rider with the main rider's info.
			msg.Rider = mainRiderDataAdapter.GetMainRiderInfo();
			if (DebugLog)
			{
				Log.Debug("Rider info filled");
			}
		}

		public void FillRidersRuntimeData(RidersRuntimeDataMessage msg)
		{
			// When the main rider has no runtime data, the message is left unchanged.
			RiderRuntimeData mainRiderRuntimeData = mainRiderDataAdapter.GetMainRiderRuntimeData();
			if (mainRiderRuntimeData != null)
			{
				msg.RidersData.Add(mainRiderRuntimeData);
			}
			if (DebugLog)
			{
				Log.Debug("Rider runtime data filled");
			}
		}

		public void UpdateRidersInfo(RidersInfoMessage msg)
		{
			// The whole message is dropped while riders are hidden (see HideNetRiders) or incoming
			// data is limited.
			if (ConnectionLimitation.HasFlag(ConnectionLimitationStatus.RidersInfo) || ConnectionLimitation.HasFlag(ConnectionLimitationStatus.IncomingLimitation))
			{
				return;
			}
			foreach (RiderInfo rider in msg.Riders)
			{
				// The main rider is never added to the net-rider list; only its ban reason is
				// updated. UserBanned is raised for banned riders in both cases.
				bool isMainRider = mainRiderDataAdapter.IsMainRider(rider.FirebaseUid);
				if (!isMainRider)
				{
					riderInfoDataAdapter.AddOrUpdateRiderInfo(rider);
				}
				else
				{
					mainRiderDataAdapter.UpdateBannedReason(rider.BanReason);
				}
				if (rider.IsBanned)
				{
					this.UserBanned?.Invoke(rider.FirebaseUid, rider.Username, isMainRider);
				}
			}
			if (DebugLog)
			{
				Log.Debug("Rider info updated for riders: {RidersCount}", msg.Riders.Count);
			}
		}

		public void UpdateRidersRuntimeData(RidersRuntimeDataMessage msg, RidersInfoRequestMessage infoRequestMsg)
		{
			if (ConnectionLimitation.HasFlag(ConnectionLimitationStatus.RuntimeData) || ConnectionLimitation.HasFlag(ConnectionLimitationStatus.IncomingLimitation))
			{
				return;
			}
			// For watch clients the first entry's negated Time seeds the countdown; the client's
			// own entry, when present, overrides it. Example: own Time -12000 and latency 150 give
			// 11850 ms passed on. When nothing sets it, as with a non-watch client whose own entry
			// is absent, RuntimeDataUpdated is not raised.
			int? millisecondsToStart = null;
			foreach (RiderRuntimeData ridersDatum in msg.RidersData)
			{
				if (!millisecondsToStart.HasValue)
				{
					switch (ClientType)
					{
					case MultiplayerClientType.RaceWatch:
					case MultiplayerClientType.GroupRideWatch:
						millisecondsToStart = -ridersDatum.Time;
						break;
					}
				}
				// The client's own entry updates only the main rider's distance and skips the
				// net-rider path.
				if (ridersDatum.Id == clientPeerId)
				{
					mainRiderDataAdapter.UpdateDistance(ridersDatum);
					millisecondsToStart = -ridersDatum.Time;
					continue;
				}
				// The rider may be unknown here and is passed to the runtime adapter as-is. Its
				// info is requested only when it has not finished and the request counter allows
				// it.
				NetRider rider = riderInfoDataAdapter.GetRider(ridersDatum.Id);
				runtimeDataAdapter.UpdateRidersRuntimeData(rider, ridersDatum);
				if (rider == null && ridersDatum.Status != RiderStatus.Finished && riderInfoRequestCounter.CanRequestRiderInfo(ridersDatum.Id))
				{
					infoRequestMsg.AddRiderId(ridersDatum.Id);
				}
			}
			if (DebugLog)
			{
				Log.Debug("Riders runtimedata updated for riders: {RidersCount}", msg.RidersData.Count);
			}
			// Polled on every accepted message, even an empty one.
			multiplayerMetricsManager.PollRuntimeData(riderInfoDataAdapter.RidersCount);
			if (millisecondsToStart.HasValue)
			{
				millisecondsToStart = millisecondsToStart - clientLatency;
				OnRuntimeDataUpdated(millisecondsToStart);
			}
		}

		public void ReceiveKudos(KudosDataMessage msg)
		{
			// Kudos are gated like other incoming data. This manager is passed along as the second
			// argument; it implements the peer-id-to-uid lookups below.
			if (!ConnectionLimitation.HasFlag(ConnectionLimitationStatus.Kudos) && !ConnectionLimitation.HasFlag(ConnectionLimitationStatus.IncomingLimitation))
			{
				kudosDataAdapter.ReceiveKudos(msg, this);
				if (DebugLog)
				{
					Log.Debug("Kudos received");
				}
			}
		}

		public void UpdateLatency(int latency)
		{
			// Negative latencies are stored as 0.
			clientLatency = ((latency >= 0) ? latency : 0);
		}

		public void HideNetRiders(bool hide)
		{
			// Hiding sets the RidersInfo limitation and clears all net riders. Unhiding only
			// clears the flag, so riders return as later RidersInfo messages are accepted.
			if (hide)
			{
				ConnectionLimitation |= ConnectionLimitationStatus.RidersInfo;
				riderInfoDataAdapter.ForceRemoveAll();
			}
			else
			{
				ConnectionLimitation &= ~ConnectionLimitationStatus.RidersInfo;
			}
		}

		public string GetFirebaseUidByPeerId(int peerId)
		{
			// The own peer id maps to the main rider's uid; an unknown peer yields null.
			if (clientPeerId != peerId)
			{
				return riderInfoDataAdapter.GetRider(peerId)?.FirebaseUid;
			}
			return MainRiderFirebaseUid;
		}

		public bool TryGetFirebaseUidByPeerId(int peerId, out string firebaseUid)
		{
			if (clientPeerId == peerId)
			{
				firebaseUid = MainRiderFirebaseUid;
				return true;
			}
			return riderInfoDataAdapter.TryGetFirebaseUidByPeerId(peerId, out firebaseUid);
		}

		public void SetClientPeerId(int peerId)
		{
			clientPeerId = peerId;
		}

		public void UpdateSplitResults(SplitResultsMessage msg, RidersInfoRequestMessage infoRequestMsg)
		{
			if (DebugLog)
			{
				Log.Debug("Update EventFinish results [ResultsCount: {ResultsCount}]", msg.Results?.Count ?? 0);
			}
			// Null or empty results skip the whole update, including FinishUpdateEventFinish.
			if (msg.Results != null && msg.Results.Count != 0)
			{
				foreach (SplitResult result in msg.Results)
				{
					// The own result is stored under msg.Index together with the main rider's
					// info.
					if (result.PeerId == clientPeerId)
					{
						eventFinishDataAdapter.UpdateMainRiderEventFinish(msg.Index, result, mainRiderDataAdapter.GetMainRiderInfo());
						continue;
					}
					NetRider rider = riderInfoDataAdapter.GetRider(result.PeerId);
					eventFinishDataAdapter.UpdateEventFinish(rider, result);
					// Unlike runtime data, info is requested for an unknown peer regardless of its
					// finish status.
					if (rider == null && riderInfoRequestCounter.CanRequestRiderInfo(result.PeerId))
					{
						infoRequestMsg.AddRiderId(result.PeerId);
					}
				}
				// Called once after all results in the message are applied.
				eventFinishDataAdapter.FinishUpdateEventFinish();
				if (DebugLog)
				{
					Log.Debug("EventFinish result updated [ResultsCount: {ResultsCount}]", msg.Results?.Count ?? 0);
				}
			}
		}

		public void RequestFinishEventFinishResults()
		{
			eventFinishDataAdapter.RequestEventFinishResults(mainRiderDataAdapter.GetMainRiderDistance());
		}

		public void SetEventFinishResult(TimeSpan time)
		{
			// Ignored until main-rider initialisation is done.
			if (mainRiderDataAdapter.IsInitsDone)
			{
				eventFinishDataAdapter.SetEventFinishResult(clientPeerId, time);
			}
		}

		public short RequestSplitResults()
		{
			return eventFinishDataAdapter.GetRequestEventFinishResults();
		}

		public void FillSplitResults(SplitResultsMessage msg)
		{
			LocalEventFinishResult eventFinishResultToSend = eventFinishDataAdapter.GetEventFinishResultToSend();
			// With nothing pending, the message is left empty.
			if (eventFinishResultToSend != null)
			{
				msg.Index = eventFinishResultToSend.EventFinishIndex;
				msg.Results.Add(eventFinishResultToSend.EventFinish);
				if (DebugLog)
				{
					Log.Debug("EventFinish result sent");
				}
			}
		}

		private void OnRuntimeDataUpdated(int? millisecondsToStart)
		{
			this.RuntimeDataUpdated?.Invoke();
			// A lifted comparison: null or negative values skip the server-time update, but the
			// event above is still raised.
			if (millisecondsToStart >= 0)
			{
				multiplayerServerTimeProcessor.UpdateServerTimeToStart(millisecondsToStart.Value);
			}
		}

		public void Dispose()
		{
			// Unsubscribes before disposing the adapters so no adapter event reaches this manager
			// mid-teardown. The request counter is disposed only if it implements IDisposable.
			riderInfoDataAdapter.RiderAdded -= RiderInfoDataAdapterOnRiderAdded;
			eventFinishDataAdapter.EventFinished -= EventFinishAdapterOnEventFinished;
			runtimeDataAdapter.RiderDisconnected -= RuntimeDataAdapterOnRiderDisconnected;
			mainRiderDataAdapter.MainRiderInit -= MainRiderDataAdapterOnMainRiderInit;
			riderInfoDataAdapter.Dispose();
			runtimeDataAdapter.Dispose();
			mainRiderDataAdapter.Dispose();
			eventFinishDataAdapter.Dispose();
			kudosDataAdapter.Dispose();
			(riderInfoRequestCounter as IDisposable)?.Dispose();
		}
	}
}
