// Stand-in for WclBleWatcher (the Windows Bluetooth LE library, a device library): scans for
// advertising devices. The devices that advertise are the devices file's Bluetooth LE devices and
// those a test or the start adds (AddDevice); an active watcher reports each device when it starts
// scanning and when the device is added: an info packet (address, name, connectable undirected),
// then one packet per service UUID. Connecting goes to the project's native plug-in, not here.
// InfoPacketReceived takes a method (sender, address, timestamp, rssi, name, packetType, flags)
// whose packetType is the caller's enum of the advertisement types, so it is kept as a Delegate.
using System;
using System.Collections.Generic;
using System.Linq;

public class WclBleWatcher : IDisposable
{
    private const int ConnectableUndirected = 0;
    private const byte GeneralDiscoverableMode = 1 << 1;

    private static readonly List<WclBleWatcher> activeWatchers = new List<WclBleWatcher>();
    private static readonly Dictionary<long, (string name, sbyte rssi, Guid[] services)> devices =
        new Dictionary<long, (string, sbyte, Guid[])>();

    public Delegate InfoPacketReceived;
    public Action<object, long, long, sbyte, Guid> UuidPacketReceived;
    public Action<object, long, long, sbyte, byte[]> ManufactureDataReceived;
    public Action<object, long, long, sbyte, byte[]> ServiceDataReceived;

    public bool Active { get; private set; }

    // Makes a device advertise: active watchers report it at once, others when they start.
    public static void AddDevice(long address, string name, sbyte rssi, params Guid[] services)
    {
        WclBleWatcher[] watchers;
        lock (devices)
        {
            devices[address] = (name, rssi, services ?? new Guid[0]);
            watchers = activeWatchers.ToArray();
        }

        foreach (var watcher in watchers)
            watcher.Report(address, name, rssi, services ?? new Guid[0]);
    }

    public static void RemoveDevice(long address)
    {
        lock (devices)
        {
            devices.Remove(address);
        }
    }

    public int StartScan(IntPtr radio)
    {
        if (radio == IntPtr.Zero)
            throw new ArgumentException("The radio is not open", nameof(radio));

        KeyValuePair<long, (string name, sbyte rssi, Guid[] services)>[] advertising;
        var file = DevicesFile.Load()?.Ble ?? new List<DevicesFile.BleDeviceEntry>();
        lock (devices)
        {
            foreach (var device in file)
                devices[Convert.ToInt64(device.Address.Replace(":", ""), 16)] =
                    (device.Name, device.Rssi, device.Services.Select(ServiceUuid).ToArray());
            Active = true;
            if (!activeWatchers.Contains(this))
                activeWatchers.Add(this);
            advertising = devices.ToArray();
        }

        foreach (var device in advertising)
            Report(device.Key, device.Value.name, device.Value.rssi, device.Value.services);
        return WclBleErrors.Success;
    }

    public int StopScan()
    {
        lock (devices)
        {
            Active = false;
            activeWatchers.Remove(this);
        }

        return WclBleErrors.Success;
    }

    public void Dispose()
    {
        StopScan();
        InfoPacketReceived = null;
        UuidPacketReceived = null;
        ManufactureDataReceived = null;
        ServiceDataReceived = null;
    }

    // A service UUID in full, or in the 16-bit short form on the Bluetooth base UUID.
    private static Guid ServiceUuid(string uuid) =>
        Guid.Parse(uuid.Length == 4 ? $"0000{uuid}-0000-1000-8000-00805f9b34fb" : uuid);

    private void Report(long address, string name, sbyte rssi, Guid[] services)
    {
        var timestamp = DateTime.UtcNow.Ticks;
        var info = InfoPacketReceived;
        if (info != null)
        {
            var parameters = info.Method.GetParameters();
            var packetType = parameters.Length > 5 && parameters[5].ParameterType.IsEnum
                ? Enum.ToObject(parameters[5].ParameterType, ConnectableUndirected)
                : (object)ConnectableUndirected;
            info.DynamicInvoke(this, address, timestamp, rssi, name, packetType, GeneralDiscoverableMode);
        }

        foreach (var service in services)
            UuidPacketReceived?.Invoke(this, address, timestamp, rssi, service);
    }
}
