/*
 * Presents a WFTNP TCP client as a BLE hardware interface, so code written against
 * BaseBleHwInterface can connect, discover, read, write and subscribe over TCP. Each Do* operation
 * starts the matching asynchronous client call and reports the result through its callback, mostly
 * queued onto the UI thread through the platform provider. Client status changes are mapped to
 * BleState. Characteristic notifications are forwarded as read events, but only for
 * characteristics recorded after a successful subscribe. Disconnect and release empty that record,
 * and scanning is not offered.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.WahooFtnp.Model;
using Sydenor.Backend.Device.WahooFtnp.Tcp.Model;
using Sydenor.Backend.Network.Tcp.Model;
using PeldaRia.Utils.Threading;

namespace Sydenor.Backend.Device.WahooFtnp.Tcp
{
    public class WftnpBleHwInterfaceWrapper : BaseBleHwInterface
    {
        private readonly IWftnpClient client;
        private readonly IPlatformProvider platformProvider;
        /// <summary>
        /// Holds the characteristics with notifications enabled, keyed by id, and the notification
        /// handler drops any id not in it. Entries are added from client completion callbacks and
        /// read from the notification event.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, BleCharacteristicInfo> characteristicInfos = new ConcurrentDictionary<Guid, BleCharacteristicInfo>();
        public WftnpBleHwInterfaceWrapper(IWftnpClient client, IPlatformProvider platformProvider)
        {
            this.client = client;
            this.platformProvider = platformProvider;
            this.client.CharacteristicNotificationReceived += ClientOnCharacteristicNotificationReceived;
            this.client.StatusChanged += ClientOnStatusChanged;
            // BleState starts as On before any connection; later values come from status events
            // and from the connect, disconnect and release paths.
            BleState = Ble.BleState.On;
        }
        private void ClientOnStatusChanged(object sender, TcpClientStatusEventArgs e)
        {
            // The state is converted on the event's thread, but the assignment is queued onto the
            // UI thread.
            var state = ConvertState(e.StatusChange.Status);
            platformProvider.BeginOnUIThread(() =>
            {
                BleState = state;
            });
        }
        /// <summary>
        /// Connected and Available give On, Disconnected and Discovered give Off, Connecting gives
        /// Reseting, Disconnecting and Unavailable give Unavailable, and any other value gives
        /// Unknown.
        /// </summary>
        private static BleState ConvertState(TcpClientConnectionStatusType state)
        {
            switch (state)
            {
                case TcpClientConnectionStatusType.Disconnected:
                    return Ble.BleState.Off;
                case TcpClientConnectionStatusType.Connected:
                    return Ble.BleState.On;
                case TcpClientConnectionStatusType.Connecting:
                    return Ble.BleState.Reseting;
                case TcpClientConnectionStatusType.Disconnecting:
                    return Ble.BleState.Unavailable;
                case TcpClientConnectionStatusType.Available:
                    return Ble.BleState.On;
                case TcpClientConnectionStatusType.Unavailable:
                    return Ble.BleState.Unavailable;
                case TcpClientConnectionStatusType.Discovered:
                    return Ble.BleState.Off;
                default:
                    return Ble.BleState.Unknown;
            }
        }
        private void ClientOnCharacteristicNotificationReceived(object sender, WftnpCharacteristicNotificationEventArgs e)
        {
            // A null event args or a null notification is ignored instead of raising.
            var notification = e?.Notification;
            if (notification == null) return;

            // Only subscribed ids are forwarded, and the instance passed to
            // DoSubscribeCharacteristic is reused as the event's characteristic.
            if (!characteristicInfos.TryGetValue(notification.CharacteristicId, out var characteristicInfo)) return;
            {
                platformProvider.BeginOnUIThread(() =>
                {
                    // A notification is raised as a successful characteristic read that carries
                    // the pushed bytes.
                    SafeInvoke(characteristicReadEvent, this, characteristicInfo, new BleResponse<byte[]>
                    {
                        Data = notification.Data,
                        IsSuccess = true
                    });
                });
            }
        }
        #region Overrides of BaseBleHwInterface
        protected override void DoDispose()
        {
            // The handlers are detached before the client is disposed.
            client.CharacteristicNotificationReceived -= ClientOnCharacteristicNotificationReceived;
            client.StatusChanged -= ClientOnStatusChanged;
            client.Dispose();
        }
        protected override void DoScanForPeripheralsWithServices(List<Guid> serviceUuid, PeripheralDiscoveredCallback callback)
        {
            // Peripherals are not scanned for; one is built from an address through
            // DoGetPeripheral.
            throw new NotSupportedException();
        }
        protected override void DoStopScan()
        {
            throw new NotSupportedException();
        }
        protected override BlePeripheralInfo DoGetPeripheral(string address)
        {
            // An empty address gives null. A malformed one, such as one with no port, makes the
            // WftnpBlePeripheralInfo constructor throw FormatException. The name is left null.
            return string.IsNullOrEmpty(address) ? null : new WftnpBlePeripheralInfo(address, null);
        }
        protected override void DoConnectPeripheral(BlePeripheralInfo peripheral, PeripheralConnectedCallback callback)
        {
            // Any other peripheral type fails at once, and this callback runs on the caller's
            // thread rather than the UI thread.
            if (!(peripheral is WftnpBlePeripheralInfo ftnp))
            {
                callback.Invoke(this, peripheral, new BleResponse
                {
                    IsSuccess = false,
                    Error = new BleHwInterfaceError("Not supported peripheral")
                });
                return;
            }

            // The IP is passed as text. On failure BleState is forced to Off before the callback;
            // on success BleState is left to the status events.
            client.ConnectAsync(ftnp.IpAddress.ToString(), ftnp.Port).AsyncCall((exception, s) =>
            {
                platformProvider.BeginOnUIThread(() =>
                {
                    BleState = Ble.BleState.Off;

                    callback.Invoke(this, peripheral, new BleResponse
                    {
                        IsSuccess = false,
                        Error = new BleHwInterfaceError(exception.Message)
                    });
                });
            }, () =>
            {
                platformProvider.BeginOnUIThread(() =>
                {
                    callback.Invoke(this, peripheral, new BleResponse
                    {
                        IsSuccess = true
                    });
                });
            });
        }
        protected override void DoReleasePeripheral(BlePeripheralInfo peripheral)
        {
            // The client is disposed, not just disconnected, and BleState is set on the calling
            // thread without going through the UI thread.
            client.Dispose();
            characteristicInfos.Clear();
            BleState = Ble.BleState.Unknown;
        }
        protected override void DoDisconnectPeripheral(BlePeripheralInfo peripheral, PeripheralDisconnectedCallback callback)
        {
            try
            {
                // This runs synchronously; if Disconnect throws, the subscriptions stay recorded
                // and BleState is unchanged.
                client.Disconnect();
                characteristicInfos.Clear();

                // The success callback fires before BleState is set to Off, so a handler reading
                // BleState may still see the earlier value.
                callback.Invoke(this, peripheral, new BleResponse
                {
                    IsSuccess = true
                });

                BleState = Ble.BleState.Off;
            }
            catch (Exception e)
            {
                callback.Invoke(this, peripheral, new BleResponse
                {
                    IsSuccess = false,
                    Error = new BleHwInterfaceError(e.Message)
                });
            }
        }
        protected override void DoDiscoverServices(BlePeripheralInfo peripheral, ServicesDiscoveredCallback callback)
        {
            // On failure the callback still gets an empty list instead of null Data.
            client.GetServicesAsync().AsyncCall((exception, s) =>
            {
                platformProvider.BeginOnUIThread(() =>
                {
                    callback.Invoke(this, peripheral, new BleResponse<List<BleServiceInfo>>
                    {
                        IsSuccess = false,
                        Error = new BleHwInterfaceError(exception.Message),
                        Data = new List<BleServiceInfo>()
                    });
                });
            }, guids =>
            {
                // The list is built on the completion thread; only the callback is queued to the
                // UI thread.
                var serviceList = guids.Select(g => new WftnpBleServiceInfo(g, peripheral)).OfType<BleServiceInfo>().ToList();

                platformProvider.BeginOnUIThread(() =>
                {
                    callback.Invoke(this, peripheral, new BleResponse<List<BleServiceInfo>>
                    {
                        IsSuccess = true,
                        Data = serviceList
                    });
                });
            });
        }
        protected override void DoDiscoverCharacteristic(BleServiceInfo service, CharacteristicsDiscoveredCallback callback)
        {
            client.GetServiceCharacteristicsAsync(service.Id).AsyncCall((exception, s) =>
                {
                    platformProvider.BeginOnUIThread(() =>
                    {
                        callback.Invoke(this, service, new BleResponse<List<BleCharacteristicInfo>>
                        {
                            IsSuccess = false,
                            Error = new BleHwInterfaceError(exception.Message),
                            Data = new List<BleCharacteristicInfo>()
                        });
                    });
                }, response =>
                {
                    // Each reported characteristic becomes a WftnpBleCharacteristicInfo bound to
                    // this service, with its type flags translated by
                    // ToBleCharacteristicProperties; OfType only widens the element type.
                    var characteristics = response.Characteristics.Select(g => new WftnpBleCharacteristicInfo(g.Id, service, ToBleCharacteristicProperties(g.Type))).OfType<BleCharacteristicInfo>().ToList();
                    platformProvider.BeginOnUIThread(() =>
                    {
                        callback.Invoke(this, service, new BleResponse<List<BleCharacteristicInfo>>
                        {
                            IsSuccess = true,
                            Data = characteristics
                        });
                    });
                });
        }
        private static BleCharacteristicProperties ToBleCharacteristicProperties(CharacteristicType type)
        {
            // Starts with no flags and adds one property for each matching type flag: Read|Notify
            // gives Read|Notify. Type flags other than Read, Write and Notify are dropped, and a
            // type with none of them gives 0.
            var props = (BleCharacteristicProperties)0;

            if (type.HasFlag(CharacteristicType.Read))
            {
                props |= BleCharacteristicProperties.Read;
            }

            if (type.HasFlag(CharacteristicType.Write))
            {
                props |= BleCharacteristicProperties.Write;
            }

            if (type.HasFlag(CharacteristicType.Notify))
            {
                props |= BleCharacteristicProperties.Notify;
            }

            return props;
        }
        protected override void DoReadCharacteristic(BleCharacteristicInfo characteristic, CharacteristicReadCallback callback)
        {
            client.ReadCharacteristicAsync(characteristic.Id).AsyncCall((exception, s) =>
            {
                platformProvider.BeginOnUIThread(() =>
                {
                    callback.Invoke(this, characteristic, new BleResponse<byte[]>
                    {
                        IsSuccess = false,
                        Error = new BleHwInterfaceError(exception.Message),
                        Data = Array.Empty<byte>()
                    });
                });
            }, response =>
            {
                platformProvider.BeginOnUIThread(() =>
                {
                    callback.Invoke(this, characteristic, new BleResponse<byte[]>
                    {
                        IsSuccess = true,
                        Data = response.Data
                    });
                });
            });
        }
        protected override bool DoWriteCharacteristic(BleCharacteristicInfo characteristic, byte[] data, BleCharacteristicWriteType writeType, CharacteristicWroteCallback callback)
        {
            // Returns true at once, before the write finishes; the outcome arrives only through
            // the callback.
            client.WriteCharacteristicAsync(characteristic.Id, data).AsyncCall((exception, s) =>
            {
                platformProvider.BeginOnUIThread(() =>
                {
                    callback.Invoke(this, characteristic, new BleResponse<BleCharacteristicWriteType>
                    {
                        IsSuccess = false,
                        Error = new BleHwInterfaceError(exception.Message)
                    });
                });
            }, () =>
            {
                platformProvider.BeginOnUIThread(() =>
                {
                    // Success always reports WriteWithoutResponse, whatever writeType was
                    // requested; writeType is never passed to the client.
                    callback.Invoke(this, characteristic, new BleResponse<BleCharacteristicWriteType>
                    {
                        IsSuccess = true,
                        Data = BleCharacteristicWriteType.WriteWithoutResponse
                    });
                });
            });
            return true;
        }
        protected override void DoSubscribeCharacteristic(BleCharacteristicInfo characteristicInfo, CharacteristicNotificationEnabledCallback callback)
        {
            // The flag is always true, so this path only enables notifications.
            client.EnableNotificationsAsync(characteristicInfo.Id, true).AsyncCall((exception, s) =>
            {
                platformProvider.BeginOnUIThread(() =>
                {
                    callback.Invoke(this, characteristicInfo, new BleResponse
                    {
                        IsSuccess = false,
                        Error = new BleHwInterfaceError(exception.Message)
                    });
                });
            }, () =>
            {
                // The entry is recorded only after the client confirms, and before the callback is
                // queued; TryAdd keeps the existing entry if the id is already present.
                characteristicInfos.TryAdd(characteristicInfo.Id, characteristicInfo);
                platformProvider.BeginOnUIThread(() =>
                {
                    callback.Invoke(this, characteristicInfo, new BleResponse
                    {
                        IsSuccess = true
                    });
                });
            });
        }
        #endregion
    }
}
