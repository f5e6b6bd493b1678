using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Analytics;
using Sydenor.Backend.Device.Ble;
using Sydenor.Backend.Device.Ble.Zwift;
using Sydenor.Backend.Device.Extensions;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Device.Messages;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.Device;
using Sydenor.UI.Device.Extensions;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Device
{
    public class DevicesList : UitkTemplateScript, IHandle, IHandle<DeviceDiscoveredMessage>, IHandle<DeviceConnectionStatusChangedMessage>, IHandle<DeviceInfoChangedMessage>
    {
        private const string NotificationToastId = "DevicesListNotificationToast";

        private readonly DeviceSourceType deviceType;
        private readonly DeviceSetManager deviceSetManager;
        private readonly ISensorAnalyticsManager sensorAnalyticsManager;
        private readonly VisualTreeAsset deviceTemplate;
        private readonly VisualElement mainDevicesList;
        private readonly VisualElement otherDevicesSeparator;
        private readonly VisualElement otherDevicesList;

        // Discovered devices, keyed by device address.
        private readonly Dictionary<string, DeviceEntry> devices = new();

        // Whether the user has revealed the "other devices" section via the View button.
        private bool otherDevicesRevealed;

        // The newly user selected device to be connected and set as source
        private BaseDevice pendingConnectionDevice;

        private bool HasOtherDevices => devices.Values.Any(d => !d.IsMain);

        // Event is raised when we request initiate connection to a device or released the pending device
        // `device != null`: A device is requested to be connected, or another device is requested to be connected instead
        // `device == null`: No device is now selected, we stopped the connection to the pending device, or the pending selected device has disconnected
        // `reason`: Indicates the reason of the connecting device change
        public event Action<BaseDevice, DeviceConnectionChangeReason> OnConnectingDeviceChanged;
        // Event is raised when a device appears on the main section.
        public Action<VisualElement> DeviceDiscovered;

        public DevicesList(DeviceSourceType type, VisualElement list) : base(list)
        {
            this.deviceType = type;
            deviceSetManager = IoC.Get<DeviceSetManager>();
            sensorAnalyticsManager = IoC.Get<ISensorAnalyticsManager>();

            // The first child is already a device item; keep only the container structure.
            mainDevicesList = Root.AssertQ("MainDevices");
            deviceTemplate = mainDevicesList[0].GetTemplate();
            mainDevicesList.Clear();

            otherDevicesSeparator = Root.AssertQ("OtherDevicesSeparator");
            otherDevicesList = Root.AssertQ("OtherDevices");
            otherDevicesList.Clear();

            // The other section stays hidden until ShowOtherDevices is called and at least one
            // other device exists.
            SetOtherSectionVisible(false);
        }

        public void ShowOtherDevices()
        {
            // After the reveal, NotifyDeviceShown keeps the visibility in step with
            // HasOtherDevices.
            if (otherDevicesRevealed)
                return;
            otherDevicesRevealed = true;
            SetOtherSectionVisible(HasOtherDevices);
        }

        // Release the current device selection
        public void CancelConnectingToDevice()
        {
            if (pendingConnectionDevice == null) return;

            // A cancel is reported as a failed connection with the user-cancelled flag set.
            LogDeviceConnectedByUser(pendingConnectionDevice, deviceType, false, true);

            pendingConnectionDevice = null;
            SelectItem(null);
            SelectSourceTypeDeviceItem();

            // Releasing runs before the event, so subscribers see the device set already cleaned
            // up.
            deviceSetManager.ReleaseRemovedDevices();
            OnConnectingDeviceChanged?.Invoke(null, DeviceConnectionChangeReason.Canceled);
        }

        void IHandle<DeviceDiscoveredMessage>.Handle(DeviceDiscoveredMessage message)
        {
            UpdateDiscoveredDevice(message.DeviceInfo);
        }

        void IHandle<DeviceInfoChangedMessage>.Handle(DeviceInfoChangedMessage message)
        {
            UpdateDiscoveredDevice(message.DeviceInfo);
        }

        // Adds a newly discovered device, or updates the one that is already listed.
        private void UpdateDiscoveredDevice(DeviceInfo info)
        {
            if (devices.TryGetValue(info.Address, out DeviceEntry entry))
            {
                UpdateExistingDevice(entry, info);
                return;
            }

            AddNewDevice(info);

            // Select this newly discovered device as well, if not in a connecting process
            if (pendingConnectionDevice == null)
            {
                SelectSourceTypeDeviceItem();
            }
        }

        private void AddNewDevice(DeviceInfo info)
        {
            var entry = new DeviceEntry(deviceType);
            entry.UpdateInfo(info, out _);
            devices[info.Address] = entry;

            AddItem(entry);
            NotifyDeviceShown(entry);
        }

        private void UpdateExistingDevice(DeviceEntry entry, DeviceInfo info)
        {
            entry.UpdateInfo(info, out var isMainPropertyChanged);

            UpdateItemContent(entry.Element, info);

            // If this device is excluded after it was updated, but it is the selected pending device then cancel it
            if (entry.IsExcluded)
            {
                // This device is selected then clear the device selection
                if (pendingConnectionDevice?.DeviceInfo.Address == info.Address)
                {
                    CancelConnectingToDevice();
                }
            }

            if (!isMainPropertyChanged)
                return;

            Log.Info("The device {Device} has changed to {Section}", entry.Info.ToLogObject(),
                entry.IsMain ? "Main" : "Other");
            // Moving the element between sections keeps the same element and click handler; ReScan
            // is called after the structure changes.
            entry.Element.RemoveFromHierarchy();
            (entry.IsMain ? mainDevicesList : otherDevicesList).Add(entry.Element);
            ParentScreen.ReScan();

            NotifyDeviceShown(entry);
        }

        // Raises DeviceDiscovered for a main device and refreshes the other section's visibility once revealed.
        private void NotifyDeviceShown(DeviceEntry entry)
        {
            // Only main-section devices raise DeviceDiscovered, including devices that move into
            // the main section.
            if (entry.IsMain)
                DeviceDiscovered?.Invoke(entry.Element);

            if (otherDevicesRevealed)
                SetOtherSectionVisible(HasOtherDevices);
        }

        // Adds a device to the relevant section based on its current classification.
        private void AddItem(DeviceEntry entry)
        {
            var item = deviceTemplate.CloneTree().AssertQ("DeviceItem");
            entry.Element = item;

            UpdateItemContent(item, entry.Info);

            // Add listener to be able to select the device
            item.Clicked(() => ItemSelected(entry.Info.Address), $"device-item/address/{entry.Info.Address}");

            (entry.IsMain ? mainDevicesList : otherDevicesList).Add(item);
            ParentScreen.ReScan();
        }

        private static void UpdateItemContent(VisualElement item, DeviceInfo info)
        {
            // A missing name shows as empty text, while a missing manufacturer hides its label.
            item.AssertQ<Label>("DeviceName").text = info.Name ?? "";
            item.AssertQ<Label>("DeviceManufaturer").SetTextOrHide(info.Manufacturer);
            item.EnableInClassList("bluetooth", info.Interface == ConnectionInterface.BLE);
            item.EnableInClassList("wifi", info.Interface == ConnectionInterface.WFTNP);
            item.EnableInClassList("ant", info.Interface == ConnectionInterface.ANT);
            item.EnableInClassList("simulator", info.Interface == ConnectionInterface.Simulator);
        }

        // Select a device item that is set as this view's source type
        private void SelectSourceTypeDeviceItem()
        {
            // The source may be a wrapper around a single device or the device itself; any other
            // non-null kind is logged and leaves the selection unchanged. A null source leaves it
            // unchanged too.
            var device = deviceSetManager.GetDevice(deviceType);

            switch (device)
            {
                case SingleDeviceWrapper wrapper:
                    SelectItem(wrapper.Device.DeviceInfo.Address);
                    break;
                case BaseDevice baseDevice:
                    SelectItem(baseDevice.DeviceInfo.Address);
                    break;
                case not null:
                    Log.Warn("Unknown device {Name} of {Type}", device.Name, device.GetType());
                    break;
            }
        }

        private void SelectItem(string address)
        {
            foreach (var (itemAddress, entry) in devices)
            {
                entry.Element.EnableInClassList("selected", itemAddress == address);
            }
        }


        private void ItemSelected(string address)
        {
            var deviceInfo = GetDeviceInfo(address);
            if (deviceInfo == null) return;

            // Connection analytics are started before the device is created, so a creation failure
            // below still counts as a started connection.
            sensorAnalyticsManager.ConnectionStarted();

            SelectItem(address);

            var newDevice = deviceSetManager.DeviceAdapter.CreateDevice(deviceInfo);
            // Could not create a device instance with the given DeviceInfo
            if (newDevice == null)
            {
                SelectItem(null);
                ShowToast(I18n.Get("ScanListViewDeviceConnectionFailMessage"));

                return;
            }

            // An already connected device is set as the source at once and never becomes pending,
            // so no connecting event is raised for it.
            if (newDevice.ConnectionStatus == DeviceConnectionStatus.Connected)
            {
                SetConnectedDeviceAsSource(newDevice);
                return;
            }

            // A new selection replaces any earlier pending device without cancel analytics or a
            // Removed event.
            pendingConnectionDevice = newDevice;

            // Notify subscribers about starting to connect
            OnConnectingDeviceChanged?.Invoke(pendingConnectionDevice, DeviceConnectionChangeReason.Connecting);
        }

        void IHandle<DeviceConnectionStatusChangedMessage>.Handle(DeviceConnectionStatusChangedMessage message)
        {
            // Only status changes of the device this list started connecting are handled; other
            // devices are ignored, and none are handled when nothing is pending.
            if (message.Device == null || message.Device != pendingConnectionDevice) return;

            // Connecting is an intermediate state; the result is handled once the status moves to
            // any other value.
            if (message.Device.ConnectionStatus == DeviceConnectionStatus.Connecting)
                return;

            var sourceType = deviceType;
            var connectionSuccessful = false;

            switch (pendingConnectionDevice.ConnectionStatus)
            {
                // Set device as source type if connection is successful
                case DeviceConnectionStatus.Connected:
                    // Assign device to the selected type
                    connectionSuccessful = SetConnectedDeviceAsSource(pendingConnectionDevice);
                    if (connectionSuccessful)
                        sourceType |= deviceSetManager.DeviceSet.GetSourceTypesDeviceIsAssignedTo(pendingConnectionDevice);
                    break;
                case DeviceConnectionStatus.ErrorOccurred:
                case DeviceConnectionStatus.Disconnected:
                    // Cleanup device if the source is not set as this device
                    deviceSetManager.ReleaseRemovedDevices();

                    // Notify user
                    ShowToast(I18n.Get(pendingConnectionDevice is BleDevice { OutOfChannelConnectFail: true }
                        ? "ScanListViewDeviceMaxChannelsLimit"
                        : "ScanListViewDeviceConnectionFailMessage"));

                    // Deselect device item
                    SelectItem(null);

                    // Select an item for the current source type
                    SelectSourceTypeDeviceItem();
                    break;
            }

            // Statuses other than Connected are reported as failures, including ones not handled
            // by the switch above.
            LogDeviceConnectedByUser(message.Device, sourceType, connectionSuccessful, false);

            // Notify subscribers about the pending device connection result
            OnConnectingDeviceChanged?.Invoke(null,
                pendingConnectionDevice.ConnectionStatus == DeviceConnectionStatus.Connected
                    ? DeviceConnectionChangeReason.Connected
                    : DeviceConnectionChangeReason.Failed);

            // Cleared last, because the switch, the analytics call and the event above all read
            // the pending device.
            pendingConnectionDevice = null;
        }

        /// <summary>
        /// Returns false only when SetSource throws ArgumentException; other exceptions propagate.
        /// ReleaseRemovedDevices runs in every case.
        /// </summary>
        private bool SetConnectedDeviceAsSource(BaseDevice device)
        {
            try
            {
                deviceSetManager.SetSource(deviceType, device);

                // If speed is the selected source then remove the HrSpeed source
                if (deviceType == DeviceSourceType.CyclingSpeedToPower)
                    deviceSetManager.SetSource(DeviceSourceType.HrSpeed, null);

                return true;
            }
            catch (ArgumentException e)
            {
                ShowToast(I18n.Settings.Get("deviceAsSourceFailMessage", deviceType.DisplayName()));
                // On failure the selection falls back to the device that is currently this type's
                // source.
                SelectItem(null);
                SelectSourceTypeDeviceItem();
                Log.Warn(e, "Failed to set device as source [Type: {SourceType}]", deviceType);
                return false;
            }
            finally
            {
                deviceSetManager.ReleaseRemovedDevices();
            }
        }

        private DeviceInfo GetDeviceInfo(string address)
        {
            return devices.TryGetValue(address, out var entry) ? entry.Info : null;
        }

        private static void ShowToast(string text)
        {
            new Toast(text, ToastStyle.Warning)
            {
                // Reusing one id lets a new warning replace an earlier one instead of stacking
                // toasts.
                Id = NotificationToastId,
                CloseButton = false
            }.Show(null, true);
        }

        private void LogDeviceConnectedByUser(BaseDevice device, DeviceSourceType sourceType,
            bool connectionSuccessful, bool userCancelled)
        {
            if (connectionSuccessful)
                sensorAnalyticsManager.CreateAndSendSensorConnectionAsync(sourceType, device.DeviceInfo.Interface,
                    device.Name, GetZwiftProtocol(device), device.DeviceInfo).AsyncCall();
            else
                sensorAnalyticsManager.CreateAndSendSensorConnectionFailedAsync(sourceType, device.DeviceInfo.Interface,
                    device.Name, userCancelled).AsyncCall();

            // Fire and forget scan analytics regardless of connection result.
            sensorAnalyticsManager.CreateAndSendSensorScanAsync(
                devices.Values.Select(d => d.Info),
                deviceSetManager.DeviceAdapter.Interfaces).AsyncCall();
        }

        // Returns the negotiated Zwift protocol info for sensor analytics, or null if not a Zwift device.
        private static ZwiftProtocolInfo? GetZwiftProtocol(BaseDevice device)
        {
            // Only BLE devices exposing the Zwift service report protocol details; all others send
            // null.
            if (device is not BleDevice bleDevice || bleDevice.GetService<ZwiftService>() is not { } zwiftService)
                return null;
            return new ZwiftProtocolInfo(zwiftService.ServerProtocolVersion, zwiftService.ImplicitHandshake);
        }

        private void SetOtherSectionVisible(bool visible)
        {
            otherDevicesSeparator.SetDisplay(visible);
            otherDevicesList.SetDisplay(visible);
        }

        protected override void OnDetach(DetachFromPanelEvent evt)
        {
            base.OnDetach(evt);

            // The shared toast id allows one warning at a time and hides it when this list leaves
            // the panel.
            Toast.Hide(NotificationToastId);

            // Leaving the panel with a connection still pending is reported as a user cancel, but
            // without the Removed event and without releasing devices.
            if (pendingConnectionDevice != null)
            {
                LogDeviceConnectedByUser(pendingConnectionDevice, deviceType, false, true);
            }

            pendingConnectionDevice = null;
        }

        // Tracks a discovered device and where it is displayed.
        private class DeviceEntry
        {
            private readonly DeviceSourceType deviceType;

            public DeviceInfo Info { get; private set; }

            public bool IsMain { get; private set; }

            public bool IsExcluded { get; private set; }

            public VisualElement Element { get; set; }

            public DeviceEntry(DeviceSourceType deviceType)
            {
                this.deviceType = deviceType;
            }

            // Updates the device info and whether it is listed in the main section.
            public void UpdateInfo(DeviceInfo info, out bool isMainPropertyChanged)
            {
                Info = info;

                // Exclusion is sticky: once a device is excluded it stays excluded for this entry,
                // even if later info no longer matches.
                IsExcluded = IsExcluded || IsExcludedDevice(deviceType, info);

                // Main status only ever turns on, never back off by itself: a device that was main
                // stays main unless it becomes excluded. An excluded device is always placed in
                // the other section.
                var isMain = !IsExcluded && (IsMain ||
                             info.SupportedSourceTypes
                                 .HasFlag(
                                     deviceType));

                // Only a change of section is reported, so a first update that leaves a device in
                // the other section reports no change, and AddNewDevice ignores the flag anyway.
                isMainPropertyChanged = isMain != IsMain;

                IsMain = isMain;
            }

            private static bool IsExcludedDevice(DeviceSourceType deviceType, DeviceInfo info)
            {
                // A device that reports speed is kept out of the main section for the HrSpeed
                // view.
                return deviceType == DeviceSourceType.HrSpeed &&
                       info.SupportedAttributes.Contains(SydenorAttribute.Speed);
            }
        }
    }
}
