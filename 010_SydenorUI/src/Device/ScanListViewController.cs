/*
 * Keeps a scanned-device list for one device source type and turns a row choice into that type's
 * source device. Discovery and info-change messages add or refresh DeviceInfo entries in the
 * view's data source. Devices that lack the type are held back until ShowAllDevices releases them.
 * Picking a row creates a device through the adapter: a connected one is assigned at once,
 * otherwise it becomes the pending connection, settled by a later status message,
 * CancelConnectingToDevice or destruction, each of which reports to analytics. SetSourceType must
 * run before Start fetches the view, because Start hands the type to the view.
 */
using Sydenor.Backend.DeviceSet;
using System.Collections.Generic;
using Sydenor.Backend;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Messages;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Device;
using Sydenor.UI.Device.Extensions;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.UI.Controller;
using PeldaRia.Utils.Clocks;
using Caliburn.Micro;
using Sydenor.Backend.Device.Analytics;
using Sydenor.Backend.Device.Extensions;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.RemoteControl;
using Sydenor.Backend.Device.Ant.HwInterface;
using PeldaRia.UI.ListView;
using PeldaRia.Utils.Threading;
using System;
using System.Linq;
using UnityEngine;

namespace Sydenor.UI.Device
{
    public class ScanListViewController : ViewController, IHandle<DeviceDiscoveredMessage>, IHandle<DeviceConnectionStatusChangedMessage>,
        IHandle<DeviceInfoChangedMessage>
    {
        /// <summary>
        /// One Id for every warning toast shown here, so OnDestroy can hide whichever is up with a
        /// single call.
        /// </summary>
        private const string NotificationToastId = nameof(ScanListViewController) + "NotificationToast";

        private DeviceSetManager deviceSetManager;
        private ISensorAnalyticsManager sensorAnalyticsManager;
        private ScanListView view;
        private DeviceSourceType type;

        // Boolean if we should filter devices accordingly to our type, if i.e. heart rate monitor is selected and we get speed and cadence then filter
        private bool applyDeviceFilter = true;
        // Adding devices that are not supported for the selected type and are ignored to this set. When selecting a different type we go trough it can check for a possible update
        private readonly ISet<DeviceInfo> ignoredDevices = new HashSet<DeviceInfo>();
        /// <summary>
        /// Time of the last visible-row refresh, compared against Clock in Update.
        /// </summary>
        private TimeSpan updateVisibleItemsTimestamp;

        /// <summary>
        /// Device created by ItemSelected that was not yet connected; while it is non-null, newly
        /// listed devices do not reselect the assigned source row.
        /// </summary>
        private BaseDevice pendingConnectionDevice;

        /// <summary>
        /// Raised with the pending device and Connecting when an attempt starts, and with null plus
        /// Connected, Failed or Canceled when it ends.
        /// </summary>
        public event Action<BaseDevice, DeviceConnectionChangeReason> OnConnectingDeviceChanged;

        /// <summary>
        /// Null until Start assigns view, so handlers use a null check here to tell whether the
        /// list is ready; the cast requires the view's data source to be a
        /// ScannedDevicesDataSource.
        /// </summary>
        private IList<DeviceInfo> Data => view != null ? ((ScannedDevicesDataSource)view.DataSource).Data : null;

        public bool ReadyToReceiveDeviceInfoData { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            deviceSetManager = IoC.Get<DeviceSetManager>();
            sensorAnalyticsManager = IoC.Get<ISensorAnalyticsManager>();
        }

        protected override void Start()
        {
            base.Start();

            view = GetComponent<ScanListView>();
            view.SetSourceType(type);

            // Set last, after the view exists and has received the type.
            ReadyToReceiveDeviceInfoData = true;
        }

        protected override void OnDestroy()
        {
            Toast.Hide(NotificationToastId);

            // Destroying the controller mid-attempt is reported to analytics as a user cancel; no
            // OnConnectingDeviceChanged event is raised here.
            if (pendingConnectionDevice != null)
            {
                LogDeviceConnectedByUser(pendingConnectionDevice, type, false, true);
            }

            pendingConnectionDevice = null;

            base.OnDestroy();
        }

        /// <summary>
        /// Turns the type filter off for the rest of this controller's life and moves every
        /// held-back device into the list, with one reload per device.
        /// </summary>
        public void ShowAllDevices()
        {
            applyDeviceFilter = false;
            foreach (DeviceInfo i in ignoredDevices)
                AddDiscoveredDeviceToList(i);
            ignoredDevices.Clear();
        }

        private void Update()
        {
            // Update runs every frame; this limits row refreshes (name, manufacturer, signal,
            // selection) to about twice a second.
            if (Clock.SecondsSince(updateVisibleItemsTimestamp) > 0.5)
            {
                view.UpdateVisibleItems();
                updateVisibleItemsTimestamp = Clock.Now;
            }
        }

        public void SetSourceType(DeviceSourceType value)
        {
            // The view receives the type once, in Start, so a later change would leave it showing
            // the old type.
            if (view != null)
                throw new InvalidOperationException($"{nameof(DeviceSourceType)} must be set before {nameof(view)} is initialized");

            type = value;
        }

        /// <summary>
        /// Appends and reloads, then reselects the assigned source's row unless a connection
        /// attempt is pending, so the user's pick is not overridden.
        /// </summary>
        private void AddDiscoveredDeviceToList(DeviceInfo info)
        {
            Data.Add(info);
            view.ReloadData();

            if (pendingConnectionDevice == null)
            {
                SelectSourceTypeDeviceItem();
            }
        }

        public void Handle(DeviceDiscoveredMessage message)
        {
            UpdateDiscoveredDevices(message.DeviceInfo);
        }
        
        public void Handle(DeviceInfoChangedMessage message)
        {
            UpdateDiscoveredDevices(message.DeviceInfo);
        }

        /// <summary>
        /// Shared path for discovery and info-change messages: ignored before the view exists, then
        /// known entries are replaced and new ones filtered or added.
        /// </summary>
        private void UpdateDiscoveredDevices(DeviceInfo info)
        {
            if (Data == null)
            {
                if (!IsDestroyed)
                    log.Warn("Got message to handle but view not ready yet");
                return;
            }

            if (type == DeviceSourceType.CyclingControllable && info.SupportedSourceTypes.HasFlag(DeviceSourceType.RemoteControl))
            {
                // Do not show remote control option for simulation
                return;
            }

            // IndexOf relies on DeviceInfo equality; a known device's entry is overwritten without
            // ReloadData, and the throttled Update shows the new values.
            int index = Data.IndexOf(info);
            if (index >= 0)
                Data[index] = info;
            else
            {
                if (applyDeviceFilter)
                {
                    // HasFlag is true only if every bit of type is set in SupportedSourceTypes; a
                    // device lacking it goes into the set, where repeats collapse.
                    if (!info.SupportedSourceTypes.HasFlag(type))
                    {
                        ignoredDevices.Add(info);
                        return;
                    }

                    // Drops an entry held back earlier, for when an info change adds support for
                    // the type.
                    ignoredDevices.Remove(info);
                }
                AddDiscoveredDeviceToList(info);
            }
        }

        /// <summary>
        /// Finds the device assigned to this type and selects its row; controller wrappers are
        /// unwrapped to the Device they hold so the DeviceInfo lookup works.
        /// </summary>
        private void SelectSourceTypeDeviceItem()
        {
            var device = deviceSetManager.GetDevice(type);
            switch (device)
            {
                case null:
                    return;

                case BaseDevice baseDevice:
                    view.SelectItem(new ListViewPath(0, Data.IndexOf(baseDevice.DeviceInfo)));
                    break;

                case ResistanceController resistanceController:
                    view.SelectItem(new ListViewPath(0, Data.IndexOf(resistanceController.Device.DeviceInfo)));
                    break;

                case RemoteControlController remoteControlController:
                    view.SelectItem(new ListViewPath(0, Data.IndexOf(remoteControlController.Device.DeviceInfo)));
                    break;

                default:
                    this.log.Warn("Unknown device {Name} of {Type}", device.Name, device.GetType());
                    break;
            }
        }

        // Returns true if device successfully set as source, otherwise returns false
        private bool SetConnectedDeviceAsSource(BaseDevice device)
        {
            // Assigning a power source also clears the controllable source. An ArgumentException
            // from SetSource shows a warning toast, deselects the tried row and reselects the
            // current source.
            try
            {
                deviceSetManager.SetSource(type, device);
                if (type == DeviceSourceType.CyclingPower)
                {
                    deviceSetManager.SetSource(DeviceSourceType.CyclingControllable, null);
                }

                return true;
            }
            catch (ArgumentException e)
            {
                new Toast(
                        I18n.Settings.Get("deviceAsSourceFailMessage", type.DisplayName()),
                        ToastStyle.Warning)
                    {
                        Id          = NotificationToastId,
                        CloseButton = false
                    }
                    .Show();
                view.DeselectItem(new ListViewPath(0, Data.IndexOf(device.DeviceInfo)));
                SelectSourceTypeDeviceItem();
                log.Warn(e, e.Message);

                return false;
            }
            finally
            {
                // Runs on success and on failure, so devices dropped from the set by SetSource are
                // released either way.
                deviceSetManager.ReleaseRemovedDevices();
            }
        }

        /// <summary>
        /// Section is only used for selection; the device is looked up by row alone because the
        /// data source has one section.
        /// </summary>
        public void ItemSelected(int section, int row)
        {
            sensorAnalyticsManager.ConnectionStarted();
            
            view.AllowsMultipleSelection = false;
            view.SelectItem(new ListViewPath(section, row));
            
            var device = deviceSetManager.DeviceAdapter.CreateDevice(Data[row]);
            
            // Adapter could not create a device: selection is cleared and a warning toast shown,
            // with no pending device or event.
            if (device == null)
            {
                view.DeselectAllItems();
                new Toast(I18n.Get("ScanListViewDeviceConnectionFailMessage"), ToastStyle.Warning)
                    {
                        Id          = NotificationToastId,
                        CloseButton = false
                    }
                    .Show();

                return;
            }
            
            // Already connected: assigned immediately, with no pending state, event or analytics
            // report.
            if (device.ConnectionStatus == DeviceConnectionStatus.Connected)
            {
                SetConnectedDeviceAsSource(device);
                return;
            }

            pendingConnectionDevice = device;
            OnConnectingDeviceChanged?.Invoke(pendingConnectionDevice, DeviceConnectionChangeReason.Connecting);
        }
        
        /// <summary>
        /// Only status changes of the pending device matter, and Disconnected keeps waiting. Any
        /// status other than the handled cases still ends the attempt and is reported as failed.
        /// </summary>
        public void Handle(DeviceConnectionStatusChangedMessage message)
        {
            if (Data == null || message.Device == null)
                return;

            var device = message.Device;
            if (device != pendingConnectionDevice)
                return;

            if (message.Device.ConnectionStatus == DeviceConnectionStatus.Disconnected)
                return;

            var sourceType = type;
            var connectionSuccessful = false;
            switch (pendingConnectionDevice.ConnectionStatus)
            {
                case DeviceConnectionStatus.Connected:
                    connectionSuccessful = SetConnectedDeviceAsSource(pendingConnectionDevice);
                    if (!connectionSuccessful)
                    {
                        // With the filter on, a device that SetSource refused is moved from the
                        // list to the ignored set, so it returns only through ShowAllDevices or a
                        // later info message.
                        if (applyDeviceFilter)
                        {
                            ignoredDevices.Add(device.DeviceInfo);
                            Data.Remove(device.DeviceInfo);
                            view.ReloadData();
                        }
                    }
                    else
                    {
                        // Widens the analytics source type with every type the device is now
                        // assigned to, for example CyclingPower plus any other type it already
                        // served.
                        sourceType |= deviceSetManager.DeviceSet
                                                      .GetSourceTypesDeviceIsAssignedTo(device);
                    }
                    break;

                case DeviceConnectionStatus.ErrorOccurred:
                case DeviceConnectionStatus.NotPaired:
                    deviceSetManager.ReleaseRemovedDevices();

                    // BLE devices that failed for lack of a free channel get their own message;
                    // other failures use the generic one.
                    new Toast(
                            I18n.Get(pendingConnectionDevice is BleDevice { OutOfChannelConnectFail: true }
                                         ? "ScanListViewDeviceMaxChannelsLimit"
                                         : "ScanListViewDeviceConnectionFailMessage"),
                            ToastStyle.Warning)
                        {
                            Id          = NotificationToastId,
                            CloseButton = false
                        }
                        .Show();

                    view.DeselectItem(new ListViewPath(0, Data.IndexOf(pendingConnectionDevice.DeviceInfo)));
                    SelectSourceTypeDeviceItem();
                    break;
            }
            
            LogDeviceConnectedByUser(device, sourceType, connectionSuccessful, false);
            
            // The reason comes from the device's connection status, so a connected device reports
            // Connected even when SetConnectedDeviceAsSource returned false.
            OnConnectingDeviceChanged?.Invoke(null,
                pendingConnectionDevice.ConnectionStatus == DeviceConnectionStatus.Connected
                    ? DeviceConnectionChangeReason.Connected
                    : DeviceConnectionChangeReason.Failed);

            pendingConnectionDevice = null;
        }

        public void CancelConnectingToDevice()
        {
            if (pendingConnectionDevice == null)
                return;

            // Captured before pendingConnectionDevice is cleared, for the deselect lookup below.
            var info = pendingConnectionDevice.DeviceInfo;
            LogDeviceConnectedByUser(pendingConnectionDevice, type, false, true);
            pendingConnectionDevice = null;
            view.DeselectItem(new ListViewPath(0, Data.IndexOf(info)));
            SelectSourceTypeDeviceItem();
            deviceSetManager.ReleaseRemovedDevices();
            OnConnectingDeviceChanged?.Invoke(null, DeviceConnectionChangeReason.Canceled);
        }

        #region Analytics

        /// <summary>
        /// Sends a success or failure connection report, then a scan report with the whole current
        /// list and the adapter's interfaces.
        /// </summary>
        private void LogDeviceConnectedByUser(BaseDevice device, DeviceSourceType sourceType, bool connectionSuccessful, bool userCancelled)
        {
            if (connectionSuccessful)
            {
                sensorAnalyticsManager.CreateAndSendSensorConnectionAsync(sourceType, device.DeviceInfo.Interface, device.Name).AsyncCall();
            }
            else
            {
                sensorAnalyticsManager.CreateAndSendSensorConnectionFailedAsync(sourceType, device.DeviceInfo.Interface, device.Name, userCancelled).AsyncCall();
            }
            sensorAnalyticsManager.CreateAndSendSensorScanAsync(Data, deviceSetManager.DeviceAdapter.Interfaces).AsyncCall();
        }
        
        #endregion
    }
}
