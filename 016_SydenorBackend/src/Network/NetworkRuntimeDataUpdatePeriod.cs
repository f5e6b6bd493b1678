using System;
using LiteNetLib;
using MPCommon;
using MPCommon.Messages;

namespace Sydenor.Backend.Network
{
    /// <summary>
    /// Works out how runtime data for all riders fits into packets of a given MTU. High-rate
    /// packets go out every second, and the rest spread over the low-rate period.
    /// </summary>
    public class NetworkRuntimeDataUpdatePeriod
    {
        public const int HighRatePacketCount = 5;
        private const int DefaultHighRatePeriod = 1;
        /// <summary>
        /// This is the number of bytes one rider's runtime data takes inside a packet.
        /// </summary>
        private const int RuntimeDataSize = 18;
        
        public NetworkRuntimeDataUpdatePeriod()
        {
            RuntimeDataPacketHeaderSize = DeliveryMethod.Unreliable.UdpHeaderSize() + MessageType.RidersRuntimeData.HeaderSize();
            HighRatePeriod = DefaultHighRatePeriod;
        }

        private int RuntimeDataPacketHeaderSize { get; }
        /// <summary>
        /// High rate in seconds
        /// </summary>
        public int HighRatePeriod { get; }
        /// <summary>
        /// Low rate in seconds
        /// </summary>
        public int LowRatePeriod { get; private set; }

        /// <summary>
        /// Number of data in sending packet
        /// </summary>
        public int DataCountPerPacket { get; private set; }

        public void UpdateLowRatePeriod(int mtuSize, int ridersCount, int highRatePacketCount)
        {
            // Example: an MTU of 1000 with a 28-byte header gives (1000-28)/18 = 54 riders per
            // packet.
            int dataInPacketCount = (mtuSize - RuntimeDataPacketHeaderSize) / RuntimeDataSize;
            // Example: with 54 per packet, 5 high-rate packets and 400 riders, (400-270+53)/54 = 3
            // seconds. The result is never below 1 second.
            LowRatePeriod = Math.Max((ridersCount - highRatePacketCount * dataInPacketCount + dataInPacketCount - 1) / dataInPacketCount, 1);
            DataCountPerPacket = dataInPacketCount;
        }
    }
}
