/*
 * Provides the shared part of an ANT hardware interface. Each public entry point checks that the
 * object is not disposed and then hands the work to an abstract Do* hook that a platform subclass
 * implements. The subclass feeds raw channel traffic into ScanChannelResponse and ChannelResponse.
 * These filter it by message ID and post what passes to the UI thread, either as discoveries for
 * the scan callback or as ChannelResponseEvent. AntState is stored here, and each change raises
 * AntStateChangedEvent. Dispose runs the subclass teardown before it marks the object disposed.
 */
using System;
using Caliburn.Micro;
using ANT_Managed_Library;
using Sydenor.Backend.Device.Ant.Scan;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.HwInterface
{
    public abstract class BaseAntHwInterface : IAntHwInterface
    {
        #region Debugging
            
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// True only when debug logging is on and at least one of the two adapter debug settings is
        /// set; the expression is evaluated again on every read.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && (Settings.AppConfig.Devices.DebugDeviceAdapter || Settings.AppConfig.Devices.DebugAntAdapter);

        #endregion

        #region Members
        
        private AntState nativeState;
        
        /// <summary>
        /// Subscribers are held in these WeakEvent fields; the event accessors below only add
        /// handlers to them and remove handlers from them.
        /// </summary>
        private WeakEvent<AntStateChangedCallback> antStateChangedEvent;
        private WeakEvent<ChannelResponseCallback> channelResponseEvent;

        #endregion

        #region Events
        
        public event AntStateChangedCallback AntStateChangedEvent
        {
            add => antStateChangedEvent += value;
            remove => antStateChangedEvent -= value;
        }

        public event ChannelResponseCallback ChannelResponseEvent
        {
            add => channelResponseEvent += value;
            remove => channelResponseEvent -= value;
        }
        
        #endregion

        #region Scan Channel
        
        /// <summary>
        /// Read by ScanChannelResponse when a discovery is delivered; the subclass stores it when a
        /// scan starts and clears it on stop and dispose.
        /// </summary>
        protected ChannelDiscoveredCallback channelDiscoveredCallback;

        #endregion

        #region Implements BaseAntHwInterface

        /// <summary>
        /// The setter runs CheckDisposed and ignores a write of the current value, so
        /// AntStateChangedEvent fires only on a real change; an overriding subclass can react after
        /// calling this setter.
        /// </summary>
        public virtual AntState AntState
        {
            get => nativeState;
            protected set
            {
                CheckDisposed();
                if (nativeState == value) return;

                nativeState = value;
                SafeInvoke(antStateChangedEvent, this, nativeState);
            }
        }

        public bool StartScan(ChannelDiscoveredCallback callback)
        {
            CheckDisposed();

            return DoStartScan(callback);
        }

        public void StopScan()
        {
            CheckDisposed();
            DoStopScan();
        }

        /// <summary>
        /// A null or empty address gives null instead of an exception; unlike the other members,
        /// this one does not check disposal.
        /// </summary>
        public AntChannelId GetChannelId(string address)
        {
            return string.IsNullOrEmpty(address) ? null : AntChannelId.FromString(address);
        }

        /// <summary>
        /// The callback must not be null, and this is checked before any channel number is
        /// allocated. The callback is posted to the UI thread asynchronously on success and failure
        /// alike; on failure it receives a null channel id. The caller gets the configuration
        /// synchronously, or null when no channel number was free or the channel failed to open.
        /// </summary>
        public ChannelConfiguration ConnectChannel(AntChannelId channelId, ChannelConnectedCallback callback)
        {
            CheckDisposed();
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            
            ChannelConfiguration config = CreateChannelConfiguration(channelId);
            if (!DoConnectChannel(config))
            {
                // Discarding the configuration makes both the callback and the return value report
                // the failure as null.
                config = null;
            }

            Execute.OnUIThreadAsync(() => SafeInvoke(callback, this, config?.ChannelId));

            return config;
        }

        protected abstract ChannelConfiguration CreateChannelConfiguration(AntChannelId channelId);

        /// <summary>
        /// A null configuration does nothing, so passing the result of a failed ConnectChannel here
        /// has no effect.
        /// </summary>
        public void ReleaseChannel(ChannelConfiguration config)
        {
            CheckDisposed();
            if (config != null) DoReleaseChannel(config);
        }

        protected abstract void DoDispose();
        protected abstract bool DoStartScan(ChannelDiscoveredCallback callback);
        protected abstract void DoStopScan();
        protected abstract bool DoConnectChannel(ChannelConfiguration config);
        protected abstract void DoReleaseChannel(ChannelConfiguration config);
        public abstract bool WriteData(ChannelConfiguration config, byte[] data, WriteDataCallback writeDataCallback = null);
        
        public bool IsDisposed { get; private set; }
        /// <summary>
        /// Repeated calls return at once. IsDisposed becomes true only after DoDispose, because
        /// subclass teardown still sets AntState, and the setter's CheckDisposed would throw if the
        /// flag were already set.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed) return;

            channelDiscoveredCallback = null;

            DoDispose();
                
            IsDisposed = true;
        }

        #endregion
        
        #region Protected
        
        /// <summary>
        /// Handles traffic from the background scan channel. A channel-closed event is only logged.
        /// The listed data and scan message IDs become an AntChannelInfo with the sender id,
        /// payload and RSSI, which is posted to the UI thread for channelDiscoveredCallback. Any
        /// other ID is dropped.
        /// </summary>
        protected void ScanChannelResponse(AntChannelId channelId, AntResponse response)
        {
            // Index 9 of MessageContents is logged only when the payload has at least ten bytes.
            if (Debug) Log.Debug(
                "Scan Channel response {ResponseId:X}-{MessageContent:X}: {MessageContentRaw}", 
                response.ResponseId, 
                response.MessageContents.Length > 9 ? (byte?)response.MessageContents[9] : null, 
                response.MessageContents.ToHexString());
            
            switch(response.ResponseId)
            {
                case AntMessageId.ResponseEvent0X40:
                    if (response.GetChannelEventCode() == AntEventId.EventChannelClosed0X07 && Debug) 
                        Log.Debug("Scan Channel Closed");
                    break;
                    
                case AntMessageId.BroadcastData0X4E:
                case AntMessageId.AcknowledgedData0X4F:
                case AntMessageId.BurstData0X50:
                case AntMessageId.EventScanAndAckData0X5D:
                case AntMessageId.ResponseScanChannelId0X5E:
                case AntMessageId.EventAdvancedBurst0X5F:
                
                    // A discovery cannot be reported without a sender id, so the message is
                    // dropped with a warning.
                    if (channelId == null)
                    {
                        Log.Warn("Unable to get ScanChannelResponse.channelId");
                        break;
                    }

                    var advInfo = new AntChannelInfo(channelId, response.GetData(), response.GetRssiFromExt());

                    // The lambda reads the callback field when it runs on the UI thread, not when
                    // it is posted.
                    Execute.OnUIThreadAsync(() => 
                        SafeInvoke(channelDiscoveredCallback, this, advInfo));
                    break;
            }
        }

        /// <summary>
        /// Forwards traffic from connected channels to ChannelResponseEvent on the UI thread.
        /// Unlike the scan handler, this one passes channel events (0x40) through along with data,
        /// so subscribers also see channel state events. Every other message ID is dropped.
        /// </summary>
        protected void ChannelResponse(AntChannelId channelId, AntResponse response)
        {
            if (Debug) Log.Debug(
                "Channel response: {Channel}, {DeviceNumber:X}, {ResponseId}, {MessageContent}", 
                response.AntChannel, 
                channelId.DeviceNumber, 
                response.ResponseId, 
                response.MessageContents.ToHexString());

            var invokeResponse = false;

            switch(response.ResponseId)
            {
                case AntMessageId.ResponseEvent0X40:
                case AntMessageId.BroadcastData0X4E:
                case AntMessageId.AcknowledgedData0X4F:
                case AntMessageId.BurstData0X50:
                case AntMessageId.EventScanAndAckData0X5D:
                case AntMessageId.ResponseScanChannelId0X5E:
                case AntMessageId.EventAdvancedBurst0X5F:
                    invokeResponse = true;
                    break;
            }

            if (invokeResponse)
            {
                Execute.OnUIThreadAsync(() => SafeInvoke(
                    channelResponseEvent, this, channelId, response));
            }
        }
        
        #endregion
        
        #region Private

        /// <summary>
        /// The exception carries the concrete subclass's type name.
        /// </summary>
        private void CheckDisposed()
        {
            if (IsDisposed) throw new ObjectDisposedException(GetType().Name);
        }

        /// <summary>
        /// These overloads forward to SafeInvoke extension methods of the same name, so each event
        /// or callback type is raised in one place.
        /// </summary>
        private static void SafeInvoke(
            ChannelDiscoveredCallback callback, 
            IAntHwInterface hwInterface,
            AntChannelInfo info)
        {
            callback.SafeInvoke(hwInterface, info);
        }

        private static void SafeInvoke(
            WeakEvent<AntStateChangedCallback> callback, 
            IAntHwInterface hwInterface, 
            AntState antState)
        {
            callback.SafeInvoke(hwInterface, antState);
        }

        private static void SafeInvoke(
            WeakEvent<ChannelResponseCallback> callback,
            IAntHwInterface hwInterface,
            AntChannelId channelId,
            AntResponse response)
        {
            callback.SafeInvoke(hwInterface, channelId, response);
        }
        private static void SafeInvoke(
            ChannelConnectedCallback callback,
            IAntHwInterface source,
            AntChannelId channelId)
        {
            callback.SafeInvoke(source, channelId);
        }
        
        /// <summary>
        /// Protected, unlike the others, so a subclass can report the outcome of WriteData to its
        /// callback.
        /// </summary>
        protected static void SafeInvoke(
            WriteDataCallback callback,
            IAntHwInterface source,
            AntChannelId channelId,
            bool success)
        {
            callback.SafeInvoke(source, channelId, success);
        }
        #endregion
    }
}
