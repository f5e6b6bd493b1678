// Stand-in for ANT_Managed_Library.ANT_Device (the ANT+ USB stick library): one plugged-in stick
// with its channels. Nothing is sent over a radio: the sensors it hears are those of the devices file
// (AntSensor), each sending its next page to every channel each message period (4 Hz), and those a
// test or the start broadcasts through a channel (ANT_Channel.Broadcast). Current and Unplug are the
// stand-in's own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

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
        private readonly List<AntSensor> sensors = new List<AntSensor>();
        private readonly Timer radio;

        public event Action<ANT_Response> deviceResponse;
        public event dSerialErrorHandler serialError;

        internal ANT_ReferenceLibrary.LibConfigFlags LibConfig { get; private set; }
        internal bool RxExtendedMessages { get; private set; }

        public ANT_Device()
        {
            if (ANT_Common.getNumDetectedUSBDevices() == 0)
                throw new InvalidOperationException("No ANT USB stick is plugged in.");
            channels = new ANT_Channel[ChannelCount];
            for (byte i = 0; i < channels.Length; i++)
                channels[i] = new ANT_Channel(this, i);
            Current = this;
            foreach (DevicesFile.AntSensorEntry entry in DevicesFile.Load()?.Ant ?? new List<DevicesFile.AntSensorEntry>())
            {
                AntSensor sensor = AntSensor.Create(entry);
                if (sensor != null)
                    sensors.Add(sensor);
            }

            int period = (int)(AntSensor.MessagePeriod * 1000);
            if (sensors.Count > 0)
                radio = new Timer(_ => Receive(), null, period, period);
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

        // The sensor with a channel's id (0 in a field matches any value).
        internal AntSensor SensorFor(ushort deviceNumber, byte deviceType, byte transmissionType) =>
            sensors.FirstOrDefault(sensor =>
                (deviceNumber == 0 || deviceNumber == sensor.DeviceNumber) &&
                ((deviceType & 0x7F) == 0 || (deviceType & 0x7F) == sensor.DeviceType) &&
                (transmissionType == 0 || transmissionType == sensor.TransmissionType));

        // One message period: every sensor's next page, to every channel.
        private void Receive()
        {
            lock (sensors)
            {
                if (IsDisposed)
                    return;
                foreach (AntSensor sensor in sensors)
                {
                    byte[] page = sensor.NextPage();
                    foreach (ANT_Channel channel in channels)
                        channel.Broadcast(sensor.DeviceNumber, sensor.DeviceType, sensor.TransmissionType, page);
                }
            }
        }

        internal void RaiseDeviceResponse(ANT_Response response) => deviceResponse?.Invoke(response);

        public void Dispose()
        {
            if (IsDisposed)
                return;
            radio?.Dispose();
            lock (sensors)
            {
                foreach (ANT_Channel channel in channels)
                    channel.Reset();
                IsDisposed = true;
            }

            if (Current == this)
                Current = null;
        }
    }
}
