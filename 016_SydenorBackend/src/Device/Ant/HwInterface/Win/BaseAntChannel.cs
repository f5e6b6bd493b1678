/*
 * Wraps one channel of an ANT_Device. The constructor fetches the channel by its configured number
 * and subscribes to its responses. Each response is logged when debugging is on, turned into an
 * AntResponse and handed to the subclass through DoInvokeResponse. The subclass chooses which
 * channel id the listeners receive when it raises the event through SafeInvoke. Dispose
 * unsubscribes before DoDispose clears the listeners and then closes and disposes the channel.
 */
using System;
using ANT_Managed_Library;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils;
using ILogger = NLog.ILogger;

namespace Sydenor.Backend.Device.Ant.HwInterface.Win
{
	public abstract class BaseAntChannel : IDisposable
	{
		protected static readonly ILogger Log = SydenorLogger.GetLogger();

		public delegate void OnChannelResponseCallback(AntChannelId channelId, AntResponse response);

		protected readonly ANT_Channel channel;

		/// <summary>
		/// Listeners are held in a WeakEvent and are added and removed through the
		/// ChannelResponseEvent accessors.
		/// </summary>
		protected WeakEvent<OnChannelResponseCallback> channelResponseEvent;

		public event OnChannelResponseCallback ChannelResponseEvent
		{
			add => channelResponseEvent += value;
			remove => channelResponseEvent -= value;
		}

		/// <summary>
		/// Debug logging needs both the debug level and the ANT adapter debug setting.
		/// </summary>
		protected static bool Debug => Log.IsDebugEnabled && Settings.AppConfig.Devices.DebugAntAdapter;

		public ChannelConfiguration Config { get; }

		public bool IsDisposed { get; private set; }

		protected BaseAntChannel(ANT_Device device, ChannelConfiguration config)
		{
			Config = config;
			channel = device.getChannel(config.UserChannel);
			channel.channelResponse += ChannelResponse;
		}

		public void Dispose()
		{
			// A second Dispose after a completed one does nothing.
			if (IsDisposed)
			{
				return;
			}

			// Unsubscribing first means responses raised during DoDispose no longer reach
			// ChannelResponse.
			if (channel != null)
			{
				channel.channelResponse -= ChannelResponse;
			}

			DoDispose();
			// This is set only after DoDispose returns, so if DoDispose throws, a later Dispose
			// runs the steps again.
			IsDisposed = true;
		}

		/// <summary>
		/// Overrides should call this base so that the listeners are cleared and the channel is
		/// closed and disposed.
		/// </summary>
		protected virtual void DoDispose()
		{
			channelResponseEvent = null;
			channel?.closeChannel();
			channel?.Dispose();
		}

		private void ChannelResponse(ANT_Response response)
		{
			LogChannelResponse(response);

			// The library response is turned into an AntResponse from its channel, time received,
			// message id and contents.
			DoInvokeResponse(new AntResponse(response.antChannel, response.timeReceived, response.responseID, response.messageContents));
		}

		private static void LogChannelResponse(ANT_Response response)
		{
			// Returns before any formatting unless Debug is on, so the hex conversion costs
			// nothing otherwise.
			if (!Debug)
			{
				return;
			}

			Log.Debug("Channel response: {Channel}, {ResponseID}, {MessageContent}", response.antChannel, (ANT_ReferenceLibrary.ANTMessageID)response.responseID, response.messageContents.ToHexString());

			// Exceptions thrown inside this switch are caught and logged, so DoInvokeResponse
			// still runs afterwards.
			try
			{
				switch ((ANT_ReferenceLibrary.ANTMessageID)response.responseID)
				{
					case ANT_ReferenceLibrary.ANTMessageID.RESPONSE_EVENT_0x40:
						switch (response.getChannelEventCode())
						{
							case ANT_ReferenceLibrary.ANTEventID.EVENT_TX_0x03:
								Log.Debug("Tx Send");
								break;
							case ANT_ReferenceLibrary.ANTEventID.EVENT_RX_SEARCH_TIMEOUT_0x01:
								Log.Debug("Search Timeout");
								break;
							case ANT_ReferenceLibrary.ANTEventID.EVENT_RX_FAIL_0x02:
								Log.Debug("Rx Fail");
								break;
							case ANT_ReferenceLibrary.ANTEventID.EVENT_TRANSFER_RX_FAILED_0x04:
								Log.Debug("Burst receive has failed");
								break;
							case ANT_ReferenceLibrary.ANTEventID.EVENT_TRANSFER_TX_COMPLETED_0x05:
								Log.Debug("Transfer Completed");
								break;
							case ANT_ReferenceLibrary.ANTEventID.EVENT_TRANSFER_TX_FAILED_0x06:
								Log.Debug("Transfer Failed");
								break;
							case ANT_ReferenceLibrary.ANTEventID.EVENT_CHANNEL_CLOSED_0x07:
								Log.Debug("Channel Closed");
								break;
							case ANT_ReferenceLibrary.ANTEventID.EVENT_RX_FAIL_GO_TO_SEARCH_0x08:
								Log.Debug("Go to Search");
								break;
							case ANT_ReferenceLibrary.ANTEventID.EVENT_CHANNEL_COLLISION_0x09:
								Log.Debug("Channel Collision");
								break;
							case ANT_ReferenceLibrary.ANTEventID.EVENT_TRANSFER_TX_START_0x0A:
								Log.Debug("Burst Started");
								break;
							default:
								Log.Debug("Unhandled Channel Event {EventCode}", response.getChannelEventCode());
								break;
						}

						break;
					// Data messages are expected traffic and get no extra log line.
					case ANT_ReferenceLibrary.ANTMessageID.BROADCAST_DATA_0x4E:
					case ANT_ReferenceLibrary.ANTMessageID.ACKNOWLEDGED_DATA_0x4F:
					case ANT_ReferenceLibrary.ANTMessageID.BURST_DATA_0x50:
					case ANT_ReferenceLibrary.ANTMessageID.EXT_BROADCAST_DATA_0x5D:
					case ANT_ReferenceLibrary.ANTMessageID.EXT_ACKNOWLEDGED_DATA_0x5E:
					case ANT_ReferenceLibrary.ANTMessageID.EXT_BURST_DATA_0x5F:
						break;
					default:
						Log.Debug("Unknown Message {ResponseId}", response.responseID);
						break;
				}
			}
			catch (Exception ex)
			{
				Log.Debug(ex, "Channel response processing failed with exception: {Message}", ex.Message);
			}
		}

		protected abstract void DoInvokeResponse(AntResponse response);

		/// <summary>
		/// Shared helper so that subclasses raise the event through WeakEvent's SafeInvoke.
		/// </summary>
		protected static void SafeInvoke(WeakEvent<OnChannelResponseCallback> callback, AntChannelId channelId, AntResponse response)
		{
			callback.SafeInvoke(channelId, response);
		}
	}
}
