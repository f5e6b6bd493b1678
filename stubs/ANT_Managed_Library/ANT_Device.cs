// Stand-in for ANT_Managed_Library.ANT_Device (the ANT+ USB stick library): one plugged-in stick
// with its channels. Nothing is sent over a radio: sensors exist only where a test or the start
// broadcasts through a channel (ANT_Channel.Broadcast). Current and Unplug are the stand-in's own.
using System;
using System.Collections.Generic;

namespace ANT_Managed_Library
{
    public class ANT_Device : IDisposable
    {
        public enum serialErrorCode
        {
            DeviceConnectionLost
        }

        // The stand-in's stick raises no device notifications.
        public enum DeviceNotificationCode
        {
        }

        // A raw message as the stick sends it; the stand-in hands out parsed responses only.
        public struct ANTMessage
        {
        }

        public delegate void dSerialErrorHandler(ANT_Device sender, serialErrorCode error, bool isCritical);

        // The stand-in's own: how many channels a stick has.
        public static byte ChannelCount { get; set; } = 8;

        // The stand-in's own: the stick opened last and not yet disposed.
        public static ANT_Device Current { get; private set; }

        private readonly ANT_Channel[] channels;
        private readonly Dictionary<byte, byte[]> networkKeys = new Dictionary<byte, byte[]>();

        public event Action<ANT_Response> deviceResponse;
        public event dSerialErrorHandler serialError;

        internal ANT_ReferenceLibrary.LibConfigFlags LibConfig { get; private set; }
        internal bool RxExtendedMessages { get; private set; }

        public ANT_Device()
        {
            if (ANT_Common.DetectedUSBDevices == 0)
                throw new InvalidOperationException("No ANT USB stick is plugged in.");
            channels = new ANT_Channel[ChannelCount];
            for (byte i = 0; i < channels.Length; i++)
                channels[i] = new ANT_Channel(this, i);
            Current = this;
        }

        public bool IsDisposed { get; private set; }

        // Closes and unassigns every channel and drops the settings.
        public void ResetSystem()
        {
            foreach (ANT_Channel channel in channels)
                channel.Reset();
            networkKeys.Clear();
            LibConfig = 0;
            RxExtendedMessages = false;
        }

        public bool setLibConfig(ANT_ReferenceLibrary.LibConfigFlags libConfigFlags, uint responseWaitTime)
        {
            LibConfig = libConfigFlags;
            return true;
        }

        public bool enableRxExtendedMessages(bool enable, uint responseWaitTime)
        {
            RxExtendedMessages = enable;
            return true;
        }

        // A network key has 8 bytes.
        public bool setNetworkKey(byte netNumber, byte[] networkKey, uint responseWaitTime)
        {
            if (networkKey == null || networkKey.Length != 8)
                return false;
            networkKeys[netNumber] = (byte[])networkKey.Clone();
            return true;
        }

        internal bool HasNetworkKey(byte netNumber) => networkKeys.ContainsKey(netNumber);

        public int getNumChannels() => channels.Length;

        public ANT_Channel getChannel(int num) => channels[num];

        // The stand-in's stick has no firmware to answer a request.
        public void requestMessage(ANT_ReferenceLibrary.RequestMessageID messageID)
        {
        }

        public ANT_DeviceCapabilities getDeviceCapabilities(uint responseWaitTime) =>
            new ANT_DeviceCapabilities((byte)channels.Length);

        // The stand-in's stick has no USB identity.
        public ushort getDeviceUSBVID() => 0;

        public ushort getDeviceUSBPID() => 0;

        public ANT_DeviceInfo getDeviceUSBInfo() => new ANT_DeviceInfo(string.Empty, string.Empty);

        // The stand-in's own: the stick is pulled out; the library reports a lost connection.
        public void Unplug()
        {
            if (ANT_Common.DetectedUSBDevices > 0)
                ANT_Common.DetectedUSBDevices--;
            serialError?.Invoke(this, serialErrorCode.DeviceConnectionLost, true);
        }

        internal void RaiseDeviceResponse(ANT_Response response) => deviceResponse?.Invoke(response);

        public void Dispose()
        {
            if (IsDisposed)
                return;
            foreach (ANT_Channel channel in channels)
                channel.Reset();
            IsDisposed = true;
            if (Current == this)
                Current = null;
        }
    }
}
