/*
 * Logs the hardware identity of BLE and WFTNP devices once their connection settles. A connect, or
 * an identity change while connected, arms a per-address SettleTimer. When the timer fires, Report
 * logs the latest info unless its identity matches the last one logged for that address. A
 * disconnect forgets the connected info and cancels the timer. Dispose cancels every timer and
 * makes later events no-ops.
 */
using System;
using System.Collections.Generic;
using NLog;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Extensions;
using Sydenor.Backend.Utils;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Logging
{
    /// <summary>
    /// Telemetry reporter for device hardware info
    /// </summary>
    public class DeviceInfoTelemetryReporter : IDeviceInfoTelemetryReporter, IDisposable
    {
        /// <summary>
        /// Name of the logger used when none is injected.
        /// </summary>
        private const string TelemetryLoggerName = "Telemetry.DeviceInfo";

        /// <summary>
        /// Delay between connection stabilization and telemetry report
        /// </summary>
        private static readonly TimeSpan DefaultSettleDelay = TimeSpan.FromSeconds(5);

        private readonly ILogger telemetryLog;
        private readonly TimeSpan settleDelay;

        /// <summary>
        /// Dictionary containing the currently connected device data per connection address
        /// </summary>
        private readonly Dictionary<string, DeviceInfo> connected = new Dictionary<string, DeviceInfo>();
        /// <summary>
        /// Last logged info per address. It survives disconnects and Dispose, so reconnecting with
        /// an unchanged identity logs nothing.
        /// </summary>
        private readonly Dictionary<string, DeviceInfo> lastReported = new Dictionary<string, DeviceInfo>();
        /// <summary>
        /// One settle timer per address, created on first use and reused afterwards.
        /// </summary>
        private readonly Dictionary<string, SettleTimer> timers = new Dictionary<string, SettleTimer>();

        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInfoTelemetryReporter"/> class.
        /// </summary>
        /// <param name="telemetryLog">Logger for telemetry</param>
        /// <param name="settleDelay">Delay between connection and report. Default is 5 seconds</param>
        public DeviceInfoTelemetryReporter(ILogger telemetryLog = null, TimeSpan? settleDelay = null)
        {
            this.telemetryLog = telemetryLog ?? SydenorLogger.GetLogger(TelemetryLoggerName);
            this.settleDelay = settleDelay ?? DefaultSettleDelay;
        }

        /// <inheritdoc/>
        public void ConnectionStatusChanged(DeviceInfo deviceInfo, DeviceConnectionStatus status)
        {
            if (disposed || !IsTrackedInterface(deviceInfo.Interface))
            {
                return;
            }

            var address = deviceInfo.Address;

            // Every status other than Connected is treated as a disconnect. A repeated Connected
            // re-arms the timer.
            if (status == DeviceConnectionStatus.Connected)
            {
                connected[address] = deviceInfo;
                Arm(address);
            }
            else
            {
                connected.Remove(address);

                if (timers.TryGetValue(address, out var timer))
                {
                    timer.Cancel();
                }
            }
        }

        /// <inheritdoc/>
        public void DeviceInfoChanged(DeviceInfo deviceInfo)
        {
            // Info for addresses that are not currently connected is dropped.
            if (disposed || !connected.TryGetValue(deviceInfo.Address, out var currentInfo))
            {
                return;
            }

            // The stored info is always replaced, but only an identity change re-arms. A rename
            // alone updates the stored info quietly, because Name is not part of the identity
            // comparison.
            connected[deviceInfo.Address] = deviceInfo;

            if (!currentInfo.HasSameIdentity(deviceInfo))
            {
                Arm(deviceInfo.Address);
            }
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            disposed = true;

            foreach (var timer in timers.Values)
            {
                timer.Cancel();
            }

            timers.Clear();
        }

        /// <summary>
        /// The report callback captures the address, so it reads whatever info is connected when it
        /// fires.
        /// </summary>
        private void Arm(string address)
        {
            if (!timers.TryGetValue(address, out var timer))
            {
                timer = new SettleTimer(nameof(DeviceInfoTelemetryReporter), () => address, settleDelay, () => Report(address));
                timers[address] = timer;
            }

            timer.Arm();
        }

        /// <summary>
        /// Logs the info connected at firing time, not the info that armed the timer, and does
        /// nothing if the device disconnected in between.
        /// </summary>
        internal void Report(string address)
        {
            if (!connected.TryGetValue(address, out var info))
            {
                return;
            }

            // Skip if the value hasn't changed since last report
            if (lastReported.TryGetValue(address, out var reported) && reported.HasSameIdentity(info))
            {
                return;
            }

            // The info is recorded before logging, so the next identical identity is skipped.
            lastReported[address] = info;
            telemetryLog.Info(
                "Device info [Name: {DeviceName}, Interface: {Interface}, Address: {Address}, Manufacturer: {Manufacturer}, Model: {Model}, FW: {FwRevision}, SW: {SwRevision}, HW: {HwRevision}, Serial: {SerialNumber}]",
                info.Name,
                info.Interface,
                info.Address,
                info.Manufacturer,
                info.ModelNumber,
                info.FwRevision,
                info.SwRevision,
                info.HwRevision,
                info.SerialNumber);
        }

        /// <summary>
        /// Only these two interfaces are tracked; events from any other interface are ignored.
        /// </summary>
        private static bool IsTrackedInterface(ConnectionInterface connectionInterface) =>
            connectionInterface == ConnectionInterface.BLE || connectionInterface == ConnectionInterface.WFTNP;
    }
}
