/*
 * Drives an ANT USB stick on Windows through the managed ANT library as one shared instance. Init
 * resets the device, turns on RSSI and device-id output, sets the ANT+ network key and reads the
 * channel count. Any failure leaves the state NotReady, which starts a one-second timer that
 * retries Init until the state becomes Ready. Open channels are kept in a dictionary keyed by user
 * channel number. Slot 0 holds the background scan channel, and slots from 1 up hold device
 * connections. Device-level responses are only logged, and channel traffic goes to the base class
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ANT_Managed_Library;
using Caliburn.Micro;
using Sydenor.Backend.Device.Ant.Scan;
using Sydenor.Backend.Logging;
using PeldaRia.Logging;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Device.Ant.HwInterface.Win
{
    public sealed class AntWinHwInterface : BaseAntHwInterface
    {
        #region Debugging

        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        private static bool Debug => 
            Log.IsDebugEnabled && (Settings.AppConfig.Devices.DebugDeviceAdapter || Settings.AppConfig.Devices.DebugAntAdapter);

        private static bool Info => Log.IsInfoEnabled;

        #endregion

        private const string AntWinHwInterfaceLogOnceKey = nameof(AntWinHwInterfaceLogOnceKey);

        #region Singleton
        
        private static AntWinHwInterface hwInterface;
        /// <summary>
        /// Only the first call creates the instance; later calls return it whatever its state. The
        /// field is set before Init because the retry timer calls Init through it. A missing stick,
        /// a device error or a missing native DLL is caught and becomes NotReady, and the DLL
        /// warning is logged once per application run.
        /// </summary>
        public static AntWinHwInterface GetInterface()
        {
            if (hwInterface != null) return hwInterface;
            hwInterface = new AntWinHwInterface();
            
            try
            {
                if (Debug) Log.Debug("{HwInterface} First init started", nameof(AntWinHwInterface));
                hwInterface.Init();
            }
            catch (ANT_Exception e)
            {
                Log.Info(e, @"Unable to initialize {HwInterface)}: {Message}", nameof(AntWinHwInterface), e.Message);
                hwInterface.AntState = AntState.NotReady;
            }
            catch (DllNotFoundException e)
            {
                Log.OncePerApp(nameof(AntWinHwInterface), nameof(DllNotFoundException))?.Warn(e, "Unable to initialize {HwInterface}: {Message}", nameof(AntWinHwInterface), e.Message);
                hwInterface.AntState = AntState.NotReady;
            }

            return hwInterface;
        } 
        
        #endregion

        #region Members
        
        private ANT_Device device { get; set; }
        /// <summary>
        /// Keyed by user channel number. A null value marks a number that AssignChannelNumber has
        /// reserved but that is not yet opened; it counts as taken when a free slot is searched
        /// for.
        /// </summary>
        private readonly Dictionary<int, BaseAntChannel> channels = new Dictionary<int, BaseAntChannel>();
        /// <summary>
        /// Stays 0 until Init reads it from the device; while it is 0, the channel loops in
        /// DisposeDevice and AssignChannelNumber run no iterations.
        /// </summary>
        private int channelCount;
        /// <summary>
        /// Retry timer: started when the state turns NotReady, and disposed when the state turns
        /// Ready or the instance is disposed.
        /// </summary>
        private Timer timer;

        #endregion
        
        #region Override BaseAntHwInterface
        
        /// <summary>
        /// Calls the base setter first, so the state event fires, then compares with the captured
        /// previous value. On a real change, Ready stops the retry timer and NotReady starts it;
        /// Disposed leaves the timer to DoDispose.
        /// </summary>
        public override AntState AntState
        {
            get => base.AntState;
            protected set
            {
                AntState previousAntState = base.AntState;
                base.AntState = value;
                if (value != previousAntState)
                {
                    switch (value)
                    {
                        case AntState.Disposed:
                            break;
                        case AntState.Ready:
                            DisposeTimer();
                            break;
                        case AntState.NotReady:
                            InitTimer();
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(value), value, null);
                    }
                }
            }
        }

        /// <summary>
        /// The timer is stopped before the device is torn down so a retry tick cannot run Init
        /// during teardown. DisposeDevice(true) ends in state Disposed, which starts no timer.
        /// Clearing the static field lets the next GetInterface build a new instance.
        /// </summary>
        protected override void DoDispose()
        {
            Log.Debug("Disposing {HwInterface}...", nameof(AntWinHwInterface));
            DisposeTimer();
            DisposeDevice(true);
            hwInterface = null;
            Log.Debug("{HwInterface} disposed", nameof(AntWinHwInterface));
        }

        /// <summary>
        /// Any previous timer is disposed first, so this method leaves one timer; the first tick
        /// comes at once, then one every 1000 ms.
        /// </summary>
        private void InitTimer()
        {
            DisposeTimer();

            timer = new Timer(new UITimerCallbackMonitor(TimerCallback), null, 0, 1000);
        }

        /// <summary>
        /// Closes the scan channel at 0 and each data channel from 1 to channelCount minus 1. The
        /// device events are unhooked before the device is disposed, and an error from Dispose is
        /// logged at debug level and swallowed. The final state is Disposed when called from
        /// DoDispose and NotReady otherwise; a change to NotReady starts the retry timer.
        /// </summary>
        private void DisposeDevice(bool disposing)
        {
            channelDiscoveredCallback = null;

            for (int i = 0; i < 1; i++)
            {
                CloseBackgroundScan(0);
            }

            for (byte i = 1; i < channelCount; i++)
            {
                CloseAndDisposeChannel(i);
            }

            /* Clear up the Device */
            if (device != null)
            {
                device.deviceResponse -= DeviceResponse;
                device.serialError -= SerialErrorHandler;
                try
                {
                    device.Dispose();
                }
                catch (Exception e)
                {
                    Log.Debug(e, @"Unable to dispose ANT device: {Message}", e.Message);
                }

                device = null;
            }

            AntState = disposing ? AntState.Disposed : AntState.NotReady;
        }

        /// <summary>
        /// The callback is stored before the channel opens, so discoveries that arrive at once find
        /// it; if opening throws, it is cleared and false is returned. An already registered scan
        /// channel is reused.
        /// </summary>
        protected override bool DoStartScan(ChannelDiscoveredCallback callback)
        {
            try
            {
                channelDiscoveredCallback = callback;
                OpenBackgroundScanChannel(
                    ChannelConfiguration.AntPlusScanChannelConfiguration());

                return true;
            }
            catch (ANT_Exception)
            {
                channelDiscoveredCallback = null;
                return false;
            }
        }

        protected override void DoStopScan()
        {
            // Clearing first means discoveries still queued for the UI thread read the cleared
            // field when they run.
            channelDiscoveredCallback = null;
            CloseBackgroundScan(0);
        }

        /// <summary>
        /// If a non-null channel already has the same id, its user channel is returned, so a second
        /// connect to one device reuses the slot. Otherwise the lowest free number from 1 up is
        /// reserved by storing null. For example, with channelCount 8 and slots 1 and 2 taken, it
        /// returns 3. Returns -1 when every number from 1 to channelCount minus 1 is taken.
        /// </summary>
        private int AssignChannelNumber(AntChannelId channelId)
        {
            // search same channel
            byte? oldUserChannel = channels.Values
                    .FirstOrDefault(channel => channel?.Config.ChannelId.Equals(channelId) ?? false)
                    ?.Config.UserChannel;
            if (oldUserChannel != null)
            {
                return oldUserChannel.Value;
            }

            // search free channel
            for (byte userChannel = 1; userChannel < channelCount; userChannel++)
            {
                if (!channels.ContainsKey(userChannel))
                {
                    channels[userChannel] = null;
                    return userChannel;
                }
            }

            Log.Warn("{HwInterface}: No more ANT+ channel available!", nameof(AntWinHwInterface));
            return -1;
        }

        /// <summary>
        /// The channel is looked up by the configuration's user channel. A missing entry returns
        /// false, and so does a null reservation, because it fails the AntChannel check. The send
        /// runs on a pool thread, so true means only that the send was started. The outcome reaches
        /// writeDataCallback later: true only for MessagingReturnCode.Pass.
        /// </summary>
        public override bool WriteData(ChannelConfiguration config, byte[] data, WriteDataCallback writeDataCallback = null)
        {
            if (!channels.TryGetValue(config.UserChannel, out BaseAntChannel channel))
            {
                Log.Warn("Trying to write to missing channel [{Channel}]", config);
                return false;
            }

            if (!(channel is AntChannel antChannel))
            {
                Log.Warn("Trying to write to wrong channel {Channel}", config);
                return false;
            }

            // The continuation runs on the synchronization context current at the call, and
            // FromCurrentSynchronizationContext throws when there is none, so WriteData needs a
            // caller that has one. The continuation is skipped after cancellation or once the
            // instance is disposed.
            Task.Run(() => antChannel.SendAcknowledgedData(data))
                .ContinueWith(task =>
                {
                    if (task.IsCanceled || IsDisposed)
                        return;

                    SafeInvoke(writeDataCallback, this, config.ChannelId, task.Result == MessagingReturnCode.Pass);
                }, TaskScheduler.FromCurrentSynchronizationContext());

            return true;
        }

        protected override ChannelConfiguration CreateChannelConfiguration(AntChannelId channelId)
        {
            int userChannel = AssignChannelNumber(channelId);
            // Also guards the byte cast below. A -1 from AssignChannelNumber means no slot is
            // free, and the null result makes DoConnectChannel return false.
            if (userChannel is < 0 or > byte.MaxValue)
            {
                Log.OnceOrDebug(
                    NLog.LogLevel.Warn,
                    Log.IsDebugEnabled,
                    @"AntWinHwInterface: No more free ANT channels",
                    nameof(AntWinHwInterface));
                return null;
            }

            return AntChannelFactory.CreateConnectDeviceConfig((byte)userChannel, channelId);
        }

        /// <summary>
        /// OpenChannel stores the channel in the dictionary, so the local result is not used. An
        /// ANT_Exception from the AntChannel constructor, raised when the channel cannot open,
        /// becomes false.
        /// </summary>
        protected override bool DoConnectChannel(ChannelConfiguration config)
        {
            if (config == null) return false;

            try
            {
                BaseAntChannel channel = OpenChannel(config);
                return true;
            }
            catch (ANT_Exception)
            {
                return false;
            }
        }

        protected override void DoReleaseChannel(ChannelConfiguration config)
        {
            CloseAndDisposeChannel(config.UserChannel);
        }
        
        #endregion

        #region Private
        
        /// <summary>
        /// Throws ANT_Exception when no USB stick is found or device setup fails; GetInterface and
        /// TimerCallback catch it, and the state stays NotReady. A device is built only while the
        /// field is null, so a call with a device already present just sets Ready.
        /// </summary>
        private void Init()
        {
            uint numUSBDevices = ANT_Common.getNumDetectedUSBDevices();
            if (numUSBDevices <= 0)
            {
                throw new ANT_Exception("No USB device available");
            }

            if (device == null)
            {

                device = new ANT_Device();
                device.deviceResponse += DeviceResponse;
                device.serialError += SerialErrorHandler; //If there is a serial error

                device.ResetSystem();
                if (Debug) Log.Debug("{HwInterface} Device created", nameof(AntWinHwInterface));

                //Enables RSSI and Channel ID for all channels
                if (!device.setLibConfig(
                    ANT_ReferenceLibrary.LibConfigFlags.MESG_OUT_INC_RSSI_0x40 | ANT_ReferenceLibrary.LibConfigFlags.MESG_OUT_INC_DEVICE_ID_0x80, 500))
                {
                    // If the library config is refused, extended receive messages are enabled
                    // instead, and only a failure of that fallback aborts Init; the warning is
                    // logged once.
                    Log.Once("Init", "setLibConfig")?.Warn("{HwInterface} Unable to set {ParamName}", nameof(AntWinHwInterface), "setLibConfig");
                    if (!device.enableRxExtendedMessages(true, 500)) throw new ANT_Exception($"{nameof(AntWinHwInterface)} Unable to set enableRxExtendedMessages");
                }
                
                //Setup Network Keys
                if (!device.setNetworkKey(0, AntApi.NetworkKeyAntPlus, 33))
                    throw new ANT_Exception($"{nameof(AntWinHwInterface)} Unable to set setNetworkKey ANT+");
                
                // Entries left from an earlier device are dropped before the new channel count is
                // read.
                channels.Clear();
                channelCount = device.getNumChannels();
                // The count bounds AssignChannelNumber; for example, 8 allows seven device
                // connections besides the scan channel.
                if (channelCount < 8) Log.Warn("{HwInterface} channels count: {ChannelCount}", nameof(AntWinHwInterface), channelCount);
                else if (Debug) Log.Debug("{HwInterface} channels count: {ChannelCount}", nameof(AntWinHwInterface), channelCount);
            }
            // Setting Ready stops the retry timer through the AntState override.
            AntState = AntState.Ready;
            if (Debug) Log.Debug("{HwInterface} Initialized", nameof(AntWinHwInterface));
        }

        private void DisposeTimer()
        {
            if (timer == null) return;
            timer.Dispose();
            timer = null;
        }

        /// <summary>
        /// Each tick retries Init while the state is not Ready; errors are swallowed and the next
        /// tick tries again. A device left set by an Init that threw part-way is disposed first, so
        /// the retry builds a fresh one. That disposal keeps the state NotReady, and because the
        /// state does not change, the timer is not restarted.
        /// </summary>
        private void TimerCallback(object state)
        {
            if (timer == null) return;

            if (AntState == AntState.Ready)
            {
                Log.Warn("Device ready, why timer run?");
                DisposeTimer();
                return;
            }
            
            if (device != null)
            {
                Log.Warn("Device should be null now");
                DisposeDevice(false);
            }

            try
            {
                hwInterface.Init();
            }
            catch (ANT_Exception)
            {
            }
            catch (DllNotFoundException)
            {
            }
        }

        /// <summary>
        /// A non-null entry with the same number is returned unchanged, with a warning; a null
        /// reservation is replaced by the new AntChannel. The channel's responses are hooked to the
        /// base ChannelResponse, which feeds ChannelResponseEvent.
        /// </summary>
        private BaseAntChannel OpenChannel(ChannelConfiguration config)
        {
            if (channels.TryGetValue(config.UserChannel, out BaseAntChannel channel) &&
                channel != null)
            {
                Log.Warn("Channel already open {UserChannel}\n{Channel}", config.UserChannel, channel.Config);
                return channel; // already open
            }

            if (Debug) Log.Debug("Opening channel {Channel}", config);
            channel = new AntChannel(device, config);
            channel.ChannelResponseEvent += ChannelResponse;
            channels[config.UserChannel] = channel;
            return channel;
        }

        /// <summary>
        /// Removes the entry, reservations included, and unhooks ChannelResponse before disposing
        /// the channel; a number with no entry is ignored.
        /// </summary>
        private void CloseAndDisposeChannel(int userChannel)
        {
            if (channels.TryGetValue(userChannel, out BaseAntChannel channel))
            {
                if (Debug) Log.Debug("Closing channel: {Channel}", userChannel);
                channels.Remove(userChannel);
                if (channel == null)
                {
                    return;
                }
                channel.ChannelResponseEvent -= ChannelResponse;
                channel.Dispose();
            }
        }

        /// <summary>
        /// Any entry at the scan configuration's user channel, even a null one, is returned without
        /// opening anything, so repeated StartScan calls keep one scan channel. Its responses go to
        /// ScanChannelResponse.
        /// </summary>
        private BaseAntChannel OpenBackgroundScanChannel(ChannelConfiguration config)
        {
            if (channels.TryGetValue(config.UserChannel, out BaseAntChannel channel)) return channel;

            if (Debug) Log.Debug("Opening background scan channel");
            channel = new ScanChannel(device, config);
            channel.ChannelResponseEvent += ScanChannelResponse;
            channels[config.UserChannel] = channel;
            if (Debug) Log.Debug("Background scan opened");
            return channel;
        }

        private void CloseBackgroundScan(byte userChannel)
        {
            if (channels.TryGetValue(userChannel, out BaseAntChannel channel))
            {
                if (Debug) Log.Debug("Closing background scan channel {Channel}", userChannel);
                // The scan handler is unhooked here because CloseAndDisposeChannel unhooks only
                // ChannelResponse.
                channel.ChannelResponseEvent -= ScanChannelResponse;
                CloseAndDisposeChannel(userChannel);
            }
        }

        /// <summary>
        /// Only logs device-level traffic. Channel events (0x40) are split by the message they
        /// answer: a close on a channel that is already closed, configuration errors shown by a
        /// non-zero event code, the extended-messages result, and unsupported requests. Version
        /// text is decoded as ASCII, and a startup message's first byte is logged as its reason.
        /// </summary>
        private void DeviceResponse(ANT_Response response)
        {
            ANT_ReferenceLibrary.ANTMessageID messageId = (ANT_ReferenceLibrary.ANTMessageID)response.responseID;

            if (Debug) Log.Debug("Device response: {ResponseId}, {MessageContent}",
                messageId,
                response.messageContents.ToHexString());

            switch (messageId)
            {
                case ANT_ReferenceLibrary.ANTMessageID.RESPONSE_EVENT_0x40:
                    switch (response.getMessageID())
                    {
                        case ANT_ReferenceLibrary.ANTMessageID.CLOSE_CHANNEL_0x4C:
                            if (Debug && response.getChannelEventCode() ==
                                ANT_ReferenceLibrary.ANTEventID.CHANNEL_IN_WRONG_STATE_0x15)
                                Log.Debug("Channel is already closed");
                            break;

                        case ANT_ReferenceLibrary.ANTMessageID.UNASSIGN_CHANNEL_0x41:
                        case ANT_ReferenceLibrary.ANTMessageID.ASSIGN_CHANNEL_0x42:
                        case ANT_ReferenceLibrary.ANTMessageID.CHANNEL_MESG_PERIOD_0x43:
                        case ANT_ReferenceLibrary.ANTMessageID.CHANNEL_SEARCH_TIMEOUT_0x44:
                        case ANT_ReferenceLibrary.ANTMessageID.CHANNEL_RADIO_FREQ_0x45:
                        case ANT_ReferenceLibrary.ANTMessageID.NETWORK_KEY_0x46:
                        case ANT_ReferenceLibrary.ANTMessageID.OPEN_CHANNEL_0x4B:
                        case ANT_ReferenceLibrary.ANTMessageID.CHANNEL_ID_0x51:
                        case ANT_ReferenceLibrary.ANTMessageID.SET_LP_SEARCH_TIMEOUT_0x63:
                        case ANT_ReferenceLibrary.ANTMessageID.LIB_CONFIG_0x6E:
                            if (Debug && (byte)response.getChannelEventCode() != 0)
                                Log.Debug(
                                    "Error {ChannelEventCode} configuring {MessageId}",
                                    response.getChannelEventCode(),
                                    response.getMessageID());
                            break;

                        case ANT_ReferenceLibrary.ANTMessageID.RX_EXT_MESGS_ENABLE_0x66:
                            if (Debug)
                            {
                                if (response.getChannelEventCode() ==
                                    ANT_ReferenceLibrary.ANTEventID.INVALID_MESSAGE_0x28)
                                {
                                    Log.Debug("Extended messages not supported in this ANT product");
                                }
                                else if ((byte)response.getChannelEventCode() != 0)
                                {
                                    Log.Debug(
                                        "Error {ChannelEventCode} configuring {MessageId}",
                                        response.getChannelEventCode(),
                                        response.getMessageID());
                                }
                                else
                                {
                                    Log.Debug("Extended messages enabled");
                                }
                            }
                            break;

                        case ANT_ReferenceLibrary.ANTMessageID.REQUEST_0x4D:
                            // error (e.g. capability not supported)
                            if (response.getChannelEventCode() ==
                                ANT_ReferenceLibrary.ANTEventID.INVALID_MESSAGE_0x28)
                            {
                                // Unlike the other cases, this one logs whenever debug logging is
                                // on, without checking the adapter debug settings.
                                Log.Debug("Requested message not supported in this ANT product");
                            }
                            break;

                        default:
                            if (Debug) Log.Debug(
                                "Unhandled response {ChannelEventCode} to message {MessageId}",
                                response.getChannelEventCode(),
                                response.getMessageID());

                            break;
                    }

                    break;

                case ANT_ReferenceLibrary.ANTMessageID.VERSION_0x3E:
                    if (Debug) Log.Debug("VERSION: {Version}",
                        Encoding.ASCII.GetString(response.messageContents));
                    break;

                case ANT_ReferenceLibrary.ANTMessageID.STARTUP_MESG_0x6F:
                    if (Debug)
                    {
                        byte reason = response.messageContents[0];
                        Log.Debug("RESET Complete, reason: {Reason}", (StartupMessage)reason);
                    }

                    break;
            }
        }

        /// <summary>
        /// Ignores errors from any device object other than the current one. On the UI thread it
        /// logs the error, and a lost connection disposes the device to NotReady, which starts the
        /// retry timer.
        /// </summary>
        private void SerialErrorHandler(ANT_Device sender, ANT_Device.serialErrorCode error, bool isCritical)
        {
            if (device != sender) return;

            Execute.OnUIThreadAsync(() =>
            {
                Log.Warn("ANT serial Error: {Error}, critical: {IsCritical}", error, isCritical);
                if (error == ANT_Device.serialErrorCode.DeviceConnectionLost) DisposeDevice(false);
            });
        }

        private void DeviceInfo()
        {
            Log.Debug(@"USB Device Description   VID: 0x{Vid:x} PID: 0x{Pid:x} Product Description: {ProductDescription} Serial String: {SerialString}",
                device.getDeviceUSBVID(),
                device.getDeviceUSBPID(),
                device.getDeviceUSBInfo().printProductDescription(),
                device.getDeviceUSBInfo().printSerialString());
        }

        private void RequestVersion()
        {
            device.requestMessage(ANT_ReferenceLibrary.RequestMessageID.VERSION_0x3E);
        }

        private void RequestCapabilities()
        {
            ANT_DeviceCapabilities cap = device.getDeviceCapabilities(500);
                        
            Log.Debug(cap.printCapabilities());
        }
        #endregion
    }
}
