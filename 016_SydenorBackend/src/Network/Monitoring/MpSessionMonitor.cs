/*
 * Collects statistics for one multiplayer session: successful connects, disconnects and their
 * per-reason counts, accumulated offline time, and maximum and running mean latency. A connected
 * flag gates every update, so repeated OnConnect or OnDisconnect calls in the same state are
 * ignored and latency samples count only while connected. Offline spans are measured from the
 * disconnectionTime stamp to the next OnConnect. TotalOfflineTime adds the ongoing gap while
 * disconnected, and reading it before any disconnect stamps disconnectionTime, which starts
 * counting from that read.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Caliburn.Micro;
using MPCommon.Model;
using MPCommon.Monitoring;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils.Clocks;
using Sydenor.Backend.Settings;

namespace Sydenor.Backend.Network.Monitoring
{
	public class MpSessionMonitor : IMpSessionMonitor, IMpMonitor
	{
		private static readonly ILogger Log = SydenorLogger.GetLogger();

		private readonly IClock clock;

		private readonly ConcurrentDictionary<DisconnectedReasonType, int> disconnectReasons = new ConcurrentDictionary<DisconnectedReasonType, int>();

		private TimeSpan sumOfflineTime = TimeSpan.Zero;

		private TimeSpan disconnectionTime = TimeSpan.Zero;

		private int latencyCount;

		private bool connected;

		private static bool Debug => Log.IsDebugEnabled && AppConfig.Debug.DebugMpCommon;

		public int SuccessfulConnectCount { get; private set; }

		public int DisconnectCount { get; private set; }

		public TimeSpan TotalOfflineTime
		{
			get
			{
				if (connected)
				{
					return sumOfflineTime;
				}
				TimeSpan now = clock.Now;
				// This getter has a side effect: it sets disconnectionTime when still unset, which
				// OnConnect later uses.
				if (disconnectionTime == TimeSpan.Zero)
				{
					disconnectionTime = now;
				}
				return sumOfflineTime.Add(now - disconnectionTime);
			}
		}

		public int MaxLatency { get; private set; }

		public double AvgLatency { get; private set; }

		/// <summary>
		/// Returns a snapshot copy, so callers cannot change the live counts.
		/// </summary>
		public Dictionary<DisconnectedReasonType, int> DisconnectReasons => new Dictionary<DisconnectedReasonType, int>(disconnectReasons);

		public MpSessionMonitor()
		{
			clock = IoC.Get<IClock>();
			if (clock == null)
			{
				// Construction fails when the container yields no clock.
				throw new ArgumentException("IClock is null in MpSessionMonitor.");
			}
		}

		public void OnLatency(int latency)
		{
			if (connected)
			{
				// A MaxLatency of 0 means no sample yet, so the first sample always sets it.
				if (MaxLatency == 0 || latency > MaxLatency)
				{
					MaxLatency = latency;
				}
				// Incremental mean: avg += (x - avg) / (n + 1). Example: avg 100 after one sample,
				// then latency 200 gives 100 + 100/2 = 150.
				AvgLatency += (latency - AvgLatency) / (latencyCount + 1);
				latencyCount++;
				if (Debug)
				{
					Log.Debug("MpSession monitor - OnLatency latency:{Latency}-avg:{AvgLatency}", latency, AvgLatency);
				}
			}
		}

		public void OnDisconnect(DisconnectedReasonType reason)
		{
			if (!connected)
			{
				return;
			}
			DisconnectCount++;
			TimeSpan now = clock.Now;
			// Since connected is true here, this always stamps now, so the interval added next is
			// zero; the offline span is added later by OnConnect.
			if (disconnectionTime == TimeSpan.Zero || connected)
			{
				disconnectionTime = now;
			}
			sumOfflineTime = sumOfflineTime.Add(now - disconnectionTime);
			disconnectionTime = now;
			connected = false;
			disconnectReasons.AddOrUpdate(reason, 1, (DisconnectedReasonType _, int oldValue) => oldValue + 1);
			if (Debug)
			{
				Log.Debug("MpSession monitor - OnDisconnect FailCount:{DisconnectCount}-time:{TotalOfflineTime}-disconnectInfo:{DisconnectReasons}", DisconnectCount, TotalOfflineTime, DisconnectReasons);
			}
		}

		public void OnConnect()
		{
			if (!connected)
			{
				// Skipped on the first connect when no disconnection was ever stamped.
				if (disconnectionTime != TimeSpan.Zero)
				{
					sumOfflineTime = sumOfflineTime.Add(clock.Now - disconnectionTime);
				}
				connected = true;
				SuccessfulConnectCount++;
				if (Debug)
				{
					Log.Debug("MpSession monitor - OnConnect SuccessCount:{SuccessfulConnectCount}", SuccessfulConnectCount);
				}
			}
		}
	}
}
