using System;

namespace Sydenor.Backend.Device.Ant.HwInterface
{
    /// <summary>
    /// The ANT radio of this platform: scanning for sensors, one channel per connected sensor,
    /// and the data that sensors send and receive.
    /// </summary>
    public interface IAntHwInterface : IDisposable
    {
        AntState AntState { get; }

        bool IsDisposed { get; }

        event AntStateChangedCallback AntStateChangedEvent;

        event ChannelResponseCallback ChannelResponseEvent;

        bool StartScan(ChannelDiscoveredCallback callback);

        void StopScan();

        AntChannelId GetChannelId(string address);

        ChannelConfiguration ConnectChannel(AntChannelId channelId, ChannelConnectedCallback callback);

        void ReleaseChannel(ChannelConfiguration config);

        bool WriteData(ChannelConfiguration config, byte[] data, WriteDataCallback writeDataCallback = null);
    }
}
