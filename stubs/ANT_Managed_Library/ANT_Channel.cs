// Stand-in for ANT_Managed_Library.ANT_Channel (the ANT+ USB stick library): one channel of a
// stick. Once assigned, given an id and opened, it receives what a sensor with a matching id
// broadcasts (Broadcast, the stand-in's own entry for a test or the start), formatted as the stick
// formats it: the channel number, the 8 data bytes, then the extended data that the stick's
// settings ask for. Acknowledged data goes to AcknowledgedDataHandler, else to the devices file's
// sensor with the channel's id.
using System;
using System.Collections.Generic;

namespace ANT_Managed_Library
{
    public class ANT_Channel : IDisposable
    {
        private readonly ANT_Device device;
        private readonly byte channelNumber;

        private bool assigned;
        private byte network;
        private ushort deviceNumber;
        private byte deviceType;
        private byte transmissionType;

        public event Action<ANT_Response> channelResponse;

        internal ANT_Channel(ANT_Device device, byte channelNumber)
        {
            this.device = device;
            this.channelNumber = channelNumber;
        }

        public bool IsOpen { get; private set; }

        public byte ChannelType { get; private set; }

        public byte RadioFrequency { get; private set; }

        public ushort ChannelPeriod { get; private set; }

        // The stand-in's own: the sensor on this channel; given the data sent, it answers whether it
        // acknowledged them. With none, the devices file's sensor with the channel's id acknowledges,
        // and with no such sensor nothing does.
        public Func<byte[], bool> AcknowledgedDataHandler { get; set; }

        public bool assignChannel(ANT_ReferenceLibrary.ChannelType channelTypeByte, byte networkNumber, uint responseWaitTime)
        {
            if (device.IsDisposed || assigned || !device.HasNetworkKey(networkNumber))
                return false;
            ChannelType = (byte)channelTypeByte;
            network = networkNumber;
            assigned = true;
            return true;
        }

        public bool assignChannelExt(ANT_ReferenceLibrary.ChannelType channelTypeByte, byte networkNumber,
            ANT_ReferenceLibrary.ChannelTypeExtended channelTypeExtended, uint responseWaitTime) =>
            assignChannel(channelTypeByte, networkNumber, responseWaitTime);

        public bool setChannelID(ushort deviceNumber, bool pairingEnabled, byte deviceTypeID, byte transmissionTypeID, uint responseWaitTime)
        {
            if (!assigned)
                return false;
            this.deviceNumber = deviceNumber;
            deviceType = (byte)(deviceTypeID | (pairingEnabled ? 0x80 : 0));
            transmissionType = transmissionTypeID;
            return true;
        }

        public bool setChannelFreq(byte RFFreqOffset, uint responseWaitTime)
        {
            if (!assigned)
                return false;
            RadioFrequency = RFFreqOffset;
            return true;
        }

        public bool setChannelPeriod(ushort messagePeriod, uint responseWaitTime)
        {
            if (!assigned)
                return false;
            ChannelPeriod = messagePeriod;
            return true;
        }

        public bool setLowPrioritySearchTimeout(byte lowPriorityTimeout, uint responseWaitTime) => assigned;

        public bool setChannelSearchTimeout(byte searchTimeout, uint responseWaitTime) => assigned;

        public bool openChannel(uint responseWaitTime)
        {
            if (!assigned || device.IsDisposed)
                return false;
            IsOpen = true;
            return true;
        }

        public bool closeChannel() => closeChannel(0);

        public bool closeChannel(uint responseWaitTime)
        {
            bool wasOpen = IsOpen;
            IsOpen = false;
            return wasOpen;
        }

        public bool unassignChannel() => unassignChannel(0);

        public bool unassignChannel(uint responseWaitTime)
        {
            if (IsOpen || !assigned)
                return false;
            assigned = false;
            return true;
        }

        // Waits for the sensor's acknowledgement; fails when the channel is not open or nothing
        // acknowledges.
        public ANT_ReferenceLibrary.MessagingReturnCode sendAcknowledgedData(byte[] data, uint ackWaitTime)
        {
            if (!IsOpen || data == null || data.Length != 8)
                return ANT_ReferenceLibrary.MessagingReturnCode.Fail;
            AntSensor sensor = device.SensorFor(deviceNumber, deviceType, transmissionType);
            Func<byte[], bool> handler = AcknowledgedDataHandler ?? (sensor != null ? sensor.Acknowledge : (Func<byte[], bool>)null);
            return handler != null && handler((byte[])data.Clone())
                ? ANT_ReferenceLibrary.MessagingReturnCode.Pass
                : ANT_ReferenceLibrary.MessagingReturnCode.Fail;
        }

        // The stand-in's own: a sensor in range with this id broadcasts an 8-byte data page. The
        // channel receives it when it is open and its id matches (0 in a field of the channel's id
        // matches any value).
        public bool Broadcast(ushort sensorDeviceNumber, byte sensorDeviceType, byte sensorTransmissionType, byte[] page, sbyte rssi = -60)
        {
            if (page == null || page.Length != 8)
                throw new ArgumentException("A data page has 8 bytes.", nameof(page));
            if (!IsOpen ||
                (deviceNumber != 0 && deviceNumber != sensorDeviceNumber) ||
                ((deviceType & 0x7F) != 0 && (deviceType & 0x7F) != (sensorDeviceType & 0x7F)) ||
                (transmissionType != 0 && transmissionType != sensorTransmissionType))
                return false;

            byte[] id = { (byte)sensorDeviceNumber, (byte)(sensorDeviceNumber >> 8), sensorDeviceType, sensorTransmissionType };
            var contents = new List<byte> { channelNumber };
            byte responseId = (byte)ANT_ReferenceLibrary.ANTMessageID.BROADCAST_DATA_0x4E;
            ANT_ReferenceLibrary.LibConfigFlags flags = device.LibConfig;
            if (flags != 0)
            {
                contents.AddRange(page);
                contents.Add((byte)flags);
                if ((flags & ANT_ReferenceLibrary.LibConfigFlags.MESG_OUT_INC_DEVICE_ID_0x80) != 0)
                    contents.AddRange(id);
                if ((flags & ANT_ReferenceLibrary.LibConfigFlags.MESG_OUT_INC_RSSI_0x40) != 0)
                    contents.AddRange(new byte[] { 0x20, (byte)rssi, 0 });
            }
            else if (device.RxExtendedMessages)
            {
                responseId = (byte)ANT_ReferenceLibrary.ANTMessageID.EXT_BROADCAST_DATA_0x5D;
                contents.AddRange(id);
                contents.AddRange(page);
            }
            else
            {
                contents.AddRange(page);
            }

            channelResponse?.Invoke(new ANT_Response(channelNumber, DateTime.Now, responseId, contents.ToArray()));
            return true;
        }

        internal void Reset()
        {
            IsOpen = false;
            assigned = false;
        }

        public void Dispose()
        {
            channelResponse = null;
        }
    }
}
